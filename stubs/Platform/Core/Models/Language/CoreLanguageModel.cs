// Stand-in for Velranex.Core's language model: the English texts that the form module reads.
namespace Velranex.Core.Models.Language
{
    /// <summary>
    /// English texts of the platform core.
    /// </summary>
    public class CoreLanguageModel
    {
        /// <summary>General texts.</summary>
        public GeneralTexts General { get; set; } = new();

        /// <summary>Filter panel texts.</summary>
        public FilteringTexts Filtering { get; set; } = new();

        /// <summary>Popup texts.</summary>
        public PopupTexts Popups { get; set; } = new();

        /// <summary>General texts.</summary>
        public class GeneralTexts
        {
            /// <summary>Title of a view dialog.</summary>
            public string View { get; set; } = "View";

            /// <summary>Shown while something loads.</summary>
            public string LoadPleaseWait { get; set; } = "Loading, please wait...";

            /// <summary>A send button.</summary>
            public string Send { get; set; } = "Send";

            /// <summary>A cancel button.</summary>
            public string Cancel { get; set; } = "Cancel";

            /// <summary>A function that does not work yet.</summary>
            public string UnderDevelopment { get; set; } = "This function is under development.";

            /// <summary>Heading of an error.</summary>
            public string DefaultError { get; set; } = "An error occurred.";

            /// <summary>A required field left empty.</summary>
            public string MustBeFilled { get; set; } = "This field must be filled.";

            /// <summary>Placeholder of a picker.</summary>
            public string PleaseSelect { get; set; } = "Please select...";
        }

        /// <summary>Filter panel texts.</summary>
        public class FilteringTexts
        {
            /// <summary>Title of a filter panel.</summary>
            public string Filter { get; set; } = "Filter";
        }

        /// <summary>Popup texts.</summary>
        public class PopupTexts
        {
            /// <summary>Question before a delete.</summary>
            public string ConfirmDeleteMessage { get; set; } = "Do you really want to delete this entry?";
        }
    }
}
