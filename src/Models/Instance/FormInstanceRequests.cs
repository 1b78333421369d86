using System.Text.Json.Nodes;

namespace Velranex.Form.Models.Instance
{
    /// <summary>
    /// Request to assign a template to one or more users.
    /// </summary>
    public class CreateFormInstance
    {
        /// <summary>Id of the template.</summary>
        public int SchemaId { get; set; }

        /// <summary>One entry for each form to create.</summary>
        public List<CreateInstanceUserData> UserData { get; set; } = new();

        /// <summary>Whether the forms come with a task.</summary>
        public bool TaskNeeded { get; set; }

        /// <summary>Start of the task.</summary>
        public DateTime? StartTime { get; set; }

        /// <summary>Deadline of the task.</summary>
        public DateTime? Deadline { get; set; }

        /// <summary>Whether the deadline is hard.</summary>
        public bool? HardDeadline { get; set; }
    }

    /// <summary>
    /// The users of one form to create.
    /// </summary>
    public class CreateInstanceUserData
    {
        /// <summary>Id of the user who fills the form.</summary>
        public int AssigneeId { get; set; }

        /// <summary>Id of the approver, if any.</summary>
        public int? EvaluatorId { get; set; }

        /// <summary>Id of the user the form is about, if any.</summary>
        public int? SubjectId { get; set; }
    }

    /// <summary>
    /// Request to save the data of a form, and to finalize it if asked.
    /// </summary>
    public class CreateFillFormInstance
    {
        /// <summary>Id of the form.</summary>
        public int InstanceId { get; set; }

        /// <summary>Input values by input key.</summary>
        public JsonObject Data { get; set; }

        /// <summary>Whether the form moves on in its life cycle.</summary>
        public bool Finalize { get; set; }
    }

    /// <summary>
    /// Outcome of a fill request.
    /// </summary>
    public class FillFormInstance
    {
        /// <summary>One entry for each input that failed validation; empty when all passed.</summary>
        public List<FormValidationResult> ValidationResults { get; set; } = new();
    }

    /// <summary>
    /// An input that failed validation.
    /// </summary>
    public class FormValidationResult
    {
        /// <summary>What is wrong, as text or a localization key.</summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// An approval or rejection decision on a form.
    /// </summary>
    public class ApproveFormInstance
    {
        /// <summary>Id of the form.</summary>
        public int InstanceId { get; set; }

        /// <summary>True to approve, false to reject.</summary>
        public bool Approved { get; set; }

        /// <summary>The approver's notes.</summary>
        public string ApproversNotes { get; set; }
    }
}
