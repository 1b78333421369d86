namespace Velranex.Form.Models.Language
{
    /// <summary>
    /// English texts of the form module. The localization service reads them through selectors;
    /// a text with {0} gets the argument that its caller passes.
    /// </summary>
    public class FormLanguageModel
    {
        /// <summary>Menu texts.</summary>
        public MenuTexts Menu { get; set; } = new();

        /// <summary>Texts of the template pages.</summary>
        public SchemaTexts Schema { get; set; } = new();

        /// <summary>Texts of the assigned forms.</summary>
        public InstanceTexts Instance { get; set; } = new();

        /// <summary>Texts of the form dialog.</summary>
        public ExtendedFormTexts ExtendedForm { get; set; } = new();

        /// <summary>Texts of the form statuses, read by the localization service by value name.</summary>
        public FormInstanceStatusTexts FormInstanceStatus { get; set; } = new();

        /// <summary>Menu texts.</summary>
        public class MenuTexts
        {
            /// <summary>Title of the template list.</summary>
            public string FormSchemas { get; set; } = "Form templates";

            /// <summary>Title of the assigned forms list.</summary>
            public string AssignedForms { get; set; } = "Assigned forms";
        }

        /// <summary>Texts of the template pages.</summary>
        public class SchemaTexts
        {
            /// <summary>Template list texts.</summary>
            public SchemaListTexts List { get; set; } = new();

            /// <summary>Create wizard texts.</summary>
            public CreateInstanceDialogTexts CreateInstanceDialog { get; set; } = new();
        }

        /// <summary>Template list texts.</summary>
        public class SchemaListTexts
        {
            /// <summary>Identifier column and filter.</summary>
            public string Identifier { get; set; } = "Identifier";

            /// <summary>Title column and filter.</summary>
            public string FormTitle { get; set; } = "Title";

            /// <summary>Label of the template picker.</summary>
            public string Title { get; set; } = "Form template";

            /// <summary>Description column.</summary>
            public string Description { get; set; } = "Description";

            /// <summary>Version column.</summary>
            public string Version { get; set; } = "Version";

            /// <summary>Type column and filter.</summary>
            public string Type { get; set; } = "Type";
        }

        /// <summary>Create wizard texts.</summary>
        public class CreateInstanceDialogTexts
        {
            /// <summary>Title of the wizard.</summary>
            public string WizardTitle { get; set; } = "Assign forms";

            /// <summary>Step that picks the template.</summary>
            public string SelectShemaStepTitle { get; set; } = "Choose a template";

            /// <summary>Step that picks the users.</summary>
            public string SelectUserStepTitle { get; set; } = "Choose users";

            /// <summary>Step that picks the template and builds the user filter.</summary>
            public string FilterUserStepTitle { get; set; } = "Choose a template and filter users";

            /// <summary>Summary step texts.</summary>
            public SummaryStepTexts SummaryStep { get; set; } = new();
        }

        /// <summary>Summary step texts.</summary>
        public class SummaryStepTexts
        {
            /// <summary>Title of the step.</summary>
            public string Title { get; set; } = "Summary";

            /// <summary>The task checkbox.</summary>
            public string TaskNeeded { get; set; } = "Create a task with the forms";

            /// <summary>The task's start time.</summary>
            public string TaskStartTime { get; set; } = "Task start";

            /// <summary>The task's deadline.</summary>
            public string TaskDeadline { get; set; } = "Task deadline";

            /// <summary>The hard-deadline checkbox.</summary>
            public string HardDeadline { get; set; } = "Hard deadline";

            /// <summary>Summary of a send; {0} is the number of users.</summary>
            public string SumAssigneeForm { get; set; } = "The form is sent to {0} users";
        }

        /// <summary>Texts of the assigned forms.</summary>
        public class InstanceTexts
        {
            /// <summary>Assigned forms list texts.</summary>
            public InstanceListTexts List { get; set; } = new();

            /// <summary>The bulk wizard's checkbox.</summary>
            public string AssigneeIsSubject { get; set; } = "Each assignee is also the subject of the form";

            /// <summary>Bulk summary above the picked users.</summary>
            public string InstanceNotSendForUsers { get; set; } = "Picked users; the form is sent to every user the filter selects, not to these alone";

            /// <summary>Bulk selection summary; {0} is the number of picked users.</summary>
            public string NotCreateInstanceForSelectedUsers { get; set; } = "{0} users picked; forms are created for every user the filter selects, not for the picked ones alone";
        }

        /// <summary>Assigned forms list texts.</summary>
        public class InstanceListTexts
        {
            /// <summary>Identifier column and filter.</summary>
            public string Identifier { get; set; } = "Identifier";

            /// <summary>Template column and filter.</summary>
            public string Schema { get; set; } = "Form template";

            /// <summary>Assigner column and filter.</summary>
            public string Assigner { get; set; } = "Assigner";

            /// <summary>Subject column, filter and card.</summary>
            public string Subject { get; set; } = "Subject";

            /// <summary>Assignee column.</summary>
            public string Assignee { get; set; } = "Assignee";

            /// <summary>Approver column and picker.</summary>
            public string Approver { get; set; } = "Approver";

            /// <summary>Assignee-or-approver filter.</summary>
            public string AssigneeOrApprover { get; set; } = "Assignee or approver";

            /// <summary>Form data column.</summary>
            public string FormInstanceData { get; set; } = "Form data";

            /// <summary>Assignment time.</summary>
            public string AssignedAt { get; set; } = "Assigned at";

            /// <summary>Status column text and filter.</summary>
            public string Status { get; set; } = "Status";

            /// <summary>Filled percentage.</summary>
            public string FilledStatus { get; set; } = "Filled";

            /// <summary>Fill time.</summary>
            public string FilledAt { get; set; } = "Filled at";

            /// <summary>The fill button.</summary>
            public string Fill { get; set; } = "Fill";
        }

        /// <summary>Texts of the form dialog.</summary>
        public class ExtendedFormTexts
        {
            /// <summary>The approve checkbox.</summary>
            public string Approval { get; set; } = "Approve";

            /// <summary>The reject checkbox.</summary>
            public string Rejection { get; set; } = "Reject";

            /// <summary>The approver's notes.</summary>
            public string ApproverNotes { get; set; } = "Approver's notes";
        }

        /// <summary>Texts of the form statuses.</summary>
        public class FormInstanceStatusTexts
        {
            /// <summary>Awaiting approval.</summary>
            public string AwaitingApproval { get; set; } = "Awaiting approval";

            /// <summary>Adding approvals.</summary>
            public string AddingApprovals { get; set; } = "Awaiting decision";
        }
    }
}
