// Stand-in for Velranex.Core's data grid column: a header, a cell and the property behind them.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace Velranex.Core.Views.Components.DataGrid
{
    /// <summary>
    /// A grid that refreshes on request and takes columns.
    /// </summary>
    public interface IDataGrid<TItem>
    {
        /// <summary>Reloads from the first page.</summary>
        Task RefreshData();

        /// <summary>Reloads the current page.</summary>
        Task RefreshPageData();

        /// <summary>Adds a column; the columns call it when they start.</summary>
        void AddColumn(DataGridColumn<TItem> column);
    }

    /// <summary>
    /// A column of a <see cref="DataGrid{TItem, TModel}"/>. It renders nothing itself; the grid
    /// draws its header and cells.
    /// </summary>
    public class DataGridColumn<TItem> : ComponentBase
    {
        private Func<TItem, object> getter;

        /// <summary>The grid the column belongs to.</summary>
        [CascadingParameter]
        private IDataGrid<TItem> grid { get; set; }

        /// <summary>Header text.</summary>
        [Parameter]
        public string Title { get; set; }

        /// <summary>The property of the column: the cell text when there is no template, and the sort and filter key.</summary>
        [Parameter]
        public Expression<Func<TItem, object>> Property { get; set; }

        /// <summary>Whether the header sorts by the property.</summary>
        [Parameter]
        public bool Sortable { get; set; }

        /// <summary>Whether the header has a field that filters the property by equal value.</summary>
        [Parameter]
        public bool Filterable { get; set; }

        /// <summary>Content of a cell.</summary>
        [Parameter]
        public RenderFragment<TItem> CellTemplate { get; set; }

        /// <summary>Name of the property, used as sort and filter key.</summary>
        public string Key => KeyOf(Property);

        /// <summary>Name of the property that an expression reads.</summary>
        public static string KeyOf(Expression<Func<TItem, object>> property) => property?.Body switch
        {
            MemberExpression member => member.Member.Name,
            UnaryExpression { Operand: MemberExpression member } => member.Member.Name,
            _ => null
        };

        /// <summary>The cell text of an item.</summary>
        public string CellText(TItem item) => Property is null ? null : (getter ??= Property.Compile())(item)?.ToString();

        /// <inheritdoc/>
        protected override void OnInitialized() => grid?.AddColumn(this);
    }
}
