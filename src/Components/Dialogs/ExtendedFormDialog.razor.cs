using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.InformationalComponents;
using static Velranex.RecursiveInput.Models.InputComponents.ButtonInputComponent;
using static Velranex.RecursiveInput.Views.Controls.SchemaDialog;
using Velranex.Core.Shared.User;
using Velranex.Form.Models.Instance;
using Velranex.Form.Shared;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.User;
using Velranex.Form.Models.Language;
using Velranex.Core.Models.Language;

namespace Velranex.Form.Views.Components.Dialogs;

public partial class ExtendedFormDialog
{
    private bool approved;
    private bool rejection;
    private UserBaseData SubjectPerson;
    private string approversNotes;
    private SchemaComponentBase defaultSchema;
    [Inject] private IUserService userService { get; set;}
    [Inject] private ILocalizationService localization { get; set; }

    [CascadingParameter] 
    private MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Provide handling of the onclick event.
    /// Body if MudDialog control, the SchemaComponent and
    /// clicked function are provided as deleagtes method parameters.
    /// </summary>
    [Parameter]
    public Action<MudDialogInstance, SchemaComponentBase, ButtonFunction> ClickDelegate { get; set; }
    
    /// <summary>
    /// Delegate for alerting the parent about the approval/rejection switch settings.
    /// </summary>
    [Parameter] 
    public Func<bool, string, Task<bool>>? ApprovalSend { get; set; }
    
    /// <summary>
    /// Provides evaluation and schema data for displaying approval and rejection controls.
    /// </summary>
    [Parameter, EditorRequired] 
    public FormInstanceHeader? FormInstanceHeader { get; set; }

    /// <summary>
    /// Schema service model for dialog visual
    /// </summary>
    [Parameter]
    public SchemaComponentBase Value { get; set; }
    
    [Parameter] public List<UserDisplayProperty> UserDisplayProperties { get; set; }

    protected override void OnInitialized()
    {
        defaultSchema = new LabelComponent
        {
            Title = localization.GetString<CoreLanguageModel>(x => x.General.LoadPleaseWait)
        };

        // Modal dialog does not disappear by exiting the backdrop.
        if(MudDialog != null)
        {
            // Clicking the backdrop does not close the dialog; it closes only through Cancel or an
            // accepted decision, so an unsent approval is not lost by a stray click.
            MudDialog.Options.BackdropClick = false;
            MudDialog.Options.Position = DialogPosition.TopCenter;
            MudDialog.SetOptions(MudDialog.Options);
        }

        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter change, so the subject lookup repeats whenever the parent passes
        // a header again.
        if (FormInstanceHeader != null)
        {
            await GetSubjectPersonName(FormInstanceHeader.SubjectId);
        }
    }

    private async Task GetSubjectPersonName(int? entryId)
    {
        // A form without a subject keeps SubjectPerson null, which hides the subject card.
        if (!entryId.HasValue) return;

        var options = new QueryObject();
        options.AddFilter("EntryId", entryId);

        // Looks the user up by entry id; when nothing matches, FirstOrDefault leaves SubjectPerson
        // null and the card stays hidden.
        var result = await userService.GetUserBaseData(options);
        SubjectPerson = result.FirstOrDefault();
    }

    /// <summary>
    /// Callback event method on register's Approval Send button and 
    /// also closes the dialog when the parent accepts the decision.
    /// </summary>
    private async Task OnApprovalSend()
    {
        // The parent's delegate decides whether the decision was accepted; the dialog closes only
        // when it returns true, so a false result or a missing delegate keeps the dialog open for
        // another try.
        if(FormInstanceHeader?.Schema?.Evaluation?.EvaluationMethod == EvaluationMethod.AllCase && 
           ApprovalSend != null &&
           await ApprovalSend(approved, approversNotes))
        {
            Cancel();
        }
    }
    
    /// <summary>
    /// Callback event method on dialog SchemaButtonControl onclick
    /// for delegate method MudDialog, Value and ClickDelegate call.
    /// Parameterization by c# initialization list is mandatory!
    /// </summary>
    /// <exception cref="NullReferenceException">If MudDialog is null</exception>
    private void OnClickActionButton(ButtonFunction buttonFunction)
    {
        // Schema buttons need the dialog instance to act on, so clicking one outside a MudDialog
        // fails here.
        if (MudDialog == null)
        {
            throw new NullReferenceException("Register schema MudDialog is null!");
        }

        ClickDelegate(MudDialog, Value, buttonFunction);
    }

    private void ApprovedCheckedChanged(bool value)
    {
        approved = value;

        // Approve and reject act as one choice: checking one clears the other, so at most one is
        // ever set and the Send button needs exactly one of them.
        if (approved && rejection)
        {
            rejection = false;
        }
    }

    /// <summary>
    /// Mirror of ApprovedCheckedChanged; unchecking rejection leaves approval as it is.
    /// </summary>
    private void RejectionCheckedChanged(bool value)
    {
        rejection = value;

        if (rejection && approved)
        {
            approved = false;
        }
    }

    private void Cancel()
    {
        MudDialog?.Cancel();
    }
}
