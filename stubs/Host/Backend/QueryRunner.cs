// Part of the stand-in for the form backend: applies a QueryObject's filters, sorts, offset and
// limit to in-memory rows.
using System.Globalization;
using MudBlazor;
using Velranex.Core.Models.Technical.Query;

namespace Velranex.Host.Backend
{
    /// <summary>
    /// Runs queries over rows by their property names.
    /// </summary>
    public static class QueryRunner
    {
        /// <summary>
        /// The rows that pass every filter, sorted, with the offset and limit applied. A filter
        /// whose name is no property of <typeparamref name="T"/> goes to <paramref name="specialFilter"/>.
        /// </summary>
        public static List<T> Apply<T>(IEnumerable<T> rows, QueryObject query, Func<QueryFilter, Func<T, bool>> specialFilter = null)
        {
            var result = Filter(rows, query, specialFilter);
            foreach (var sort in Enumerable.Reverse(query.Sorts))
            {
                var property = typeof(T).GetProperty(sort.Name) ?? throw new ArgumentException($"Unknown sort: {sort.Name}");
                result = sort.Direction == SortDirection.Descending
                    ? result.OrderByDescending(row => property.GetValue(row))
                    : result.OrderBy(row => property.GetValue(row));
            }
            return result.Skip(query.Offset?.OffsetValue ?? 0).Take(query.Limit?.LimitValue ?? int.MaxValue).ToList();
        }

        /// <summary>The number of rows that pass every filter.</summary>
        public static long Count<T>(IEnumerable<T> rows, QueryObject query, Func<QueryFilter, Func<T, bool>> specialFilter = null)
            => Filter(rows, query, specialFilter).LongCount();

        /// <summary>Whether a value's text meets a filter: equal, or holding the filter's text (both case-insensitive).</summary>
        public static bool Matches(object value, FilterType type, object filterValue)
        {
            var text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            var wanted = Convert.ToString(filterValue, CultureInfo.InvariantCulture) ?? "";
            return type == FilterType.Equal
                ? string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase)
                : text.Contains(wanted, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<T> Filter<T>(IEnumerable<T> rows, QueryObject query, Func<QueryFilter, Func<T, bool>> specialFilter)
        {
            foreach (var filter in query.Filters)
            {
                var property = typeof(T).GetProperty(filter.Name);
                Func<T, bool> test = property != null
                    ? row => Matches(property.GetValue(row), filter.FilterType, filter.Value)
                    : specialFilter?.Invoke(filter) ?? throw new ArgumentException($"Unknown filter: {filter.Name}");
                rows = rows.Where(test);
            }
            return rows;
        }
    }
}
