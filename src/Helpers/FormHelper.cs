using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Views.ViewLogic;
using Velranex.Form.Interfaces.Services;
using Velranex.RecursiveInput.Implementation.Helpers;
using Velranex.RecursiveInput.Models.AbstractBases;

namespace Velranex.Form.Views.Helpers
{
    /// <summary>
    /// Loading of filled forms for the form dialogs.
    /// </summary>
    public static class FormHelper
    {
        /// <summary>
        /// Reads the form, reads its template and fills the template's inputs with the form's data.
        /// Returns null after showing an error when either cannot be read.
        /// </summary>
        public static async Task<SchemaComponentBase> LoadSchema(int instanceId, IFormInstanceService instanceService,
            IFormSchemaService schemaService, PopupService popupService, ILocalizationService localization)
        {
            var instance = await instanceService.GetInstanceById(instanceId);
            if (instance is null)
            {
                popupService.ShowToast(ToastType.Error);
                return null;
            }

            var schema = await schemaService.GetSchemaById(instance.SchemaId, null,
                response => OnLogicErrorForGetSchemaById(response, popupService, localization));
            if (schema?.Schema is null)
            {
                return null;
            }

            SchemaJsonObjectConverter.FillSchemaFromInstanceData(schema.Schema, instance.Data);
            return schema.Schema;
        }

        /// <summary>
        /// Shows the error of a template that could not be read.
        /// </summary>
        public static Task OnLogicErrorForGetSchemaById(BackendResult response, PopupService popupService,
            ILocalizationService localization)
        {
            popupService.ShowToast(ToastType.Error);
            return Task.CompletedTask;
        }
    }
}
