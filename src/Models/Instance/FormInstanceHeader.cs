using System.Text.Json.Nodes;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Core.Models.User;
using Velranex.Form.Models.Schema;
using Velranex.Form.Shared;

namespace Velranex.Form.Models.Instance
{
    /// <summary>
    /// A form assigned to a user, without the filled data.
    /// </summary>
    public class FormInstanceHeader : EntityBase
    {
        /// <summary>Id of the template.</summary>
        public int SchemaId { get; set; }

        /// <summary>The template's header, when it was asked for.</summary>
        public FormSchemaHeader Schema { get; set; }

        /// <summary>Where the form is in its life cycle.</summary>
        public FormInstanceStatus Status { get; set; }

        /// <summary>Id of the user who assigned the form.</summary>
        public int AssignerId { get; set; }

        /// <summary>The assigner's data, when users were asked for.</summary>
        public UserBaseData Assigner { get; set; }

        /// <summary>Id of the user the form is about, if any.</summary>
        public int? SubjectId { get; set; }

        /// <summary>The subject's data, when users were asked for.</summary>
        public UserBaseData Subject { get; set; }

        /// <summary>Id of the user who fills the form.</summary>
        public int OwnerId { get; set; }

        /// <summary>The assignee's data, when users were asked for.</summary>
        public UserBaseData Assignee { get; set; }

        /// <summary>Id of the approver, if any.</summary>
        public int? EvaluatorId { get; set; }

        /// <summary>The approver's data, when users were asked for.</summary>
        public UserBaseData Evaluator { get; set; }

        /// <summary>When the form was assigned.</summary>
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>When the form was last filled; null before that.</summary>
        public DateTimeOffset? FilledAt { get; set; }

        /// <summary>Number of inputs that hold a value.</summary>
        public double FilledFieldCount { get; set; }

        /// <summary>Number of inputs of the template.</summary>
        public double TotalFieldCount { get; set; }

        /// <summary>The approval decision, once made.</summary>
        public FormInstanceEvaluation Evaluation { get; set; }
    }

    /// <summary>
    /// The approval decision on a form.
    /// </summary>
    public class FormInstanceEvaluation
    {
        /// <summary>Title of the decision.</summary>
        public string Title { get; set; }

        /// <summary>The approver's notes.</summary>
        public string EvaluatorsNotes { get; set; }
    }

    /// <summary>
    /// A form assigned to a user, with its filled data.
    /// </summary>
    public class FormInstance : FormInstanceHeader
    {
        /// <summary>Input values by input key.</summary>
        public JsonObject Data { get; set; }
    }
}
