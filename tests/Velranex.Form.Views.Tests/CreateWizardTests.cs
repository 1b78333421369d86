/*
 * Tests the single-form create wizard through its markup, the store's instances and the JSON the
 * backend logs. The first test runs template, owners, subject and evaluator, then task and
 * deadline settings. It then runs the same rendered wizard again with the task switched off. The
 * second test checks that clearing the template resets the steps and drops the users already
 * chosen.
 */
using Bunit;
using MudBlazor;
using Velranex.Core.Models.User;
using Velranex.Form.Models.Schema;
using Velranex.Form.Shared;
using Velranex.Form.Views.Pages;

namespace Velranex.Form.Views.Tests;

public class CreateWizardTests : FormHostTest
{
    private static bool NextEnabled(IRenderedComponent<Core.Views.Layouts.AuthorizedLayout> cut) => !Button(cut, "Next").HasAttribute("disabled");

    [Fact]
    public void SendCreatesAFormForEachUserWithTheTaskOnlyWhenChecked()
    {
        var cut = RenderInLayout<CreateFormInstance>();
        // Next stays disabled until a template is picked.
        Assert.False(NextEnabled(cut));
        Pick<FormSchemaHeader>(cut, 0, "review");
        // The click is retried until it succeeds, since the button becomes usable only after the
        // pick has rerendered.
        cut.WaitForAssertion(() => Button(cut, "Next").Click());

        cut.WaitForAssertion(() => Assert.Contains("Review of the year's work", cut.Markup));
        Assert.False(NextEnabled(cut));
        Pick<UserBaseData>(cut, 0, "kov");
        Pick<UserBaseData>(cut, 0, "clara");
        // Only chips showing an email address count, which singles out the two chosen users.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".mud-chip").Count(x => x.TextContent.Contains("@example.org"))));
        Button(cut, "Next").Click();

        // The first autocomplete on this step supplies the subject and the second the evaluator;
        // the store below shows subject 6 and evaluator 5.
        Pick<UserBaseData>(cut, 0, "frank");
        Pick<UserBaseData>(cut, 1, "eva");
        cut.WaitForAssertion(() => Assert.Contains("The form is sent to 2 users", cut.Markup));
        cut.Find("input[type=checkbox]").Change(true);
        // Picker index 1 feeds the deadline, so the log shows startTime as null and deadline as
        // 2027-01-15T16:30:00.
        cut.InvokeAsync(() => cut.FindComponents<MudDatePicker>()[1].Instance.DateChanged.InvokeAsync(new DateTime(2027, 1, 15))).Wait();
        cut.InvokeAsync(() => cut.FindComponents<MudTimePicker>()[1].Instance.TimeChanged.InvokeAsync(new TimeSpan(16, 30, 0))).Wait();
        // The second checkbox is the one the log records as hardDeadline true.
        cut.FindAll("input[type=checkbox]")[1].Change(true);
        Button(cut, "Send").Click();

        cut.WaitForAssertion(() => Assert.Contains("Saved successfully.", cut.Markup));
        Assert.False(NextEnabled(cut));
        // Entries up to 6 are the seeded ones, so anything above was created by this test.
        var created = Store.Instances.Where(x => x.EntryId > 6).ToList();
        Assert.Equal(new[] { 2, 3 }, created.Select(x => x.OwnerId));
        // AssignerId 1 matches FormHostTest's default current user id.
        Assert.All(created, x => Assert.Equal((2, FormInstanceStatus.Open, 1, (int?)5, (int?)6), (x.SchemaId, x.Status, x.AssignerId, x.EvaluatorId, x.SubjectId)));
        Assert.Contains(Logs, x => x.Contains("\"taskNeeded\":true,\"startTime\":null,\"deadline\":\"2027-01-15T16:30:00\",\"hardDeadline\":true"));

        // The second run reuses the same rendered wizard, which returned to its first step after
        // Send.
        Pick<FormSchemaHeader>(cut, 0, "training");
        cut.WaitForAssertion(() => Button(cut, "Next").Click());
        Pick<UserBaseData>(cut, 0, "david");
        cut.WaitForAssertion(() => Button(cut, "Next").Click());
        cut.Find("input[type=checkbox]").Change(true);
        cut.InvokeAsync(() => cut.FindComponents<MudDatePicker>()[0].Instance.DateChanged.InvokeAsync(new DateTime(2027, 1, 4))).Wait();
        // Unchecking the task removes the date pickers, and the log below shows that the date
        // entered before is dropped.
        cut.Find("input[type=checkbox]").Change(false);
        Assert.Empty(cut.FindComponents<MudDatePicker>());
        Button(cut, "Send").Click();

        cut.WaitForAssertion(() => Assert.Contains(Logs, x => x.Contains("\"assigneeId\":4,\"evaluatorId\":null,\"subjectId\":null}],\"taskNeeded\":false,\"startTime\":null,\"deadline\":null,\"hardDeadline\":null")));
        // The second run's form gets EntryId 9, after 7 and 8 from the first run.
        Assert.Equal(3, Store.Instances.Single(x => x.EntryId == 9).SchemaId);
    }

    [Fact]
    public void ClearingTheTemplateResetsTheWizardAndDropsTheUsers()
    {
        var cut = RenderInLayout<CreateFormInstance>();
        Pick<FormSchemaHeader>(cut, 0, "survey");
        cut.WaitForAssertion(() => Button(cut, "Next").Click());
        Pick<UserBaseData>(cut, 0, "anna");
        cut.WaitForAssertion(() => Assert.True(NextEnabled(cut)));
        Button(cut, "Back").Click();

        // Setting the template to null is what clears the wizard.
        cut.InvokeAsync(() => cut.FindComponent<MudAutocomplete<FormSchemaHeader>>().Instance.ValueChanged.InvokeAsync(null)).Wait();
        cut.WaitForAssertion(() => Assert.False(NextEnabled(cut)));
        Pick<FormSchemaHeader>(cut, 0, "survey");
        cut.WaitForAssertion(() => Button(cut, "Next").Click());

        cut.WaitForAssertion(() => Assert.Contains("Yearly survey of the workplace", cut.Markup));
        // The user chosen before the template was cleared no longer appears.
        Assert.DoesNotContain("anna.berg@example.org", cut.Markup);
        Assert.False(NextEnabled(cut));
    }
}
