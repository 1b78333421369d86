/*
 * Tests for the form instances list against six seeded instances shown newest first. They cover
 * column contents and combined filters, the own list opening its newest form, and approving a form
 * that awaits a decision. They also cover validation on fill, then save and finalize, and deletion
 * after confirmation. Each test reads the rows by position, so the seeded order matters.
 */
using Bunit;
using MudBlazor;
using Velranex.Core.Models.User;
using Velranex.Form.Models.Schema;
using Velranex.Form.Shared;
using Velranex.Form.Views.Components.Instance;
using Velranex.Form.Views.Pages;

namespace Velranex.Form.Views.Tests;

public class FormInstancesPageTests : FormHostTest
{
    [Fact]
    public void ListsFormsWithTheirDataAndFiltersThem()
    {
        // The list still shows all six instances after schema 3 is removed from the store.
        Store.Schemas.RemoveAll(x => x.EntryId == 3);
        var cut = RenderInLayout<FormInstances>();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "6", "5", "4", "3", "2", "1" }, Column(cut, 0)));

        // Row index 2 is instance 4, since rows run newest first.
        var row4 = cut.FindAll("tbody tr")[2].Children.Select(x => x.TextContent.Trim()).ToArray();
        Assert.StartsWith("Employee satisfaction survey", row4[1]);
        Assert.Equal("Eva Lind", row4[2]);
        Assert.Equal("", row4[3]);
        Assert.Equal("Anna Berg, anna.berg@example.org", row4[4]);
        Assert.Contains("Status: Open", row4[6]);
        Assert.Contains("Filled: 50%", row4[6]);
        // Instance 3's second cell holds only "3", while instance 4's starts with the template
        // name.
        Assert.Equal("3", Column(cut, 1)[3]);
        Assert.Equal("Frank Moser, IT", Column(cut, 3)[1]);

        cut.InvokeAsync(() => cut.FindComponent<MudSelect<string>>().Instance.ValueChanged.InvokeAsync("Closed")).Wait();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "3" }, Column(cut, 0)));
        // Setting the status back to null clears that filter before the next one is tried.
        cut.InvokeAsync(() => cut.FindComponent<MudSelect<string>>().Instance.ValueChanged.InvokeAsync(null)).Wait();

        // Upper-case search still finds the survey template, so the search ignores case.
        Pick<FormSchemaHeader>(cut, 0, "SURVEY");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "6", "4", "1" }, Column(cut, 0)));

        Pick<UserBaseData>(cut, 2, "lind");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "4" }, Column(cut, 0)));
        Assert.Contains("1-1 of 1", cut.Markup);

        // Filters combine: only instance 4 is left, and typing 6 into the first filter field
        // removes it.
        cut.FindAll(".mud-expand-panel input")[0].Input("6");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("tbody tr")));
    }

    [Fact]
    public void OwnListShowsTheSignedInUsersFormsAndOpensTheNewest()
    {
        var cut = RenderInLayout<FormInstanceList>(("IsOwn", true), ("OpenLatest", true));

        cut.WaitForAssertion(() => Assert.Contains("A second monitor", cut.Find(".mud-dialog").InnerHtml));
        cut.Find(".mud-dialog-actions button").Click();
        // The own list leaves out instances 3 and 1, and closing the dialog leaves none open.
        cut.WaitForAssertion(() => Assert.Equal(new[] { "6", "5", "4", "2" }, Column(cut, 0)));
        Assert.Empty(cut.FindAll(".mud-dialog"));
    }

    [Fact]
    public void ViewOfAFormAwaitingADecisionApprovesIt()
    {
        var cut = RenderInLayout<FormInstances>();
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll("tbody tr").Count));

        // Row index 1 is instance 5, and its first button opens the read-only view.
        cut.FindAll("tbody tr")[1].QuerySelectorAll("button")[0].Click();
        cut.WaitForAssertion(() => Assert.Contains("Frank Moser, frank.moser@example.org, IT, Administrator", cut.Find(".mud-dialog").TextContent));
        Assert.All(cut.FindAll(".mud-dialog input:not([type=checkbox])"), x => Assert.True(x.HasAttribute("disabled")));
        // Send stays disabled until a decision is ticked.
        Assert.True(Button(cut, "Send").HasAttribute("disabled"));

        var boxes = cut.FindAll(".mud-dialog input[type=checkbox]");
        boxes[1].Change(true);
        // The boxes are looked up again after each change because the dialog rerenders. Ticking
        // the first box clears the second, so the two exclude each other.
        cut.FindAll(".mud-dialog input[type=checkbox]")[0].Change(true);
        Assert.False(cut.FindAll(".mud-dialog input[type=checkbox]")[1].HasAttribute("checked"));
        cut.Find(".mud-dialog textarea").Change("Well done");
        Button(cut, "Send").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-dialog")));
        cut.WaitForAssertion(() => Assert.Contains("Status: Completed", Column(cut, 6)[1]));
        cut.FindAll("tbody tr")[1].QuerySelectorAll("button")[0].Click();
        cut.WaitForAssertion(() => Assert.Contains("Approved", cut.Find(".mud-dialog h5").TextContent));
        Assert.Contains("Well done", cut.Find(".mud-dialog").InnerHtml);
    }

    [Fact]
    public void FillShowsValidationThenSavesAndFinalizes()
    {
        var cut = RenderInLayout<FormInstances>();
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll("tbody tr").Count));
        // Row index 2 offers three buttons and row index 3 only two; the middle one of row 2 opens
        // the fill dialog.
        Assert.Equal(3, cut.FindAll("tbody tr")[2].QuerySelectorAll("button").Length);
        Assert.Equal(2, cut.FindAll("tbody tr")[3].QuerySelectorAll("button").Length);

        cut.FindAll("tbody tr")[2].QuerySelectorAll("button")[1].Click();
        cut.WaitForAssertion(() => Button(cut, "Save and finalize").Click());

        // The missing required answer is listed, and the dialog stays open.
        cut.WaitForAssertion(() => Assert.Contains("<li>\"How satisfied are you?\" must be filled.</li>", cut.Markup));
        Assert.Single(cut.FindAll(".mud-dialog"));

        cut.FindAll(".mud-dialog input")[0].Change("Quite happy");
        Button(cut, "Save and finalize").Click();

        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".mud-dialog")));
        Assert.Contains("Saved successfully.", cut.Markup);
        // Finalizing moves instance 4 from Open at 50% to Awaiting approval at 100%.
        cut.WaitForAssertion(() => Assert.Contains("Status: Awaiting approval", Column(cut, 6)[2]));
        Assert.Contains("Filled: 100%", Column(cut, 6)[2]);
    }

    [Fact]
    public void DeleteAsksAndDeletesOnYes()
    {
        var cut = RenderInLayout<FormInstances>();
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll("tbody tr").Count));

        // The last button in the last row, instance 1, is delete.
        cut.FindAll("tbody tr")[5].QuerySelectorAll("button").Last().Click();
        cut.WaitForAssertion(() => Button(cut, "Yes").Click());

        cut.WaitForAssertion(() => Assert.Equal(new[] { "6", "5", "4", "3", "2" }, Column(cut, 0)));
        Assert.Contains("Saved successfully.", cut.Markup);
        Assert.DoesNotContain(Store.Instances, x => x.EntryId == 1);
    }
}
