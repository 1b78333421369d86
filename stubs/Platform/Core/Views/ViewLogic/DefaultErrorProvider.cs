// Stand-in for Velranex.Core's default messages of backend results.
using Velranex.Core.Models.General;
using Velranex.Core.Models.General.Popup;

namespace Velranex.Core.Views.ViewLogic
{
    /// <summary>
    /// Default toasts for backend results.
    /// </summary>
    public static class DefaultErrorProvider
    {
        /// <summary>Shows that a save succeeded.</summary>
        public static Task ShowDefaultSuccessMessage(BackendResult response, PopupService popupService)
        {
            popupService.ShowToast(new ToastSettings { Type = ToastType.Success, Message = "Saved successfully." });
            return Task.CompletedTask;
        }

        /// <summary>Shows that a delete succeeded.</summary>
        public static Task ShowDefaultDeleteSuccessMessage(BackendResult response, PopupService popupService)
        {
            popupService.ShowToast(new ToastSettings { Type = ToastType.Success, Message = "Deleted successfully." });
            return Task.CompletedTask;
        }
    }
}
