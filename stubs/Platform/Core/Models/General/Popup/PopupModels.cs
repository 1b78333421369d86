// Stand-in for Velranex.Core's popup models: the kinds of message dialogs and toasts.
namespace Velranex.Core.Models.General.Popup
{
    /// <summary>
    /// Kind of a message dialog.
    /// </summary>
    public enum DialogType
    {
        /// <summary>A message with an OK button.</summary>
        Information,
        /// <summary>A question with Yes and No.</summary>
        YesNo,
        /// <summary>A question with Yes and No, where Yes does harm.</summary>
        YesNoDanger
    }

    /// <summary>
    /// The button that closed a message dialog.
    /// </summary>
    public enum PopupDialogResult
    {
        /// <summary>Yes or OK.</summary>
        Yes,
        /// <summary>No, or the dialog was closed.</summary>
        No
    }

    /// <summary>
    /// Kind of a toast.
    /// </summary>
    public enum ToastType
    {
        /// <summary>A success.</summary>
        Success,
        /// <summary>An error.</summary>
        Error
    }

    /// <summary>
    /// A toast to show.
    /// </summary>
    public class ToastSettings
    {
        /// <summary>Kind of the toast.</summary>
        public ToastType Type { get; set; }

        /// <summary>Text of the toast; may hold HTML.</summary>
        public string Message { get; set; }
    }
}
