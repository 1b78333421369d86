using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;
using Velranex.Core.Shared.User;

namespace Velranex.Form.Models.UI
{
    /// <summary>
    /// UI settings of the form module: one section for each page or list. A missing section keeps
    /// that page out of scope.
    /// </summary>
    public class FormUiSettingsModel : UiSettingsModel
    {
        /// <summary>The template list.</summary>
        public FormOperationsUiSettings FormSchemas { get; set; }

        /// <summary>The assigned forms list.</summary>
        public FormInstancesUiSettings FormInstances { get; set; }

        /// <summary>The list of the signed-in user's own forms.</summary>
        public FormInstancesUiSettings OwnFormInstances { get; set; }

        /// <summary>The create wizard.</summary>
        public CreateFormInstanceUiSettings CreateFormInstance { get; set; }

        /// <summary>The bulk create wizard.</summary>
        public FormOperationsUiSettings CreateFormInstanceBulk { get; set; }
    }

    /// <summary>
    /// A section with the operations it allows.
    /// </summary>
    public class FormOperationsUiSettings
    {
        /// <summary>Operations shown to the user.</summary>
        public List<UiOperation> Operations { get; set; } = new();
    }

    /// <summary>
    /// A section of an assigned forms list.
    /// </summary>
    public class FormInstancesUiSettings : FormOperationsUiSettings
    {
        /// <summary>Properties shown of assigners.</summary>
        public List<UserDisplayProperty> AssignerUserProperties { get; set; }

        /// <summary>Properties shown of subjects.</summary>
        public List<UserDisplayProperty> SubjectUserProperties { get; set; }

        /// <summary>Properties shown of assignees and approvers.</summary>
        public List<UserDisplayProperty> OwnerOrEvaulatorUserProperties { get; set; }

        /// <summary>Properties shown on the form dialog's subject card.</summary>
        public List<UserDisplayProperty> UserProperties { get; set; }
    }

    /// <summary>
    /// The create wizard's section.
    /// </summary>
    public class CreateFormInstanceUiSettings : FormOperationsUiSettings
    {
        /// <summary>Properties shown when searching the subject.</summary>
        public List<UserDisplayProperty> SubjectUserSearchProperties { get; set; }

        /// <summary>Properties shown when searching the approver.</summary>
        public List<UserDisplayProperty> ApproverSearchProperties { get; set; }

        /// <summary>Properties shown when searching the assignees.</summary>
        public List<UserDisplayProperty> UserSearchProperties { get; set; }
    }
}
