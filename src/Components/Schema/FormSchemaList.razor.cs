/*
 * Backs a paged grid of form schema headers. The grid passes its query to ReadFilteredFormSchemas
 * for rows and to CountEntities for the total, and both send it through ComplexQueryBuilder, so
 * rows and count use the same ID, name and type filters held in fields. Plugin lists for grid rows
 * and schema dialogs are loaded once during initialization. Viewing fetches a schema by ID and
 * shows it read-only, while deleting asks for confirmation first. schemaGrid is never assigned
 * here, so Refresh, FilterList and DeleteSchema rely on it being set before they run.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Language;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.DataGrid;
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.Core.Views.Plugin;
using Velranex.Core.Views.Plugin.DataGrid;
using Velranex.Core.Views.ViewLogic;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.Language;
using Velranex.Form.Models.Schema;
using Velranex.Form.Models.UI;
using Velranex.Form.Shared;
using Velranex.Form.Views.Helpers;
using Velranex.RecursiveInput.Views.Controls;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.Core.Models.General.Popup;

namespace Velranex.Form.Views.Components.Schema
{
    /// <summary>
    /// Razor class for list of form schema.
    /// </summary>
    public partial class FormSchemaList
    {
        #region Services

        /// <summary>
        /// Popup service.
        /// </summary>
        [Inject]
        private PopupService popupService { get; set; }

        /// <summary>
        /// Localization service.
        /// </summary>
        [Inject]
        private ILocalizationService localization { get; set; }

        /// <summary>
        /// Schema service.
        /// </summary>
        [Inject]
        private IFormSchemaService schemaService { get; set; }

        #endregion Services

        /// <summary>
        /// Plugins for grid elements.
        /// </summary>
        private IReadOnlyList<UIDataGridActionPluginBase<FormSchemaHeader>> datagridActionPlugins =
            new List<UIDataGridActionPluginBase<FormSchemaHeader>>();

        /// <summary>
        /// Plugins for form schema elements.
        /// </summary>
        private IReadOnlyList<UIDialogActionPluginBase<FormSchema>> actionPlugins =
            new List<UIDialogActionPluginBase<FormSchema>>();

        /// <inheritdoc/>
        public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object?> UiSettingsSelector => CreateUiSettingsSelector<FormUiSettingsModel>(x => x?.FormSchemas);

        /// <inheritdoc/>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The ?? fallbacks keep both plugin lists non-null when the container returns null, so
            // later code that reads them needs no null check.
            datagridActionPlugins = UIPluginContainer.QueryUIPlugin<FormSchemaHeader,
                    UIDataGridActionPluginBase<FormSchemaHeader>>() ??
                new List<UIDataGridActionPluginBase<FormSchemaHeader>>();
            actionPlugins =
                UIPluginContainer.QueryUIPlugin<FormSchema, UIDialogActionPluginBase<FormSchema>>() ??
                new List<UIDialogActionPluginBase<FormSchema>>();
        }

        /// <summary>
        /// Refresh and DeleteSchema reload it with RefreshPageData, whereas FilterList calls
        /// RefreshData after the filter fields change.
        /// </summary>
        private IDataGrid<FormSchemaHeader> schemaGrid;

        /// <summary>
        /// Refresh the list of schemas
        /// </summary>
        /// <returns></returns>
        private async Task Refresh()
        {
            await schemaGrid.RefreshPageData();
        }

        /// <summary>
        /// Method for reading filtered and paginated list of all form schemas.
        /// </summary>
        private async Task<IEnumerable<FormSchemaHeader>> ReadFilteredFormSchemas(QueryObject query)
        {
            // The query is filtered before the call, so the returned headers match the rows
            // counted by CountEntities for the same query.
            return await schemaService.GetSchemaHeader(ComplexQueryBuilder(query));
        }

        /// <summary>
        /// Method for reading filtered count of entities.
        /// </summary>
        private async Task<int> CountEntities(QueryObject query)
        {
            // The service's count is cast to int before it is returned to the grid.
            return (int)await schemaService.GetCount(ComplexQueryBuilder(query));
        }

        /// <summary>
        /// Adds filters to the query it is given and returns that same instance, skipping any
        /// filter left empty or null. For example, with filterId empty, filterName "abc" and
        /// filterType null, only a Name Contains "abc" filter is added.
        /// </summary>
        private QueryObject ComplexQueryBuilder(QueryObject query)
        {
            if (!string.IsNullOrEmpty(filterId))
            {
                // The ID must match exactly, while the name filter below matches by substring.
                query.AddFilter(nameof(FormSchemaHeader.EntryId), filterId, FilterType.Equal);
            }
            if (!string.IsNullOrEmpty(filterName))
            {
                query.AddFilter(nameof(FormSchemaHeader.Name), filterName, FilterType.Contains);
            }
            if (filterType != null)
            {
                query.AddFilter(nameof(FormSchemaHeader.Type), filterType, FilterType.Equal);
            }

            return query;
        }

        private string filterId;
        private string filterName;
        /// <summary>
        /// Null means no type filter, so schemas of every type are listed.
        /// </summary>
        private FormType? filterType = null;
        /// <summary>
        /// Filter method for refresh schema list.
        /// </summary>
        private async Task FilterList()
        {
            await schemaGrid.RefreshData();
        }

        /// <summary>
        /// Action for opening form schema view.
        /// </summary>
        /// <param name="schemaId">Id for form schema.</param>
        private async Task OpenSchemaViewDialog(int schemaId)
        {
            // Failures are passed to FormHelper together with popupService and localization. A
            // null result skips the dialog.
            var schema = await schemaService.GetSchemaById(schemaId, null, response =>
                FormHelper.OnLogicErrorForGetSchemaById(response, popupService, localization));

            if (schema != null)
            {
                // With both Disabled and ReadOnly set to true, the dialog only displays
                // schema.Schema under the localized View title.
                popupService.ShowDialog<SchemaComponentBase, SchemaDialog, SchemaDialog.OnClickDelegate>(new()
                {
                    Value = schema.Schema,
                    Title = localization.GetString<CoreLanguageModel>(x => x.General.View),
                    Disabled = true,
                    ReadOnly = true
                });
            }
        }

        /// <summary>
        /// Delete schema by schema Id.
        /// </summary>
        /// <param name="schemaId">Id of the form schema to delete.</param>
        private async Task DeleteSchema(int schemaId)
        {
            var dialogResult = await popupService.ShowMessageDialog<CoreLanguageModel>(DialogType.YesNo,
                x => x.Popups.ConfirmDeleteMessage);
            // Any result other than Yes leaves the schema untouched.
            if (dialogResult == PopupDialogResult.Yes)
            {
                // The response callback shows the default success message, and the grid is
                // reloaded only when Delete returns true.
                if (await schemaService.Delete(schemaId,
                        response => DefaultErrorProvider.ShowDefaultDeleteSuccessMessage(response, popupService)))
                {
                    // The grid reloads only the current page, so the view keeps its place in the
                    // list.
                    await schemaGrid.RefreshPageData();
                }
            }
        }
    }
}
