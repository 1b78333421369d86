/*
 * Tests the in-memory form backend's rules on a store that each test loads from a JSON seed file
 * in the output folder. Instances builds a service that acts for one signed-in user id over that
 * same store, so services made for different users in one test see each other's writes. StatusOf
 * reads a form's status straight from the store, and Fill builds a fill request from key/value
 * pairs.
 */
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Form.Models.Instance;
using Velranex.Form.Shared;
using Velranex.Host.Backend;
using Velranex.Reporting.Models.Bulk;
using Velranex.Reporting.Models.Reporting;

namespace Velranex.Form.Views.Tests;

public class BackendRuleTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test loads its own store and no
    /// test sees another test's writes.
    /// </summary>
    private readonly FormStore store = FormStore.Load(Path.Combine(AppContext.BaseDirectory, "Backend", "SeedData.json"));

    private InMemoryFormInstanceService Instances(int userId)
        => new(store, new SignedInUser(userId), NullLogger<InMemoryFormInstanceService>.Instance);

    /// <summary>
    /// Single throws when the id is missing or appears twice, so a wrong id fails the test instead
    /// of yielding a default status.
    /// </summary>
    private FormInstanceStatus StatusOf(int id) => store.Instances.Single(x => x.EntryId == id).Status;

    /// <summary>
    /// Each pair becomes a JSON string under its key, so ("mood", "ok") gives {"mood":"ok"}, and no
    /// pairs gives an empty object.
    /// </summary>
    private static CreateFillFormInstance Fill(int id, bool finalize, params (string Key, string Value)[] values) => new()
    {
        InstanceId = id,
        Finalize = finalize,
        Data = new JsonObject(values.Select(x => KeyValuePair.Create(x.Key, (JsonNode)x.Value)))
    };

    [Fact]
    public async Task FinalizeMovesTheStatusByTemplateAndApprover()
    {
        // Saving without finalizing leaves form 1 Open. Finalizing then moves forms 1, 4, 2 and 6
        // to four different statuses, which depend on each form's template and approver.
        Assert.NotNull(await Instances(2).FillInstance(Fill(1, false, ("wish", "x")), null, null));
        Assert.Equal(FormInstanceStatus.Open, StatusOf(1));

        Assert.NotNull(await Instances(2).FillInstance(Fill(1, true, ("mood", "ok")), null, null));
        Assert.Equal(FormInstanceStatus.Closed, StatusOf(1));
        Assert.NotNull(await Instances(1).FillInstance(Fill(4, true, ("mood", "ok")), null, null));
        Assert.Equal(FormInstanceStatus.AwaitingApproval, StatusOf(4));
        Assert.NotNull(await Instances(3).FillInstance(Fill(2, true, ("goals", "all")), null, null));
        Assert.Equal(FormInstanceStatus.AddingApprovals, StatusOf(2));
        Assert.NotNull(await Instances(1).FillInstance(Fill(6, true, ("mood", "ok")), null, null));
        Assert.Equal(FormInstanceStatus.Approved, StatusOf(6));

        // After the two fills, the header of form 1 is expected to count one filled field out of
        // two.
        var header = (await Instances(1).GetInstanceHeader(false, false, new QueryObject().AddFilter("EntryId", 1))).Single();
        Assert.Equal((1, 2), (header.FilledFieldCount, header.TotalFieldCount));
    }

    [Fact]
    public async Task FillIsRefusedToOthersAndOnAnEmptyRequiredField()
    {
        BackendResult error = null;
        // Keeps the last error that the service reports, so the asserts can read its validation
        // message.
        Task OnError(BackendResult result)
        {
            error = result;
            return Task.CompletedTask;
        }

        // A refused fill returns null. User 1 may not fill form 1, which user 2 filled in the
        // first test.
        Assert.Null(await Instances(1).FillInstance(Fill(1, false), null, OnError));
        Assert.Equal("You may not fill this form.", ((BackendResult<FillFormInstance>)error).Data.ValidationResults.Single().Message);
        Assert.Null(await Instances(1).FillInstance(Fill(2, false), null, null));
        Assert.Null(await Instances(2).FillInstance(Fill(6, false), null, null));

        // Finalizing with a required field left empty is a logic error. Form 4 stays Open and its
        // stored wish keeps its earlier text, so nothing from the refused request is written.
        Assert.Null(await Instances(1).FillInstance(Fill(4, true, ("wish", "x")), null, OnError));
        Assert.True(error.IsLogicError);
        Assert.Equal("\"How satisfied are you?\" must be filled.", ((BackendResult<FillFormInstance>)error).Data.ValidationResults.Single().Message);
        Assert.Equal(FormInstanceStatus.Open, StatusOf(4));
        Assert.Equal("More home office", store.Instances.Single(x => x.EntryId == 4).Data["wish"].ToString());
    }

    [Fact]
    public async Task ApproveCompletesOnlyAFormAwaitingADecision()
    {
        // Approving form 6 is refused with null and leaves it AwaitingApproval. Rejecting form 5
        // still completes it, with a Rejected evaluation that keeps the notes.
        Assert.Null(await Instances(1).Approve(new ApproveFormInstance { InstanceId = 6, Approved = true }));
        Assert.Equal(FormInstanceStatus.AwaitingApproval, StatusOf(6));

        var header = await Instances(1).Approve(new ApproveFormInstance { InstanceId = 5, Approved = false, ApproversNotes = "Redo" });

        Assert.Equal(FormInstanceStatus.Completed, header.Status);
        Assert.Equal(("Rejected", "Redo"), (header.Evaluation.Title, header.Evaluation.EvaluatorsNotes));
    }

    [Fact]
    public async Task CreateMakesAnOpenFormForEachUserAssignedByTheSignedInUser()
    {
        // The new forms take ids 7 and 8, after the seeded ones. The signed-in user 4 becomes the
        // assigner, and the second row leaves evaluator and subject unset. An unknown template id
        // such as 99 gives null.
        var created = (await Instances(4).Create(new CreateFormInstance
        {
            SchemaId = 2,
            UserData = { new() { AssigneeId = 2, EvaluatorId = 5, SubjectId = 6 }, new() { AssigneeId = 3 } }
        }, null)).ToList();

        Assert.Equal(new[] { 7, 8 }, created.Select(x => x.EntryId));
        Assert.All(created, x => Assert.Equal((FormInstanceStatus.Open, 4, 2), (x.Status, x.AssignerId, x.SchemaId)));
        Assert.Equal((2, (int?)5, (int?)6), (created[0].OwnerId, created[0].EvaluatorId, created[0].SubjectId));
        Assert.Null(await Instances(4).Create(new CreateFormInstance { SchemaId = 99, UserData = { new() { AssigneeId = 2 } } }, null));
    }

    [Fact]
    public async Task BulkQuerySelectsUsersByConditionsAndTheIdColumn()
    {
        var service = new InMemoryAdvancedQueryService(store, new SignedInUser(1), NullLogger<InMemoryAdvancedQueryService>.Instance);
        // The request takes user ids from this FpUser EntryId column. A list that names only
        // PersonName selects no one.
        var idColumn = new List<SpreadsheetColumn> { new() { TypeName = "FpUser", ColumnName = "EntryId" } };
        async Task<int[]> Run(List<SpreadsheetColumn> columns, params SpreadsheetCondition[] conditions)
            => (await service.GetUserBaseDataBulk(new UserBaseDataBulk
            {
                Query = new SpreadsheetQueryTarget { TypeName = "FpUser", Conditions = conditions.ToList() },
                UserIdColumnSelector = columns
            }, new QueryObject())).Select(x => x.EntryId).ToArray();

        // Equal ignores case, so "it" and "IT" both match. The conditions must all hold, which
        // drops user 3 once the Team lead position is excluded.
        Assert.Equal(new[] { 2, 3, 6 }, await Run(idColumn, new SpreadsheetCondition { ColumnName = "Department", Operator = SpreadsheetOperator.Equal, Value = "it" }));
        Assert.Equal(new[] { 2, 6 }, await Run(idColumn,
            new() { ColumnName = "Department", Operator = SpreadsheetOperator.Equal, Value = "IT" },
            new() { ColumnName = "Position", Operator = SpreadsheetOperator.NotEqual, Value = "Team lead" }));
        Assert.Equal(new[] { 3 }, await Run(idColumn, new SpreadsheetCondition { ColumnName = "Position", Operator = SpreadsheetOperator.Contains, Value = "LEAD" }));
        Assert.Empty(await Run(new List<SpreadsheetColumn> { new() { TypeName = "FpUser", ColumnName = "PersonName" } }));

        // Both Sales users get a form from template 1. Because AssigneeIsSubject is set, each user
        // is the subject of their own form.
        var count = await service.CreateFormInstanceBulk(new CreateFormInstanceBulk
        {
            SchemaId = 1,
            AssigneeIsSubject = true,
            AssigneeQuery = new SpreadsheetQueryTarget { TypeName = "FpUser", Conditions = { new() { ColumnName = "Department", Operator = SpreadsheetOperator.Equal, Value = "Sales" } } },
            UserIdColumnSelector = idColumn
        }, null);

        Assert.Equal(2, count);
        Assert.Equal(new[] { (4, (int?)4), (5, (int?)5) }, store.Instances.Where(x => x.EntryId > 6).Select(x => (x.OwnerId, x.SubjectId)));
    }
}
