/*
 * Runs a three-step wizard that creates form instances for many users at once. In step one the
 * user picks a form schema and builds a user filter query. Step two lists the users that query
 * returns and lets the user select them. Step three sets whether the assignee is the subject and
 * hands everything to a summary component that sends the request. Callbacks from child components
 * write the shared fields, and each render reads them to gate navigation and feed later steps.
 * Clearing the schema, or a successful send, goes through the schema change handler, which empties
 * the selection and resets the wizard.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.UI;
using Velranex.Core.Models.User;
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.Wizard;
using Velranex.Core.Views.Layouts;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.Language;
using Velranex.Form.Models.Schema;
using Velranex.Form.Models.UI;
using Velranex.Form.Shared;
using Velranex.Reporting.Interfaces;
using Velranex.Reporting.Models.Query;
using Velranex.Reporting.Models.Reporting;
using Velranex.Reporting.Views.Components.Editors;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.Core.Models.Language;
using Velranex.Reporting.Models.Bulk;

namespace Velranex.Form.Views.Pages;

/// <summary>
/// Only authenticated users reach this route, inside the authorized layout. UiElement supplies the
/// RenderInCurrentScope flag and the settings selector hook that this page overrides.
/// </summary>
[Route("/createforminstancebulk")]
[Authorize]
[Layout(typeof(AuthorizedLayout))]
public class CreateFormInstanceBulk : UiElement
{
    #region ComponentMembers

    /// <summary>
    /// ReadBulkUsers uses this to run the user filter query and page through the matching users.
    /// </summary>
    [Inject]
    private IAdvancedQueryService advancedQueryService { get; set; }

    [Inject]
    private IUserService userService { get; set; } = default!;
    
    /// <summary>
    /// Supplies the schema headers that the autocomplete search in step one shows.
    /// </summary>
    [Inject]
    private IFormSchemaService formSchemaService { get; set; }

    /// <summary>
    /// Resolves every label. Schema names and descriptions also go through GetStringOrDefault, so
    /// they are looked up as keys with an empty fallback.
    /// </summary>
    [Inject]
    private ILocalizationService localization { get; set; }

	/// <summary>
	/// Used to send the browser to the index page when the page may not render in the current
	/// scope.
	/// </summary>
	[Inject]
	private NavigationManager navigationManager { get; set; }

    /// <summary>
    /// Captured from the rendered wizard, so it is null until the first render has placed it.
    /// SelectedFormSchemaChanged checks for null before calling Reset.
    /// </summary>
    private Wizard wizard;

    /// <summary>
    /// Two-way bound to the wizard's ActiveStep, so it always holds the step the wizard last
    /// reported. It may be null before that, which is why every severity call uses the
    /// null-conditional form.
    /// </summary>
    private WizardStep activestep;

    /// <summary>
    /// Result of the editor's ValidateQuery, recomputed on each query change. It is one of the
    /// three conditions in step one's CanGoForward.
    /// </summary>
    private bool userFilterIsValid;

    /// <summary>
    /// Latest query reported by the editor. While it is null, step one cannot advance and
    /// ReadBulkUsers returns no users.
    /// </summary>
    private SpreadsheetQuery userFilter;

    /// <summary>
    /// Captured editor instance, needed by UserFilterChanged to validate the query it just
    /// received.
    /// </summary>
    private SpreadSheetQueryEditor queryEditor;

    /// <summary>
    /// Expression-bodied, so a new list is built each time it is read, which happens on every
    /// render. It tells the query editor that the output must include the "FpUser" type with its
    /// EntryId column.
    /// </summary>
    private List<RequiredOutputTypeAndColumns> requiredTypesAndColumns => new List<RequiredOutputTypeAndColumns>()
        {
            new RequiredOutputTypeAndColumns()
            {
                RequiredTypeName = "FpUser",
                RequiredColumnNames = new List<string>()
                {
                    "EntryId"
                }
            }
        };


    /// <summary>
    /// Bound to the checkbox on the last step and forwarded to the summary component. It starts
    /// unchecked.
    /// </summary>
    private bool assigneeIsSubject = false;

    /// <summary>
    /// The summary receives its EntryId as SubjectId. A null user gives a null SubjectId.
    /// </summary>
    public UserBaseData SelectedSubjectUser;

    /// <summary>
    /// Users picked in step two, two-way bound with the selection step. Its count feeds the summary
    /// text, and it is set to null when the schema is cleared. The summary gets an empty list
    /// instead of null.
    /// </summary>
    private List<UserBaseData>? selectedUsers;

    /// <summary>
    /// Gates step one's forward button, supplies the step two headings, and decides whether the
    /// summary component is rendered at all.
    /// </summary>
    private FormSchemaHeader? selectedSchema;
    
    #endregion

    /// <summary>
    /// Builds the wizard and its three steps. The integer sequence numbers identify each frame when
    /// Blazor diffs one render against the next, so each one must stay unique and fixed at its
    /// position.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // When the base class says the page may not render here, nothing is drawn and the else
        // branch redirects.
        if (this.RenderInCurrentScope)
        {
            __builder.OpenComponent<Velranex.Core.Views.Components.Wizard.Wizard>(0);
            __builder.AddAttribute(1, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.WizardTitle)));
            // The wizard's own done button is hidden. Finishing goes through the summary
            // component, whose OnSuccessSend callback resets the page.
            __builder.AddAttribute(2, "HideDoneButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddAttribute(3, "ActiveStepColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Info));
            // ActiveStep and ActiveStepChanged form a two-way binding. The wizard reports each
            // step change into activestep, and the next render passes it back in.
            __builder.AddAttribute(4, "ActiveStep", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<WizardStep>(this.activestep));
            __builder.AddAttribute(5, "ActiveStepChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<WizardStep>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<WizardStep>(
             this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
              this, __value =>
              {
                  this.activestep = __value;
              }
              , this.activestep))));
            __builder.AddAttribute(6, "WizardSteps",(Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(7);
                // All three must hold to leave step one. For example, with a schema chosen and a
                // filter present but ValidateQuery returning false, the step stays locked.
                __builder2.AddAttribute(8, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.selectedSchema != null && this.userFilter != null && this.userFilterIsValid));
                __builder2.AddAttribute(9, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.FilterUserStepTitle)));
                __builder2.AddAttribute(10, "ChildContent",(RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudGrid>(11);
                        __builder3.AddAttribute(12, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Justify>(Justify.Center));
                        __builder3.AddAttribute(13, "Class", "mx-2");
                        __builder3.AddAttribute(14,
                            "ChildContent",
                            (RenderFragment)(__builder4 =>
                                {
                                    __builder4.OpenComponent<MudBlazor.MudItem>(15);
                                    __builder4.AddAttribute(16, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                                    __builder4.AddAttribute(17,
                                        "ChildContent",
                                        (RenderFragment)(__builder5 =>
                                            {
                                                // Single-selection schema picker whose candidates
                                                // come from SearchSchemaHeader as the user types.
                                                __builder5.OpenComponent<Velranex.Core.Views.Components.General.Autocomplete<FormSchemaHeader, FormSchemaHeader>>(18);
                                                __builder5.AddAttribute(19, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Variant>(Variant.Outlined));
                                                __builder5.AddAttribute(20, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Margin>(Margin.Dense));
                                                __builder5.AddAttribute(21, "SelectedValue", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormSchemaHeader>(this.selectedSchema));
                                                // Every selection change, including clearing through
                                                // the Clearable button, which passes null, goes to
                                                // SelectedFormSchemaChanged. That handler updates
                                                // step severity and resets the wizard on null.
                                                __builder5.AddAttribute(22, "SelectedValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<FormSchemaHeader>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<FormSchemaHeader>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<FormSchemaHeader>>(this.SelectedFormSchemaChanged))));
                                                __builder5.AddAttribute(23, "SelectionMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<VelranexSelectionMode>(VelranexSelectionMode.Single));
                                                __builder5.AddAttribute(24, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                                __builder5.AddAttribute(25, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Schema.List.Title)));
                                                __builder5.AddAttribute(26, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<CoreLanguageModel>(x => x.General.MustBeFilled)));
                                                __builder5.AddAttribute(27, "Clearable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                                                __builder5.AddAttribute(28, "SearchFunc", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<string, Task<IEnumerable<FormSchemaHeader>>>>(new System.Func<string, Task<IEnumerable<FormSchemaHeader>>>(this.SearchSchemaHeader)));
                                                __builder5.AddAttribute(29, "ErrorText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<CoreLanguageModel>(x => x.General.MustBeFilled)));
                                                __builder5.AddAttribute(30,"Placeholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<CoreLanguageModel>(x => x.General.PleaseSelect)));
                                                // A null header shows null text. Otherwise the name
                                                // is looked up as a localization key, and a null
                                                // lookup result becomes an empty string.
                                                __builder5.AddAttribute(31,"ToStringFunc",(Func<FormSchemaHeader, string>)(e => e != null ? (localization.GetStringOrDefault(e.Name, "") ?? "") : null));
                                                __builder5.CloseComponent();
                                            }
                                            ));
                                    __builder4.CloseComponent();
                                }
                                ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(32, "\r\n\r\n                ");
                        __builder3.OpenComponent<SpreadSheetQueryEditor>(33);
                        // Forces the built query to output the user type's EntryId column. Step
                        // two relies on that when it reads users through the filter.
                        __builder3.AddAttribute(34, "RequiredOutputTypeAndColumns", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<Velranex.Reporting.Models.Query.RequiredOutputTypeAndColumns>>(this.requiredTypesAndColumns));
                        __builder3.AddAttribute(35, "ShowDataset", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        // Each edit of the query goes to UserFilterChanged, which stores the query
                        // and revalidates it.
                        __builder3.AddAttribute(36, "QueryChanged",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<SpreadsheetQuery>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<SpreadsheetQuery>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<SpreadsheetQuery>>(new System.Action<SpreadsheetQuery>(this.UserFilterChanged)))));
                        // Keeps the editor instance so UserFilterChanged can call ValidateQuery on
                        // it.
                        __builder3.AddComponentReferenceCapture(37, (object __value) =>
                        {
                            this.queryEditor = (SpreadSheetQueryEditor)__value;
                        }
                        );
                        __builder3.CloseComponent();
                    }
                    )
                    );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(38, "\r\n            ");
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(39);
                // Step two never blocks moving on, whether or not any users are selected.
                __builder2.AddAttribute(40, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.AddAttribute(41, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SelectUserStepTitle)));
                __builder2.AddAttribute(42, "ChildContent",(RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudText>(43);
                        __builder3.AddAttribute(44, "Align", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Align>(Align.Center));
                        __builder3.AddAttribute(45, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.h6));
                        __builder3.AddAttribute(46,"ChildContent",
                            (RenderFragment)(__builder4 =>
                                {
                                    // Heading with the chosen schema's localized name. The
                                    // null-conditional access and empty fallback cover the case
                                    // where no schema is set.
                                    __builder4.AddContent(47, (localization.GetStringOrDefault(selectedSchema?.Name, "")));
                                }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(48, "\r\n                ");
                        __builder3.OpenComponent<MudBlazor.MudText>(49);
                        __builder3.AddAttribute(50, "Align", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Align>(Align.Center));
                        __builder3.AddAttribute(51, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.subtitle2));
                        __builder3.AddAttribute(52,
                            "ChildContent",
                            (RenderFragment)(__builder4 =>
                                {
                                    // Subtitle with the schema's localized description, using the
                                    // same fallback as the name.
                                    __builder4.AddContent(53, (localization.GetStringOrDefault(selectedSchema?.Description, "")));
                                }
                                ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(54, "\r\n\r\n                ");
                        __builder3.OpenComponent<Velranex.Core.Views.Components.CommonWizzardStep.SelectUsersStep>(55);
                        __builder3.AddAttribute(56,
                            "SummaryText",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Instance.NotCreateInstanceForSelectedUsers, this.selectedUsers?.Count ?? 0)));
                        // The selection step fetches its rows through ReadBulkUsers, passing its
                        // own paging in the QueryObject.
                        __builder3.AddAttribute(57, "DatasourceMethod", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<QueryObject, Task<IEnumerable<UserBaseData>>>>(new System.Func<QueryObject, Task<IEnumerable<UserBaseData>>>(this.ReadBulkUsers)));
                        // The selection step reports whether users are selected, and UsersSelected
                        // only updates the step severity.
                        __builder3.AddAttribute(58, "UsersSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<bool>>(new System.Action<bool>(this.UsersSelected)))));
                        __builder3.AddAttribute(59, "SelectedUsers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<UserBaseData>>(this.selectedUsers));
                        // Two-way binding, so selections made in the step land in selectedUsers
                        // and flow back on the next render.
                        __builder3.AddAttribute(60, "SelectedUsersChanged",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<List<Core.Models.User.UserBaseData>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<List<UserBaseData>>(
                             this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(
                              this, __value =>
                              {
                                  this.selectedUsers = __value;
                              }
                              , this.selectedUsers))));
                        __builder3.CloseComponent();
                    }
                    )
                    );
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(61, "\r\n            ");
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(62);
                // Last step, so forward navigation is always off.
                __builder2.AddAttribute(63, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder2.AddAttribute(64, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.Title)));
                __builder2.AddAttribute(65,"ChildContent", (RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudGrid>(66);
                        __builder3.AddAttribute(67, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Justify>(Justify.Center));
                        __builder3.AddAttribute(68,"ChildContent",
                            (RenderFragment)(__builder4 =>
                                    {
                                        __builder4.OpenComponent<MudBlazor.MudItem>(69);
                                        __builder4.AddAttribute(70, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                                        __builder4.AddAttribute(71,
                                            "ChildContent",
                                            (RenderFragment)(__builder5 =>
                                                    {
                                                        __builder5.OpenComponent<MudBlazor.MudCheckBox<bool>>(72);
                                                        __builder5.AddAttribute(73, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localization.GetString<FormLanguageModel>(x => x.Instance.AssigneeIsSubject)));
                                                        __builder5.AddAttribute(74, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(this.assigneeIsSubject));
                                                        // Checkbox binding that stores the choice for the
                                                        // summary component rendered below.
                                                        __builder5.AddAttribute(75, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<bool>>(__value =>
                                                        {
                                                            this.assigneeIsSubject = __value;
                                                        }))));
                                                        __builder5.CloseComponent();
                                                    }
                                                    )
                                            );
                                        __builder4.CloseComponent();
                                    }
                                    ));

                        __builder3.CloseComponent();
                        // The summary is only rendered with a schema, because its SchemaId and
                        // SchemaType read selectedSchema directly.
                        if (this.selectedSchema != null)
                        {
                            __builder3.OpenComponent<Velranex.Form.Views.Components.Schema.CreateInstanceSteps.SummaryStep>(76);

                            // The page's bool is widened to the nullable bool that the summary
                            // expects.
                            __builder3.AddAttribute(77, "AssigneeIsSubject", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool?>(assigneeIsSubject));
                            // The summary receives the filter query as well as the picked users,
                            // and Bulk marks this as a multi-user request.
                            __builder3.AddAttribute(78, "UserFilter", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<SpreadsheetQuery>(userFilter));
                            __builder3.AddAttribute(79, "Bulk", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder3.AddAttribute(80, "SubjectId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(SelectedSubjectUser?.EntryId));
                            __builder3.AddAttribute(81, "SchemaId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(selectedSchema.EntryId));
                            __builder3.AddAttribute(82, "SchemaType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<FormType>(selectedSchema.Type));
                            // After a successful send, Reset clears the schema and sends the
                            // wizard back to the start.
                            __builder3.AddAttribute(83, "OnSuccessSend", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, Reset)));
                            // Never hands null to the summary; with no selection it receives an
                            // empty list.
                            __builder3.AddAttribute(84, "Users", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<UserBaseData>>(selectedUsers ?? new List<UserBaseData>()));
                            __builder3.CloseComponent();
                        }

                    }
                    )
                    );
                __builder2.CloseComponent();
            }
            )
            );
            // Captures the wizard so SelectedFormSchemaChanged can call Reset on it.
            __builder.AddComponentReferenceCapture(85, (object __value) =>
            {
                this.wizard = (Wizard)__value;
            }
            );
            __builder.CloseComponent();
        }
        else
        {
            // The relative path resolves against the app's base URI.
            this.navigationManager.NavigateTo("./index");
        }
    }

    /// <summary>
    /// Takes the CreateFormInstanceBulk entry from the form UI settings. A null settings model
    /// yields null.
    /// </summary>
    public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector =>
        CreateUiSettingsSelector<FormUiSettingsModel>(x => x?.CreateFormInstanceBulk);

    /// <summary>
    /// Stores the reported query and immediately validates it through the captured editor. The
    /// validity flag and the filter then decide together whether step one may advance.
    /// </summary>
    private void UserFilterChanged(SpreadsheetQuery uFilter)
    {
        this.userFilter = uFilter;
        this.userFilterIsValid = this.queryEditor.ValidateQuery();
    }

    /// <summary>
    /// Central handler for schema changes, also used by Reset. A null schema clears the selected
    /// users and resets the wizard, once it has been captured, and sets the current step's severity
    /// to Normal. A non-null schema sets it to Success.
    /// </summary>
    private void SelectedFormSchemaChanged(FormSchemaHeader schema)
    {
        this.selectedSchema = schema;
        // The wizard check avoids a null dereference if the schema is cleared before the first
        // render has captured the wizard.
        if (this.selectedSchema == null && this.wizard != null)
        {
            this.selectedUsers = null;
            this.wizard.Reset();
        }

        if (this.selectedSchema != null)
        {
            this.activestep?.SetSeverity(Severity.Success);
        }
        else
        {
            this.activestep?.SetSeverity(Severity.Normal);
        }

        // Redraws the active step so the new severity shows without waiting for a full page
        // render.
        this.activestep?.Refresh();
    }

    /// <summary>
    /// Maps the selection step's flag to the current step's severity: true gives Success and false
    /// gives Normal.
    /// </summary>
    private void UsersSelected(bool value)
    {
        if (value)
        {
            activestep?.SetSeverity(Severity.Success);
        }
        else
        {
            activestep?.SetSeverity(Severity.Normal);
        }
    }

    /// <summary>
    /// Returns at most 10 schema headers. Empty input applies no filter. Otherwise the Name must
    /// contain the text; typing "abc", for example, gives up to 10 headers whose Name contains
    /// "abc".
    /// </summary>
    private async Task<IEnumerable<FormSchemaHeader>> SearchSchemaHeader(string value)
    {
        var query = new QueryObject()
            .AddLimit(10);

        if (!string.IsNullOrEmpty(value))
        {
            query = query.AddFilter(nameof(FormSchemaHeader.Name), value, FilterType.Contains);
        }

        return await this.formSchemaService.GetSchemaHeader(query);
    }

    /// <summary>
    /// Builds a fresh query that carries only the limit and offset from the selection step's query.
    /// For example, Limit 25 and Offset 50 arrive as a new query with those two values, while the
    /// user filter supplies the actual selection.
    /// </summary>
    private async Task<IEnumerable<UserBaseData>> ReadBulkUsers(QueryObject query)
    {
        var q = new QueryObject();
        if (query.Limit != null)
        {
            q.AddLimit(query.Limit.LimitValue);
        }

        if (query.Offset != null)
        {
            q.AddOffset(query.Offset.OffsetValue);
        }

        // With no filter built yet there is nothing to query, so an empty result is returned
        // without calling the service.
        if (this.userFilter == null)
        {
            return Array.Empty<UserBaseData>();
        }

        // The filter's Target is sent as the query to run and its Columns as the user id column
        // selector, paged by q.
        return await this.advancedQueryService.GetUserBaseDataBulk(
new UserBaseDataBulk()
 {
     Query = userFilter.Target,
     UserIdColumnSelector = userFilter.Columns
 }, q);
    }

    /// <summary>
    /// Handed to the summary as OnSuccessSend. Passing null reuses the schema-cleared path, which
    /// clears the selected users and restarts the wizard.
    /// </summary>
    private void Reset()
    {
        this.SelectedFormSchemaChanged(null);
    }

    /// <summary>
    /// Stores the subject user, whose EntryId is passed to the summary as SubjectId.
    /// </summary>
    private void SelectedUserChanged(UserBaseData userdata)
    {
        this.SelectedSubjectUser = userdata;
    }
}
