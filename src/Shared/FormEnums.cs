namespace Velranex.Form.Shared
{
    /// <summary>
    /// Kind of a form template.
    /// </summary>
    public enum FormType
    {
        /// <summary>A questionnaire that collects answers.</summary>
        Survey,
        /// <summary>A form that rates or assesses its subject.</summary>
        Evaluation,
        /// <summary>A form that records data, such as a registration or a request.</summary>
        Registration
    }

    /// <summary>
    /// Life cycle of an assigned form.
    /// </summary>
    public enum FormInstanceStatus
    {
        /// <summary>Assigned and not yet finalized.</summary>
        Open,
        /// <summary>Finalized by its assignee.</summary>
        Closed,
        /// <summary>Finalized by its approver.</summary>
        Approved,
        /// <summary>Finalized by its assignee and waiting for the approver.</summary>
        AwaitingApproval,
        /// <summary>Finalized and waiting for an approval or rejection decision.</summary>
        AddingApprovals,
        /// <summary>Decided: approved or rejected, with the approver's notes.</summary>
        Completed
    }

    /// <summary>
    /// How a finalized form of a template is evaluated.
    /// </summary>
    public enum EvaluationMethod
    {
        /// <summary>Each finalized form gets an approval or rejection decision of its own.</summary>
        AllCase
    }
}
