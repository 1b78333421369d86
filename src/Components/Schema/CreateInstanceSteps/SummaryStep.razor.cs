/*
 * Renders a summary-and-submit step that lists the chosen users, lets the user attach an optional
 * task with start time, deadline and hard-deadline flag, and sends a form-instance creation
 * request. The render tree is built by hand, and the private fields hold the entered values, which
 * the child controls write back through callbacks. The Bulk parameter picks the submit path: Send
 * builds one entry per user in Users, while SendBulk sends the UserFilter query. Both paths raise
 * isLoading while the service call is awaited and invoke OnSuccessSend only when the service
 * returns a non-null result.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.User;
using Velranex.Core.Views.ViewLogic;
using Velranex.Core.Views.Components.Base;
using Velranex.Form.Models.Instance;
using Velranex.Form.Shared;
using Microsoft.AspNetCore.Components;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.Language;
using Velranex.Core.Models.General;

using Velranex.Core.Models.General.BaseClasses;
using Velranex.Reporting.Interfaces;
using Velranex.Reporting.Models.Bulk;
using Velranex.Reporting.Models.Reporting;
using Velranex.Core.Models.Language;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Components.CommonWizzardStep;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Velranex.Form.Views.Components.Schema.CreateInstanceSteps
{
    /// <summary>
    /// Holds no data of its own beyond the task inputs and loading flag; everything else arrives
    /// through parameters and injected services.
    /// </summary>
    public class SummaryStep : FendaRaComponentBase
    {

        /// <summary>
        /// Shown in the summary list, counted in the non-bulk heading, and turned into one request
        /// entry per user in Send.
        /// </summary>
        [Parameter, EditorRequired]
        public List<UserBaseData> Users { get; set; } = new();

        /// <summary>
        /// Sent only while taskNeeded is true, and likewise for deadline and hardDeadline. Values
        /// entered before the task box is unticked are kept in the fields but sent as null.
        /// </summary>
        private DateTime? startTime;
        private DateTime? deadline = null;
        private bool hardDeadline;
        private bool taskNeeded;
        /// <summary>
        /// Set around each service call and bound to PageLoad, which can also write it back.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// True renders the bulk send button wired to SendBulk and adds summary text to the user
        /// list; false renders the count heading and a button wired to Send.
        /// </summary>
        [Parameter, EditorRequired]
        public bool Bulk { get; set; }

        /// <summary>
        /// Read only by SendBulk, where null is sent as false.
        /// </summary>
        [Parameter]
        public bool? AssigneeIsSubject { get; set; }

        /// <summary>
        /// Required for the bulk path: its Target becomes the assignee query and its Columns the
        /// user id column selector. SendBulk does nothing while it is null.
        /// </summary>
        [Parameter]
        public SpreadsheetQuery? UserFilter { get; set; }

        [Parameter, EditorRequired]
        public int SchemaId { get; set; }

        [Parameter, EditorRequired]
        public FormType SchemaType { get; set; }

        /// <summary>
        /// Copied unchanged into every user entry in Send; SendBulk does not use it. The same holds
        /// for ApproverId.
        /// </summary>
        [Parameter]
        public int? SubjectId { get; set; } = null;

        [Parameter]
        public int? ApproverId { get; set; }

        /// <summary>
        /// Invoked after either send path gets a non-null result from its service.
        /// </summary>
        [Parameter]
        public EventCallback OnSuccessSend { get; set; }

        [Inject] private PopupService popupService { get; set; } = default!;
        [Inject] private IAdvancedQueryService queryService { get; set; } = default!;
        [Inject] private IUserService userService { get; set; } = default!;
        [Inject] private ILocalizationService localization { get; set; } = default!;
        [Inject] private IFormInstanceService instanceService { get; set; } = default!;

        /// <summary>
        /// Sequence numbers are literal constants per call site so Blazor's diff can match frames
        /// between renders. A new element needs its own unused number, and existing numbers should
        /// not be shifted.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLoad>(0);
            builder.AddAttribute(1, "IsLoading", isLoading);
            // Two-way binding: PageLoad can clear or set the loading flag through this callback.
            builder.AddAttribute(2, "IsLoadingChanged", EventCallback.Factory.Create<bool>(this, value => { isLoading = value; }));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(4);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(6);
                grid.AddAttribute(7, "xs", 12);
                grid.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    // With no users the list is left out entirely. In bulk mode it gets the
                    // localized summary text, otherwise null.
                    if (Users.Count > 0)
                    {
                        item.OpenComponent<SummarySelectedUsersList>(9);
                        item.AddAttribute(10, "Users", Users);
                        item.AddAttribute(11, "SummaryText", Bulk
                            ? localization.GetString<FormLanguageModel>(x => x.Instance.InstanceNotSendForUsers)
                            : null);
                        item.CloseComponent();
                    }
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(13);
                grid.AddAttribute(14, "xs", 12);
                grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudCheckBox<bool>>(16);
                    item.AddAttribute(17, "Value", taskNeeded);
                    // Changing the box updates taskNeeded, and the re-render that follows adds or
                    // removes the three task controls below.
                    item.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { taskNeeded = value; }));
                    item.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(20, localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.TaskNeeded));
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();

                // Start time, deadline and hard-deadline controls exist only while a task is
                // requested.
                if (taskNeeded)
                {
                    grid.OpenComponent<MudItem>(21);
                    grid.AddAttribute(22, "xs", 12);
                    grid.AddAttribute(23, "sm", 6);
                    grid.AddAttribute(24, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<VelranexDateTimePicker>(25);
                        item.AddAttribute(26, "ControlType", VelranexDateTimePicker.VelranexDateTimeType.DateTime);
                        item.AddAttribute(27, "LabelText", localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.TaskStartTime));
                        item.AddAttribute(28, "DateValue", startTime);
                        item.AddAttribute(29, "DateValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { startTime = value; }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(31);
                    grid.AddAttribute(32, "xs", 12);
                    grid.AddAttribute(33, "sm", 6);
                    grid.AddAttribute(34, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<VelranexDateTimePicker>(35);
                        item.AddAttribute(36, "ControlType", VelranexDateTimePicker.VelranexDateTimeType.DateTime);
                        item.AddAttribute(37, "LabelText", localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.TaskDeadline));
                        item.AddAttribute(38, "DateValue", deadline);
                        item.AddAttribute(39, "DateValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { deadline = value; }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(41);
                    grid.AddAttribute(42, "xs", 12);
                    grid.AddAttribute(43, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudCheckBox<bool>>(44);
                        item.AddAttribute(45, "Value", hardDeadline);
                        item.AddAttribute(46, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { hardDeadline = value; }));
                        item.AddAttribute(47, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenComponent<MudText>(48);
                            content.AddAttribute(49, "Typo", Typo.body2);
                            content.AddAttribute(50, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(51, localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.HardDeadline));
                            }));
                            content.CloseComponent();
                        }));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }

                grid.OpenComponent<MudItem>(52);
                grid.AddAttribute(53, "xs", 12);
                grid.AddAttribute(54, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(55);
                    item.AddAttribute(56, "AlignItems", AlignItems.Center);
                    item.AddAttribute(57, "ChildContent", (RenderFragment)(stack =>
                    {
                        // Non-bulk shows a heading formatted with the user count (three selected
                        // users give the string with 3) and a button wired to Send. The return
                        // exits this fragment so the bulk button below is not rendered.
                        if (!Bulk)
                        {
                            stack.OpenComponent<MudText>(58);
                            stack.AddAttribute(59, "Typo", Typo.h6);
                            stack.AddAttribute(60, "Align", Align.Center);
                            stack.AddAttribute(61, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(62, localization.GetString<FormLanguageModel>(x => x.Schema.CreateInstanceDialog.SummaryStep.SumAssigneeForm, Users.Count));
                            }));
                            stack.CloseComponent();

                            stack.OpenComponent<MudButton>(63);
                            stack.AddAttribute(64, "Variant", Variant.Filled);
                            stack.AddAttribute(65, "Color", Color.Primary);
                            stack.AddAttribute(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Send));
                            stack.AddAttribute(67, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddContent(68, localization.GetString<CoreLanguageModel>(x => x.General.Send));
                            }));
                            stack.CloseComponent();
                            return;
                        }

                        // Reached only in bulk mode; the same label, but the button is wired to
                        // SendBulk.
                        stack.OpenComponent<MudButton>(69);
                        stack.AddAttribute(70, "Variant", Variant.Filled);
                        stack.AddAttribute(71, "Color", Color.Primary);
                        stack.AddAttribute(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendBulk));
                        stack.AddAttribute(73, "ChildContent", (RenderFragment)(text =>
                        {
                            text.AddContent(74, localization.GetString<CoreLanguageModel>(x => x.General.Send));
                        }));
                        stack.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Without a filter there is no query to send, so it returns before touching the loading
        /// flag.
        /// </summary>
        private async Task SendBulk()
        {
            if (UserFilter is null)
            {
                return;
            }

            // Raised before the await so the loading state is in place while the request runs.
            isLoading = true;

            var create = new CreateFormInstanceBulk
            {
                AssigneeQuery = UserFilter.Target,
                UserIdColumnSelector = UserFilter.Columns,
                SchemaId = SchemaId
            };

            // Task fields are forced to null when no task is wanted. For example, with taskNeeded
            // false and a deadline picked earlier, Deadline is still sent as null.
            create.Deadline = taskNeeded ? deadline : null;
            create.HardDeadline = taskNeeded ? hardDeadline : null;
            create.StartTime = taskNeeded ? startTime : null;

            create.TaskNeeded = taskNeeded;
            create.AssigneeIsSubject = AssigneeIsSubject ?? false;

            // The second argument hands the result to DefaultErrorProvider together with
            // popupService for the success message.
            var result = await queryService.CreateFormInstanceBulk(create, 
                result => DefaultErrorProvider.ShowDefaultSuccessMessage(result, popupService));

            // Cleared whatever the result was, once the call has completed.
            isLoading = false;

            // A null result counts as failure, so the parent is not notified and the step stays
            // open.
            if (result != null)
            {
                await OnSuccessSend.InvokeAsync();
            }
        }

        /// <summary>
        /// Proceeds only if the current user can be fetched; the fetched user itself is not put
        /// into the request.
        /// </summary>
        private async Task Send()
        {
            isLoading = true;

            var user = await userService.GetOwnUser();

            if (user is null)
            {
                // Must be reset here because the early return skips the reset further down.
                isLoading = false;
                return;
            }

            // Each user becomes one entry whose AssigneeId is its EntryId, with the same
            // ApproverId and SubjectId for all. For example, EntryIds 4 and 9 with ApproverId 2
            // give two entries: (4, 2, SubjectId) and (9, 2, SubjectId).
            CreateFormInstance create = new()
            {
                UserData = Users.Select(x => new CreateInstanceUserData()
                {
                    AssigneeId = x.EntryId,
                    EvaluatorId = ApproverId,
                    SubjectId = SubjectId
                }).ToList(),
                SchemaId = SchemaId
            };

            // Task fields use the same gating as the bulk path. There is no assignee-is-subject
            // flag here; SubjectId travels per entry instead.
            create.Deadline = taskNeeded ? deadline : null;
            create.HardDeadline = taskNeeded ? hardDeadline : null;
            create.StartTime = taskNeeded ? startTime : null;
            create.TaskNeeded = taskNeeded;

            // Uses the instance service rather than the query service, with the same
            // success-message callback as SendBulk.
            var result = await instanceService.Create(create, result => DefaultErrorProvider.ShowDefaultSuccessMessage(result, popupService));

            // Cleared once the call has completed, before the result is checked.
            isLoading = false;

            // As in SendBulk, only a non-null result notifies the parent.
            if (result != null)
            {
                await OnSuccessSend.InvokeAsync();
            }
        }
    }
}
