/*
 * Tests for the templates list against three seeded templates. They cover sorting, reloading,
 * filters, the read-only view, deletion only after Yes, and the redirect to /index when the Form
 * UI settings leave this page out.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Velranex.Core.Models.UI;
using Velranex.Form.Models.Schema;
using Velranex.Form.Models.UI;
using Velranex.Form.Shared;
using Velranex.Form.Views.Pages;

namespace Velranex.Form.Views.Tests;

public class FormSchemasPageTests : FormHostTest
{
    [Fact]
    public void ListsTemplatesNewestFirstAndFiltersThem()
    {
        var cut = RenderInLayout<FormSchemas>();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "3", "2", "1" }, Column(cut, 0)));
        Assert.Equal(new[] { "Registration", "Evaluation", "Survey" }, Column(cut, 4));
        cut.Find("th .mud-table-sort-label").Click();
        // Two clicks on the first sortable header give ascending ids.
        cut.Find("th .mud-table-sort-label").Click();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "1", "2", "3" }, Column(cut, 0)));
        // A template added to the store appears only after the icon button reloads, and the
        // ascending order is kept. It is removed again so later steps see three templates.
        Store.Schemas.Add(new FormSchema { EntryId = 4, Name = "Exit interview" });
        cut.Find(".mud-icon-button").Click();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "1", "2", "3", "4" }, Column(cut, 0)));
        Store.Schemas.RemoveAll(x => x.EntryId == 4);

        // The second filter field matches names ignoring case.
        cut.FindAll(".mud-expand-panel input")[1].Input("REVIEW");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "2" }, Column(cut, 0)));
        Assert.Contains("1-1 of 1", cut.Markup);

        // Clearing a field restores the full list before the next filter is tried.
        cut.FindAll(".mud-expand-panel input")[1].Input("");
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));
        cut.FindAll(".mud-expand-panel input")[0].Input("1");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "1" }, Column(cut, 0)));

        cut.FindAll(".mud-expand-panel input")[0].Input("");
        cut.WaitForAssertion(() => Assert.Equal(new[] { "1", "2", "3" }, Column(cut, 0)));
        var typeSelect = cut.FindComponent<MudSelect<FormType?>>();
        cut.InvokeAsync(() => typeSelect.Instance.ValueChanged.InvokeAsync(FormType.Evaluation)).Wait();
        cut.WaitForAssertion(() => Assert.Equal(new[] { "2" }, Column(cut, 0)));
    }

    [Fact]
    public void ViewShowsTheTemplateReadOnly()
    {
        var cut = RenderInLayout<FormSchemas>();
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

        // Row index 2 is template 1. The view keeps every input disabled but still shows the Save
        // draft text.
        cut.FindAll("tbody tr")[2].QuerySelectorAll("button")[0].Click();

        cut.WaitForAssertion(() => Assert.Contains("Tell us how you feel about your work.", cut.Find(".mud-dialog").TextContent));
        var dialog = cut.Find(".mud-dialog");
        Assert.All(dialog.QuerySelectorAll("input"), input => Assert.True(input.HasAttribute("disabled")));
        Assert.Contains("Save draft", dialog.TextContent);
    }

    [Fact]
    public void DeleteAsksAndDeletesOnlyOnYes()
    {
        var cut = RenderInLayout<FormSchemas>();
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tbody tr").Count));

        // The second button in a row is delete; answering No keeps all three templates.
        cut.FindAll("tbody tr")[0].QuerySelectorAll("button")[1].Click();
        cut.WaitForAssertion(() => Button(cut, "No").Click());
        cut.WaitForAssertion(() => Assert.Equal(new[] { "3", "2", "1" }, Column(cut, 0)));

        cut.FindAll("tbody tr")[0].QuerySelectorAll("button")[1].Click();
        cut.WaitForAssertion(() => Button(cut, "Yes").Click());

        cut.WaitForAssertion(() => Assert.Equal(new[] { "2", "1" }, Column(cut, 0)));
        Assert.Contains("Deleted successfully.", cut.Markup);
        Assert.DoesNotContain(Store.Schemas, x => x.EntryId == 3);
    }

    [Fact]
    public void PageOutOfScopeSendsTheUserToIndex()
    {
        // Registered before NavigationManager is resolved below, since the service collection
        // can't change once the provider is built. A default FormUiSettingsModel under "Form"
        // leaves this page out of scope.
        Services.AddSingleton<IReadOnlyDictionary<string, UiSettingsModel>>(
            new Dictionary<string, UiSettingsModel> { ["Form"] = new FormUiSettingsModel() });
        var navigation = Services.GetRequiredService<NavigationManager>();

        var cut = RenderInLayout<FormSchemas>();

        Assert.EndsWith("/index", navigation.Uri);
        Assert.Empty(cut.FindAll("table"));
    }
}
