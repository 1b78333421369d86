// Stand-in for Velranex.Core's query object: filters, sorts, offset and limit that a list sends to
// a backend service. Only the members that the form module calls.
using MudBlazor;

namespace Velranex.Core.Models.Technical.Query
{
    /// <summary>
    /// How a filter compares a property with its value.
    /// </summary>
    public enum FilterType
    {
        /// <summary>The property's text equals the value's text (case-insensitive).</summary>
        Equal,
        /// <summary>The property's text contains the value's text (case-insensitive).</summary>
        Contains,
        /// <summary>The property's text holds the value's text as a part (case-insensitive).</summary>
        Like
    }

    /// <summary>
    /// One filter of a query.
    /// </summary>
    public class QueryFilter
    {
        /// <summary>Property name, or a name that the backend knows as a special filter.</summary>
        public string Name { get; set; }

        /// <summary>The value compared with.</summary>
        public object Value { get; set; }

        /// <summary>How the value is compared.</summary>
        public FilterType FilterType { get; set; }
    }

    /// <summary>
    /// One sort key of a query.
    /// </summary>
    public class QuerySort
    {
        /// <summary>Property name.</summary>
        public string Name { get; set; }

        /// <summary>Direction of the sort.</summary>
        public SortDirection Direction { get; set; }
    }

    /// <summary>
    /// Maximum number of rows.
    /// </summary>
    public class QueryLimit
    {
        /// <summary>The number of rows.</summary>
        public int LimitValue { get; set; }
    }

    /// <summary>
    /// Number of rows skipped.
    /// </summary>
    public class QueryOffset
    {
        /// <summary>The number of rows.</summary>
        public int OffsetValue { get; set; }
    }

    /// <summary>
    /// A query for a backend list: filters, sorts, offset and limit. The Add methods return the
    /// same object, so calls chain.
    /// </summary>
    public class QueryObject
    {
        /// <summary>Filters, all of which a row must pass.</summary>
        public List<QueryFilter> Filters { get; set; } = new();

        /// <summary>Sort keys, first one first.</summary>
        public List<QuerySort> Sorts { get; set; } = new();

        /// <summary>Rows skipped; null for none.</summary>
        public QueryOffset Offset { get; set; }

        /// <summary>Maximum rows; null for all.</summary>
        public QueryLimit Limit { get; set; }

        /// <summary>Adds a filter.</summary>
        public QueryObject AddFilter(string name, object value, FilterType filterType = FilterType.Equal)
        {
            Filters.Add(new QueryFilter { Name = name, Value = value, FilterType = filterType });
            return this;
        }

        /// <summary>Sets the maximum number of rows.</summary>
        public QueryObject AddLimit(int limit)
        {
            Limit = new QueryLimit { LimitValue = limit };
            return this;
        }

        /// <summary>Sets the number of rows skipped.</summary>
        public QueryObject AddOffset(int offset)
        {
            Offset = new QueryOffset { OffsetValue = offset };
            return this;
        }

        /// <summary>Builds a query from a grid's filters, sorts, offset and limit.</summary>
        public static QueryObject FromBasicParts(IEnumerable<QueryFilter> filters, IEnumerable<QuerySort> sorts = null,
            int? offset = null, int? limit = null)
        {
            var query = new QueryObject
            {
                Filters = filters?.ToList() ?? new(),
                Sorts = sorts?.ToList() ?? new()
            };
            if (offset.HasValue)
            {
                query.AddOffset(offset.Value);
            }
            if (limit.HasValue)
            {
                query.AddLimit(limit.Value);
            }
            return query;
        }
    }
}
