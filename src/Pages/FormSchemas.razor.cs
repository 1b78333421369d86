/*
 * A routed page, open only to authorized users, that renders the form schema list when the current
 * scope allows and otherwise sends the user to the index page.
 */
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Layouts;
using Velranex.Form.Views.Components.Schema;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Velranex.Form.Views.Pages
{
    [Route("/formschemas")]
    [Authorize]
    [Layout(typeof(AuthorizedLayout))]
    public class FormSchemas : UiElement
    {
        #region Properties

        /// <summary>
        /// Reads the FormSchemas entry from the form UI settings; the null-conditional yields null
        /// when that settings model is absent.
        /// </summary>
        public override Func<IReadOnlyDictionary<string, Core.Models.UI.UiSettingsModel>, object?> UiSettingsSelector => CreateUiSettingsSelector<Models.UI.FormUiSettingsModel>(x => x?.FormSchemas);

        [Inject]
        private NavigationManager navigationManager { get; set; } = null!;

        #endregion Properties

        #region Methods

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (RenderInCurrentScope)
            {
                __builder.OpenComponent<FormSchemaList>(0);
                __builder.CloseComponent();
            }
            else
            {
                // Client-side navigation without a full reload, adding a history entry; the
                // relative path resolves against the app's base URI.
                navigationManager.NavigateTo("./index", false, false);
            }
        }

        #endregion Methods
    }
}
