// Stand-in for Velranex.Core's popup service: dialogs through MudBlazor's IDialogService and toasts
// through its ISnackbar.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;

namespace Velranex.Core.Views.ViewLogic
{
    /// <summary>
    /// What a form dialog is opened with.
    /// </summary>
    public class DynamicFormDialogParameters<TValue, TDelegate>
    {
        /// <summary>The value the dialog shows.</summary>
        public TValue Value { get; set; }

        /// <summary>Title of the dialog.</summary>
        public string Title { get; set; }

        /// <summary>Whether the inputs are disabled.</summary>
        public bool Disabled { get; set; }

        /// <summary>Whether the structure is locked.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Called when a button of the value is clicked; may be null.</summary>
        public TDelegate ClickDelegate { get; set; }
    }

    /// <summary>
    /// Dialogs and toasts.
    /// </summary>
    public class PopupService(IDialogService dialogService, ISnackbar snackbar, ILocalizationService localization)
    {
        /// <summary>Opens a dialog with the parameters and waits until it closes; returns its result data.</summary>
        public async Task<TResult> ShowDialog<TDialog, TResult>(string title, Dictionary<string, object> parameters)
            where TDialog : IComponent
        {
            var dialogParameters = new DialogParameters();
            foreach (var parameter in parameters)
            {
                dialogParameters.Add(parameter.Key, parameter.Value);
            }
            var reference = await dialogService.ShowAsync<TDialog>(title, dialogParameters);
            var result = await reference.Result;
            return result is { Canceled: false, Data: TResult data } ? data : default;
        }

        /// <summary>Opens a form dialog with a value and waits until it closes.</summary>
        public Task ShowDialog<TValue, TDialog, TDelegate>(DynamicFormDialogParameters<TValue, TDelegate> parameters)
            where TDialog : IComponent
            => ShowDialog<TDialog, object>(parameters.Title, new Dictionary<string, object>
            {
                ["Value"] = parameters.Value,
                ["Disabled"] = parameters.Disabled,
                ["ReadOnly"] = parameters.ReadOnly,
                ["ClickDelegate"] = parameters.ClickDelegate
            });

        /// <summary>Shows a message with OK, or a question with Yes and No; Yes or OK gives Yes.</summary>
        public async Task<PopupDialogResult> ShowMessageDialog<TLanguage>(DialogType type, Expression<Func<TLanguage, string>> text)
            where TLanguage : new()
        {
            var message = localization.GetString(text);
            var answer = type switch
            {
                DialogType.Information => await dialogService.ShowMessageBox(null, message, yesText: "OK"),
                DialogType.YesNoDanger => await dialogService.ShowMessageBox(null,
                    new MarkupString($"<span class=\"mud-error-text\">{System.Net.WebUtility.HtmlEncode(message)}</span>"),
                    yesText: "Yes", noText: "No"),
                _ => await dialogService.ShowMessageBox(null, message, yesText: "Yes", noText: "No")
            };
            return answer == true ? PopupDialogResult.Yes : PopupDialogResult.No;
        }

        /// <summary>Shows a toast with the default text of its type.</summary>
        public void ShowToast(ToastType type) => ShowToast(new ToastSettings
        {
            Type = type,
            Message = type == ToastType.Error ? localization.GetString<CoreLanguageModel>(x => x.General.DefaultError) : "Done."
        });

        /// <summary>Shows a toast; its message may hold HTML.</summary>
        public void ShowToast(ToastSettings settings)
            => snackbar.Add(new MarkupString(settings.Message ?? ""), settings.Type == ToastType.Error ? Severity.Error : Severity.Success);
    }
}
