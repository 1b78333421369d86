/*
 * Page at /createforminstance that walks a signed-in user through a three-step wizard to start a
 * form instance: pick a form schema, pick users, then choose an optional subject and approver and
 * send through the summary component. Selections live in this class's fields. Child components
 * report changes back through callbacks, and each render reads those fields to decide whether a
 * step may go forward and what the summary step receives. Picking or clearing a schema goes
 * through SelectedFormSchemaChanged, which also sets the active step's severity. A successful send
 * calls Reset, which clears subject, approver and schema through that same path.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.Wizard;
using Velranex.Core.Views.Layouts;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.Schema;
using Velranex.Form.Models.UI;
using Velranex.Form.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Text;
using Velranex.Core.Models.General.BaseClasses;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.UI;
using Microsoft.Extensions.Options;
using Velranex.Core.Models.User;
using Velranex.Core.Shared.User;
using Velranex.Core.Views.Components.User;
using Velranex.Core.Views.Components.CommonWizzardStep;
using System.Linq;
using MudBlazor.Utilities;
using MudBlazor.Charts;
using Velranex.Form.Views.Components.Schema.CreateInstanceSteps;

namespace Velranex.Form.Views.Pages;

/// <summary>
/// Routed, authorization-gated page that uses the authorized layout; it renders its own markup and
/// inherits UI-settings lookups from UiElement.
/// </summary>
[Route("/createforminstance")]
[Authorize]
[Layout(typeof(AuthorizedLayout))]
public class CreateFormInstance : UiElement
{
    [Inject]
    private IUserService userService { get; set; }

    [Inject]
    private IFormSchemaService formSchemaService { get; set; }

    [Inject]
    private ILocalizationService localization { get; set; }

    [Inject]
    private NavigationManager navigationManager { get; set; }

    /// <summary>
    /// Filled by the component reference capture when the wizard renders, so it is null before the
    /// first render; SelectedFormSchemaChanged checks for that before calling Reset on it.
    /// </summary>
    private Wizard wizard;

    /// <summary>
    /// Kept in sync with the wizard's current step through the ActiveStep/ActiveStepChanged pair;
    /// the severity updates act on whichever step this holds, and all calls go through ?. because
    /// it may still be null.
    /// </summary>
    private WizardStep activestep;
    /// <summary>
    /// Optional subject for the new instance, bound two-way to the first user selector on the
    /// summary step; its EntryId goes to SummaryStep, or null if nobody is chosen.
    /// </summary>
    public UserBaseData SelectedSubjectUser;
    /// <summary>
    /// Optional approver, bound the same way as the subject to the second user selector.
    /// </summary>
    public UserBaseData SelectedApproverUser;
    /// <summary>
    /// Users reported by CustomUserList; null until the list first reports, and set back to null
    /// when the schema is cleared while the wizard exists.
    /// </summary>
    private List<UserBaseData> selectedUsers;
    /// <summary>
    /// The chosen schema; null means nothing is chosen, which keeps the first step from moving
    /// forward and keeps SummaryStep from rendering.
    /// </summary>
    private FormSchemaHeader selectedSchema;
    /// <summary>
    /// Display properties for the subject selector's search, read from UI settings in
    /// OnInitialized.
    /// </summary>
    private List<UserDisplayProperty> subjectUserSearchProperties;
    private List<UserDisplayProperty> approverUserSearchProperties;
    private List<UserDisplayProperty> userSearchProperties;

    /// <summary>
    /// Builds the wizard when RenderInCurrentScope is true and otherwise sends the user to the
    /// index page. The integer arguments are Blazor sequence numbers that match frames between
    /// renders, so each must stay unique and fixed.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (RenderInCurrentScope)
        {
            __builder.OpenComponent<Velranex.Core.Views.Components.Wizard.Wizard>(0);
            // The title and every other label come from localization lookups, so the displayed
            // text depends on the active language model.
            __builder.AddAttribute(1, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Schema.CreateInstanceDialog.WizardTitle)));
            // With the Done button hidden and the last step unable to go forward, the only way to
            // finish is the send inside SummaryStep.
            __builder.AddAttribute(2, "HideDoneButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
            __builder.AddAttribute(3, "ActiveStepColor", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Color>(Color.Info));
            __builder.AddAttribute(4, "ActiveStep", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Core.Views.Components.Wizard.WizardStep>(activestep));
            // Writes the wizard's reported step back into activestep, so later SetSeverity calls
            // target the step the user is actually on.
            __builder.AddAttribute(5, "ActiveStepChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Velranex.Core.Views.Components.Wizard.WizardStep>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Velranex.Core.Views.Components.Wizard.WizardStep>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, new Action<Velranex.Core.Views.Components.Wizard.WizardStep>(__value => activestep = __value), activestep))));
            __builder.AddAttribute(6, "WizardSteps", new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(7);
                // Step one may advance only once a schema is chosen; clearing the schema blocks it
                // again on the next render.
                __builder2.AddAttribute(8, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(selectedSchema != null));
                __builder2.AddAttribute(9, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SelectShemaStepTitle)));
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudGrid>(11);
                    __builder3.AddAttribute(12, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Justify>(Justify.Center));
                    __builder3.AddAttribute(13, "Class", "mx-2");
                    __builder3.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudItem>(15);
                        __builder4.AddAttribute(16, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(6));
                        __builder4.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Velranex.Core.Views.Components.General.Autocomplete<Velranex.Form.Models.Schema.FormSchemaHeader, Velranex.Form.Models.Schema.FormSchemaHeader>>(18);
                            __builder5.AddAttribute(19, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(Variant.Outlined));
                            __builder5.AddAttribute(20, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin>(Margin.Dense));
                            __builder5.AddAttribute(21, "SelectedValue", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Form.Models.Schema.FormSchemaHeader>(selectedSchema));
                            // Goes to SelectedFormSchemaChanged rather than a plain assignment, so
                            // clearing the schema also drops selected users and resets the wizard.
                            __builder5.AddAttribute(22, "SelectedValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Velranex.Form.Models.Schema.FormSchemaHeader>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Velranex.Form.Models.Schema.FormSchemaHeader>(this, new Action<Velranex.Form.Models.Schema.FormSchemaHeader>(SelectedFormSchemaChanged))));
                            __builder5.AddAttribute(23, "SelectionMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Core.Shared.General.VelranexSelectionMode>(VelranexSelectionMode.Single));
                            __builder5.AddAttribute(24, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            __builder5.AddAttribute(25, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Schema.List.Title)));
                            __builder5.AddAttribute(26, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Core.Models.Language.CoreLanguageModel>(x => x.General.MustBeFilled)));
                            __builder5.AddAttribute(27, "Clearable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                            // Each keystroke's text goes to SearchSchemaHeader, which returns at
                            // most ten headers.
                            __builder5.AddAttribute(28, "SearchFunc", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<System.String, System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<Velranex.Form.Models.Schema.FormSchemaHeader>>>>(value => SearchSchemaHeader(value)));
                            __builder5.AddAttribute(29, "ErrorText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Core.Models.Language.CoreLanguageModel>(x => x.General.MustBeFilled)));
                            __builder5.AddAttribute(30, "Placeholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Core.Models.Language.CoreLanguageModel>(x => x.General.PleaseSelect)));
                            // Returns null for a null header and otherwise the localized Name,
                            // with "" as the fallback; the trailing ?? "" also turns a null lookup
                            // result into an empty string.
                            __builder5.AddAttribute(31, "ToStringFunc", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Func<Velranex.Form.Models.Schema.FormSchemaHeader, System.String>>((FormSchemaHeader e) => e != null ? (localization.GetStringOrDefault(e.Name, "") ?? "") : null));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(32, "\r\n            ");
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(33);
                // The ?. yields a null int when no list exists, and null > 0 is false, so a null
                // list and an empty list both block this step; a list of two users gives 2 > 0,
                // which is true.
                __builder2.AddAttribute(34, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(selectedUsers?.Count > 0));
                __builder2.AddAttribute(35, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SelectUserStepTitle)));
                __builder2.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudText>(37);
                    __builder3.AddAttribute(38, "Align", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                    __builder3.AddAttribute(39, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.h6));
                    __builder3.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        // Shows the chosen schema's name through the localization lookup; with no
                        // schema the lookup gets a null key and "" as the default.
                        __builder4.AddContent(41, localization.GetStringOrDefault(selectedSchema?.Name, ""));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\r\n                ");
                    __builder3.OpenComponent<MudBlazor.MudText>(43);
                    __builder3.AddAttribute(44, "Align", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Align>(Align.Center));
                    __builder3.AddAttribute(45, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(Typo.subtitle2));
                    __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(47, localization.GetStringOrDefault(selectedSchema?.Description, ""));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(48, "\r\n\r\n                ");
                    // Users picked here flow through OnSelectedUsersChanged into selectedUsers,
                    // which gates step two's forward button and is passed to SummaryStep as Users.
                    __builder3.OpenComponent<Velranex.Core.Views.Components.CommonWizzardStep.CustomUserList>(49);
                    __builder3.AddAttribute(50, "UserSearchDisplayProperties", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Velranex.Core.Shared.User.UserDisplayProperty>>(userSearchProperties));
                    __builder3.AddAttribute(51, "SelectedUsers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Velranex.Core.Models.User.UserBaseData>>(selectedUsers));
                    __builder3.AddAttribute(52, "SelectedUsersChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<Velranex.Core.Models.User.UserBaseData>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<Velranex.Core.Models.User.UserBaseData>>(this, new Action<System.Collections.Generic.List<Velranex.Core.Models.User.UserBaseData>>(OnSelectedUsersChanged))));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(53, "\r\n            ");
                __builder2.OpenComponent<Velranex.Core.Views.Components.Wizard.WizardStep>(54);
                // The final step never reports that it can go forward; completion is left to
                // SummaryStep's own send.
                __builder2.AddAttribute(55, "CanGoForward", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder2.AddAttribute(56, "Description", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.Title)));
                __builder2.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<MudBlazor.MudGrid>(58);
                    __builder3.AddAttribute(59, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Justify>(Justify.Center));
                    __builder3.AddAttribute(60, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<MudBlazor.MudItem>(61);
                        __builder4.AddAttribute(62, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder4.AddAttribute(63, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(6));
                        __builder4.AddAttribute(64, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(4));
                        __builder4.AddAttribute(65, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Velranex.Core.Views.Components.User.VelranexUserSelector>(66);
                            __builder5.AddAttribute(67, "Class", "flex-1 d-flex");
                            __builder5.AddAttribute(68, "Placeholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Core.Models.Language.CoreLanguageModel>(x => x.General.PleaseSelect)));
                            __builder5.AddAttribute(69, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Instance.List.Subject)));
                            __builder5.AddAttribute(70, "UserSearchDisplayProperties", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Velranex.Core.Shared.User.UserDisplayProperty>>(subjectUserSearchProperties));
                            __builder5.AddAttribute(71, "SelectedUser", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Core.Models.User.UserBaseData>(SelectedSubjectUser));
                            // Two-way binding: the selector's change callback assigns straight
                            // into SelectedSubjectUser, and the next render passes it back as
                            // SelectedUser.
                            __builder5.AddAttribute(72, "SelectedUserChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Velranex.Core.Models.User.UserBaseData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Velranex.Core.Models.User.UserBaseData>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (Velranex.Core.Models.User.UserBaseData __value) => SelectedSubjectUser = __value, SelectedSubjectUser))));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(73, "\r\n                    ");
                        __builder4.OpenComponent<MudBlazor.MudItem>(74);
                        __builder4.AddAttribute(75, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(12));
                        __builder4.AddAttribute(76, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(6));
                        __builder4.AddAttribute(77, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(4));
                        __builder4.AddAttribute(78, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<Velranex.Core.Views.Components.User.VelranexUserSelector>(79);
                            __builder5.AddAttribute(80, "Class", "flex-1 d-flex");
                            __builder5.AddAttribute(81, "Placeholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Core.Models.Language.CoreLanguageModel>(x => x.General.PleaseSelect)));
                            __builder5.AddAttribute(82, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(localization.GetString<Velranex.Form.Models.Language.FormLanguageModel>(x => x.Instance.List.Approver)));
                            __builder5.AddAttribute(83, "UserSearchDisplayProperties", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Velranex.Core.Shared.User.UserDisplayProperty>>(approverUserSearchProperties));
                            __builder5.AddAttribute(84, "SelectedUser", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Core.Models.User.UserBaseData>(SelectedApproverUser));
                            // Same two-way binding as the subject selector, for the approver
                            // field.
                            __builder5.AddAttribute(85, "SelectedUserChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Velranex.Core.Models.User.UserBaseData>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Velranex.Core.Models.User.UserBaseData>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, (Velranex.Core.Models.User.UserBaseData __value) => SelectedApproverUser = __value, SelectedApproverUser))));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    // SummaryStep reads selectedSchema.EntryId and Type with no null check, so it
                    // is rendered only while a schema is chosen.
                    if (selectedSchema != null)
                    {
                        __builder3.OpenComponent<Velranex.Form.Views.Components.Schema.CreateInstanceSteps.SummaryStep>(86);
                        // Single-instance mode; the subject and approver ids below are nullable
                        // and arrive as null when no user was picked.
                        __builder3.AddAttribute(87, "Bulk", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                        __builder3.AddAttribute(88, "SubjectId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(SelectedSubjectUser?.EntryId));
                        __builder3.AddAttribute(89, "ApproverId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(SelectedApproverUser?.EntryId));
                        __builder3.AddAttribute(90, "SchemaId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(selectedSchema.EntryId));
                        __builder3.AddAttribute(91, "SchemaType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Velranex.Form.Shared.FormType>(selectedSchema.Type));
                        // After a successful send, Reset clears the selections so the wizard can
                        // begin a new instance.
                        __builder3.AddAttribute(92, "OnSuccessSend", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(Reset))));
                        __builder3.AddAttribute(93, "Users", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<Velranex.Core.Models.User.UserBaseData>>(selectedUsers));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Stores the rendered Wizard so code outside the markup can call it, as
            // SelectedFormSchemaChanged does with Reset.
            __builder.AddComponentReferenceCapture(94, (__value) => {
                wizard = (Velranex.Core.Views.Components.Wizard.Wizard)__value;
            }
            );
            __builder.CloseComponent();
        }
        else
        {
            // When the page must not render in the current scope, it navigates to the index page
            // instead. forceLoad false keeps this client-side navigation, and replace false adds a
            // history entry.
            navigationManager.NavigateTo("./index", forceLoad: false, replace: false);
        }
    }

    /// <summary>
    /// Points the base class at the CreateFormInstance section of the form UI settings; the ?.
    /// yields null instead of throwing when no settings model is present.
    /// </summary>
    public override Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector => CreateUiSettingsSelector<FormUiSettingsModel>(x => x?.CreateFormInstance);

    /// <summary>
    /// Reads the three search-property lists once, after the base initialization has run, so later
    /// renders pass them to the user pickers unchanged.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The ?. makes each selector yield null rather than throw when the settings model has no
        // CreateFormInstance section.
        subjectUserSearchProperties = GetUiParameter<FormUiSettingsModel, List<UserDisplayProperty>>(x => x.CreateFormInstance?.SubjectUserSearchProperties);
        approverUserSearchProperties = GetUiParameter<FormUiSettingsModel, List<UserDisplayProperty>>(x => x.CreateFormInstance?.ApproverSearchProperties);
        userSearchProperties = GetUiParameter<FormUiSettingsModel, List<UserDisplayProperty>>(x => x.CreateFormInstance?.UserSearchProperties);
    }

    /// <summary>
    /// Single entry point for schema changes, from the autocomplete and from Reset. It stores the
    /// schema, tears down later state on a clear, and marks the active step.
    /// </summary>
    private void SelectedFormSchemaChanged(FormSchemaHeader schema)
    {
        selectedSchema = schema;

        // Clearing is handled only once the wizard reference has been captured; before that, only
        // the schema field and the step severity change.
        if (selectedSchema == null && wizard != null)
        {
            // Users picked for the old schema are dropped, so step two cannot advance until users
            // are chosen again.
            selectedUsers = null;
            wizard.Reset();
        }

        if (selectedSchema != null)
        {
            // A chosen schema marks the current step as Success and a cleared one sets it back to
            // Normal; both paths then refresh the step.
            activestep?.SetSeverity(Severity.Success);
        }
        else
        {
            activestep?.SetSeverity(Severity.Normal);
        }

        activestep?.Refresh();
    }

    /// <summary>
    /// Builds a query capped at ten results and adds a Name contains filter only for non-empty
    /// input. A null or empty search string therefore returns the first ten headers unfiltered,
    /// while "tax" returns up to ten whose Name contains "tax".
    /// </summary>
    private async Task<IEnumerable<FormSchemaHeader>> SearchSchemaHeader(string value)
    {
        QueryObject query = new QueryObject().AddLimit(10);
        if (!string.IsNullOrEmpty(value))
        {
            query = query.AddFilter("Name", value, FilterType.Contains);
        }

        return await formSchemaService.GetSchemaHeader(query);
    }

    /// <summary>
    /// Called from SummaryStep after a successful send. It clears the subject and approver and
    /// reuses the clear path of SelectedFormSchemaChanged instead of duplicating it.
    /// </summary>
    private void Reset()
    {
        // Subject and approver are cleared here because SelectedFormSchemaChanged does not touch
        // them.
        SelectedSubjectUser = null;
        SelectedApproverUser = null;
        SelectedFormSchemaChanged(null);
    }

    /// <summary>
    /// Stores whatever list CustomUserList reports and marks the current step Success when it holds
    /// at least one user. Null and empty lists both give Normal; for example, three users give
    /// Success and an emptied list gives Normal.
    /// </summary>
    private void OnSelectedUsersChanged(List<UserBaseData> users)
    {
        selectedUsers = users;
        if (selectedUsers != null && selectedUsers.Any())
        {
            activestep?.SetSeverity(Severity.Success);
        }
        else
        {
            activestep?.SetSeverity(Severity.Normal);
        }
    }
}
