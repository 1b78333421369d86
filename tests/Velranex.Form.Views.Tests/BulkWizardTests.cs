/*
 * Drives the bulk creation wizard through its rendered markup and checks when Next is enabled at
 * each stage. The stages are template, query source and columns, a filter condition, picking users
 * from the result, confirming, and sending. The store's new instances and the backend's log line
 * then show what was sent.
 */
using Bunit;
using MudBlazor;
using Velranex.Form.Models.Schema;
using Velranex.Form.Views.Pages;
using Velranex.Reporting.Models.Reporting;

namespace Velranex.Form.Views.Tests;

public class BulkWizardTests : FormHostTest
{
    [Fact]
    public void SendCreatesAFormForEveryUserTheQuerySelects()
    {
        var cut = RenderInLayout<CreateFormInstanceBulk>();
        // Reads the disabled attribute on every call, so it reflects the latest render.
        bool NextEnabled() => !Button(cut, "Next").HasAttribute("disabled");
        // The index is a position among the selects in the current render, so it can point at a
        // different select once the layout changes.
        MudSelect<string> Select(int index) => cut.FindComponents<MudSelect<string>>()[index].Instance;

        Pick<FormSchemaHeader>(cut, 0, "survey");
        cut.InvokeAsync(() => Select(0).ValueChanged.InvokeAsync("FpUser")).Wait();
        cut.WaitForAssertion(() => Assert.False(NextEnabled()));
        // With Department as the only column Next stays disabled; it is enabled only once EntryId
        // is among the chosen columns.
        cut.InvokeAsync(() => Select(1).SelectedValuesChanged.InvokeAsync(new[] { "Department" })).Wait();
        Assert.False(NextEnabled());
        cut.InvokeAsync(() => Select(1).SelectedValuesChanged.InvokeAsync(new[] { "EntryId", "Department" })).Wait();
        cut.WaitForAssertion(() => Assert.True(NextEnabled()));

        // A new, empty condition disables Next until its field, operator and value are all set.
        Button(cut, "Add condition").Click();
        cut.WaitForAssertion(() => Assert.False(NextEnabled()));
        cut.InvokeAsync(() => Select(1).ValueChanged.InvokeAsync("Department")).Wait();
        cut.InvokeAsync(() => cut.FindComponent<MudSelect<SpreadsheetOperator?>>().Instance.ValueChanged.InvokeAsync(SpreadsheetOperator.Equal)).Wait();
        Assert.False(NextEnabled());
        cut.FindComponent<MudTextField<string>>().Find("input").Change("it");
        cut.WaitForAssertion(() => Assert.True(NextEnabled()));
        Button(cut, "Next").Click();

        // The filtered result lists three users, and none of them is picked at first.
        cut.WaitForAssertion(() => Assert.Contains("0 users picked", cut.Markup));
        // The second chip carries no icon until at least one user is picked.
        Assert.Null(cut.FindAll(".mud-chip")[1].QuerySelector("svg"));
        Assert.Equal(new[] { "Béla Kovács", "Clara Diaz", "Frank Moser" }, cut.FindAll(".mud-checkbox").Select(x => x.TextContent.Trim()));
        // The first checkbox belongs to the first listed user, Béla Kovács.
        cut.Find("input[type=checkbox]").Change(true);
        cut.WaitForAssertion(() => Assert.Contains("1 users picked", cut.Markup));
        Assert.NotNull(cut.FindAll(".mud-chip")[1].QuerySelector("svg"));
        Button(cut, "Next").Click();

        cut.WaitForAssertion(() => Assert.Contains("Picked users;", cut.Markup));
        Assert.Contains("Béla Kovács", cut.Markup);
        cut.Find("input[type=checkbox]").Change(true);
        Button(cut, "Send").Click();

        cut.WaitForAssertion(() => Assert.Contains("Saved successfully.", cut.Markup));
        // Only entries above 6 are new. Three forms are expected, for users 2, 3 and 6, each with
        // its owner as subject.
        Assert.Equal(new[] { (2, (int?)2), (3, (int?)3), (6, (int?)6) },
            Store.Instances.Where(x => x.EntryId > 6).Select(x => (x.OwnerId, x.SubjectId)));
        Assert.Contains(Logs, x => x.StartsWith("Create forms in bulk:") && x.Contains("\"assigneeIsSubject\":true"));
        // After sending, the wizard is back in a state where Next is disabled.
        Assert.False(NextEnabled());
    }
}
