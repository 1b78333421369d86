// Stand-in for Velranex.Reporting's query models: a spreadsheet query over a data type (FpUser,
// the users), its conditions and output columns, and the bulk requests that carry one.
using Velranex.Core.Models.User;
using Velranex.Reporting.Models.Reporting;

namespace Velranex.Reporting.Models.Reporting
{
    /// <summary>
    /// A query and the columns of its output.
    /// </summary>
    public class SpreadsheetQuery
    {
        /// <summary>The type queried and its conditions.</summary>
        public SpreadsheetQueryTarget Target { get; set; } = new();

        /// <summary>The output columns.</summary>
        public List<SpreadsheetColumn> Columns { get; set; } = new();
    }

    /// <summary>
    /// The type a query runs over and the conditions a row must meet.
    /// </summary>
    public class SpreadsheetQueryTarget
    {
        /// <summary>Name of the type.</summary>
        public string TypeName { get; set; }

        /// <summary>Conditions, all of which a row must meet.</summary>
        public List<SpreadsheetCondition> Conditions { get; set; } = new();
    }

    /// <summary>
    /// How a condition compares a column with its value.
    /// </summary>
    public enum SpreadsheetOperator
    {
        /// <summary>The column's text equals the value (case-insensitive).</summary>
        Equal,
        /// <summary>The column's text differs from the value (case-insensitive).</summary>
        NotEqual,
        /// <summary>The column's text contains the value (case-insensitive).</summary>
        Contains
    }

    /// <summary>
    /// A condition on one column.
    /// </summary>
    public class SpreadsheetCondition
    {
        /// <summary>Name of the column.</summary>
        public string ColumnName { get; set; }

        /// <summary>How the column is compared.</summary>
        public SpreadsheetOperator? Operator { get; set; }

        /// <summary>The value compared with.</summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// An output column.
    /// </summary>
    public class SpreadsheetColumn
    {
        /// <summary>Name of the type.</summary>
        public string TypeName { get; set; }

        /// <summary>Name of the column.</summary>
        public string ColumnName { get; set; }
    }

    /// <summary>
    /// The data types that a query can run over, by name, with their columns.
    /// </summary>
    public static class SpreadsheetTypes
    {
        /// <summary>The types: FpUser is the users' person data.</summary>
        public static readonly IReadOnlyDictionary<string, Type> Types = new Dictionary<string, Type>
        {
            ["FpUser"] = typeof(UserBaseData)
        };

        /// <summary>The column names of a type; none for an unknown type.</summary>
        public static IEnumerable<string> Columns(string typeName)
            => typeName != null && Types.TryGetValue(typeName, out var type) ? type.GetProperties().Select(p => p.Name) : Enumerable.Empty<string>();
    }
}

namespace Velranex.Reporting.Models.Query
{
    /// <summary>
    /// Columns of a type that a query's output must hold.
    /// </summary>
    public class RequiredOutputTypeAndColumns
    {
        /// <summary>Name of the type.</summary>
        public string RequiredTypeName { get; set; }

        /// <summary>Names of the columns.</summary>
        public List<string> RequiredColumnNames { get; set; } = new();
    }
}

namespace Velranex.Reporting.Models.Bulk
{
    /// <summary>
    /// Request for the users that a query selects.
    /// </summary>
    public class UserBaseDataBulk
    {
        /// <summary>The query.</summary>
        public SpreadsheetQueryTarget Query { get; set; }

        /// <summary>The output columns; the FpUser EntryId column holds the user id.</summary>
        public List<SpreadsheetColumn> UserIdColumnSelector { get; set; }
    }

    /// <summary>
    /// Request to assign a template to every user that a query selects.
    /// </summary>
    public class CreateFormInstanceBulk
    {
        /// <summary>The query that selects the assignees.</summary>
        public SpreadsheetQueryTarget AssigneeQuery { get; set; }

        /// <summary>The output columns; the FpUser EntryId column holds the user id.</summary>
        public List<SpreadsheetColumn> UserIdColumnSelector { get; set; }

        /// <summary>Id of the template.</summary>
        public int SchemaId { get; set; }

        /// <summary>Whether each assignee is also the subject of the form.</summary>
        public bool AssigneeIsSubject { get; set; }

        /// <summary>Whether the forms come with a task.</summary>
        public bool TaskNeeded { get; set; }

        /// <summary>Start of the task.</summary>
        public DateTime? StartTime { get; set; }

        /// <summary>Deadline of the task.</summary>
        public DateTime? Deadline { get; set; }

        /// <summary>Whether the deadline is hard.</summary>
        public bool? HardDeadline { get; set; }
    }
}
