// Stand-in for the form backend: the service interfaces of the users, templates, forms and bulk
// queries over the in-memory FormStore. Each write is logged with its fields.
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.User;
using Velranex.Form.Interfaces.Services;
using Velranex.Form.Models.Instance;
using Velranex.Form.Models.Schema;
using Velranex.Form.Shared;
using Velranex.RecursiveInput.Implementation.Helpers;
using Velranex.Reporting.Interfaces;
using Velranex.Reporting.Models.Bulk;
using Velranex.Reporting.Models.Reporting;

namespace Velranex.Host.Backend
{
    /// <summary>
    /// The users.
    /// </summary>
    public class InMemoryUserService(FormStore store, SignedInUser signedIn) : IUserService
    {
        /// <inheritdoc/>
        public Task<IEnumerable<UserBaseData>> GetUserBaseData(QueryObject query)
        {
            lock (store.Sync)
            {
                return Task.FromResult<IEnumerable<UserBaseData>>(
                    QueryRunner.Apply(store.Users.Cast<UserBaseData>(), query).Select(FormStore.Copy).ToList());
            }
        }

        /// <inheritdoc/>
        public Task<User> GetOwnUser()
        {
            lock (store.Sync)
            {
                var user = store.Users.FirstOrDefault(x => x.EntryId == signedIn.Id);
                return Task.FromResult(user is null ? null : new User { EntryId = user.EntryId, UserName = user.UserName });
            }
        }
    }

    /// <summary>
    /// The form templates.
    /// </summary>
    public class InMemoryFormSchemaService(FormStore store, ILogger<InMemoryFormSchemaService> logger) : IFormSchemaService
    {
        /// <inheritdoc/>
        public Task<IEnumerable<FormSchemaHeader>> GetSchemaHeader(QueryObject query)
        {
            lock (store.Sync)
            {
                return Task.FromResult<IEnumerable<FormSchemaHeader>>(
                    QueryRunner.Apply(store.Schemas.Cast<FormSchemaHeader>(), query).Select(FormStore.Copy).ToList());
            }
        }

        /// <inheritdoc/>
        public Task<long> GetCount(QueryObject query)
        {
            lock (store.Sync)
            {
                return Task.FromResult(QueryRunner.Count(store.Schemas.Cast<FormSchemaHeader>(), query));
            }
        }

        /// <inheritdoc/>
        public async Task<FormSchema> GetSchemaById(int id, Func<BackendResult, Task> onSuccess, Func<BackendResult, Task> onLogicError)
        {
            FormSchema schema;
            lock (store.Sync)
            {
                schema = FormStore.Copy(store.Schemas.FirstOrDefault(x => x.EntryId == id));
            }
            var callback = schema is null ? onLogicError : onSuccess;
            await (callback?.Invoke(new BackendResult<FormSchema> { IsLogicError = schema is null, Data = schema }) ?? Task.CompletedTask);
            return schema;
        }

        /// <inheritdoc/>
        public async Task<bool> Delete(int id, Func<BackendResult, Task> onSuccess)
        {
            if (!store.Remove(store.Schemas, id))
            {
                return false;
            }
            logger.LogInformation("Deleted form template {EntryId}", id);
            await (onSuccess?.Invoke(new BackendResult()) ?? Task.CompletedTask);
            return true;
        }
    }

    /// <summary>
    /// The assigned forms and their rules: who may fill, validation on finalize, status moves.
    /// </summary>
    public class InMemoryFormInstanceService(FormStore store, SignedInUser signedIn, ILogger<InMemoryFormInstanceService> logger)
        : IFormInstanceService
    {
        /// <summary>Special filter: forms whose assignee or approver is the filter's user.</summary>
        public const string OwnerIdOrEvaluatorId = "OwnerIdOrEvaluatorId";

        /// <inheritdoc/>
        public Task<IEnumerable<FormInstanceHeader>> GetInstanceHeader(bool withSchema, bool withUsers, QueryObject query)
        {
            lock (store.Sync)
            {
                var page = QueryRunner.Apply(store.Instances.Cast<FormInstanceHeader>(), query, SpecialFilter);
                return Task.FromResult<IEnumerable<FormInstanceHeader>>(
                    page.Select(x => store.ToHeader((FormInstance)x, withSchema, withUsers)).ToList());
            }
        }

        /// <inheritdoc/>
        public Task<long> GetCount(QueryObject query)
        {
            lock (store.Sync)
            {
                return Task.FromResult(QueryRunner.Count(store.Instances.Cast<FormInstanceHeader>(), query, SpecialFilter));
            }
        }

        /// <inheritdoc/>
        public Task<FormInstanceHeader> GetInstanceHeaderById(int id, bool withSchema)
        {
            lock (store.Sync)
            {
                var instance = store.Instances.FirstOrDefault(x => x.EntryId == id);
                return Task.FromResult(instance is null ? null : store.ToHeader(instance, withSchema, false));
            }
        }

        /// <inheritdoc/>
        public Task<FormInstance> GetInstanceById(int id)
        {
            lock (store.Sync)
            {
                return Task.FromResult(FormStore.Copy(store.Instances.FirstOrDefault(x => x.EntryId == id)));
            }
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<FormInstanceHeader>> Create(CreateFormInstance data, Func<BackendResult, Task> onSuccess)
        {
            logger.LogInformation("Create forms: {Request}", JsonSerializer.Serialize(data, FormStore.Json));
            List<FormInstanceHeader> created;
            lock (store.Sync)
            {
                created = store.CreateInstances(data.SchemaId, signedIn.Id, data.UserData)
                    .Select(x => store.ToHeader(x, false, false)).ToList();
            }
            if (created.Count == 0)
            {
                return null;
            }
            logger.LogInformation("Created forms {EntryIds}", string.Join(", ", created.Select(x => x.EntryId)));
            await (onSuccess?.Invoke(new BackendResult<IEnumerable<FormInstanceHeader>> { Data = created }) ?? Task.CompletedTask);
            return created;
        }

        /// <inheritdoc/>
        public async Task<FillFormInstance> FillInstance(CreateFillFormInstance data, Func<BackendResult, Task> onSuccess,
            Func<BackendResult, Task> onLogicError)
        {
            logger.LogInformation("Fill form: {Request}", JsonSerializer.Serialize(data, FormStore.Json));
            var result = new FillFormInstance();
            lock (store.Sync)
            {
                var instance = store.Instances.FirstOrDefault(x => x.EntryId == data.InstanceId);
                var schema = store.Schemas.FirstOrDefault(x => x.EntryId == instance?.SchemaId);
                var mayFill = instance != null &&
                    ((instance.Status is FormInstanceStatus.Open or FormInstanceStatus.Closed && instance.OwnerId == signedIn.Id) ||
                     (instance.Status == FormInstanceStatus.AwaitingApproval && instance.EvaluatorId == signedIn.Id));
                if (!mayFill || schema is null)
                {
                    result.ValidationResults.Add(new FormValidationResult { Message = "You may not fill this form." });
                }
                else if (data.Finalize)
                {
                    result.ValidationResults.AddRange(SchemaJsonObjectConverter.GetInputs(schema.Schema)
                        .Where(x => x.Required && string.IsNullOrEmpty(data.Data?[x.Key]?.ToString()))
                        .Select(x => new FormValidationResult { Message = $"\"{x.Title}\" must be filled." }));
                }
                if (result.ValidationResults.Count == 0)
                {
                    instance.Data = FormStore.Copy(data.Data) ?? new();
                    instance.FilledAt = DateTimeOffset.Now;
                    if (data.Finalize)
                    {
                        instance.Status = NextStatus(instance, schema);
                    }
                    logger.LogInformation("Form {EntryId} saved, status {Status}", instance.EntryId, instance.Status);
                }
            }
            var failed = result.ValidationResults.Count > 0;
            var callback = failed ? onLogicError : onSuccess;
            await (callback?.Invoke(new BackendResult<FillFormInstance> { IsLogicError = failed, Data = result }) ?? Task.CompletedTask);
            return failed ? null : result;
        }

        /// <inheritdoc/>
        public Task<FormInstanceHeader> Approve(ApproveFormInstance data)
        {
            logger.LogInformation("Approve form: {Request}", JsonSerializer.Serialize(data, FormStore.Json));
            lock (store.Sync)
            {
                var instance = store.Instances.FirstOrDefault(x => x.EntryId == data.InstanceId);
                if (instance?.Status != FormInstanceStatus.AddingApprovals)
                {
                    return Task.FromResult<FormInstanceHeader>(null);
                }
                instance.Status = FormInstanceStatus.Completed;
                instance.Evaluation = new FormInstanceEvaluation
                {
                    Title = data.Approved ? "Approved" : "Rejected",
                    EvaluatorsNotes = data.ApproversNotes
                };
                return Task.FromResult(store.ToHeader(instance, true, false));
            }
        }

        /// <inheritdoc/>
        public async Task<bool> Delete(int id, Func<BackendResult, Task> onSuccess)
        {
            if (!store.Remove(store.Instances, id))
            {
                return false;
            }
            logger.LogInformation("Deleted form {EntryId}", id);
            await (onSuccess?.Invoke(new BackendResult()) ?? Task.CompletedTask);
            return true;
        }

        /// <summary>
        /// Where a finalized form goes: an Open or Closed form to AddingApprovals (AllCase
        /// template), AwaitingApproval (approver set) or Closed; an AwaitingApproval one to Approved.
        /// </summary>
        private static FormInstanceStatus NextStatus(FormInstance instance, FormSchema schema) => instance.Status switch
        {
            FormInstanceStatus.AwaitingApproval => FormInstanceStatus.Approved,
            _ when schema.Evaluation?.EvaluationMethod == EvaluationMethod.AllCase => FormInstanceStatus.AddingApprovals,
            _ when instance.EvaluatorId != null => FormInstanceStatus.AwaitingApproval,
            _ => FormInstanceStatus.Closed
        };

        private static Func<FormInstanceHeader, bool> SpecialFilter(QueryFilter filter) => filter.Name == OwnerIdOrEvaluatorId
            ? x => QueryRunner.Matches(x.OwnerId, FilterType.Equal, filter.Value) || QueryRunner.Matches(x.EvaluatorId, FilterType.Equal, filter.Value)
            : null;
    }

    /// <summary>
    /// Spreadsheet queries over the users (type FpUser), and bulk creation of forms from them.
    /// </summary>
    public class InMemoryAdvancedQueryService(FormStore store, SignedInUser signedIn, ILogger<InMemoryAdvancedQueryService> logger)
        : IAdvancedQueryService
    {
        /// <inheritdoc/>
        public Task<IEnumerable<UserBaseData>> GetUserBaseDataBulk(UserBaseDataBulk request, QueryObject paging)
        {
            lock (store.Sync)
            {
                var users = SelectUserIds(request.Query, request.UserIdColumnSelector)
                    .Skip(paging?.Offset?.OffsetValue ?? 0).Take(paging?.Limit?.LimitValue ?? int.MaxValue);
                return Task.FromResult<IEnumerable<UserBaseData>>(users.Select(id => store.FindUser(id)).ToList());
            }
        }

        /// <inheritdoc/>
        public async Task<int?> CreateFormInstanceBulk(CreateFormInstanceBulk request, Func<BackendResult, Task> onSuccess)
        {
            logger.LogInformation("Create forms in bulk: {Request}", JsonSerializer.Serialize(request, FormStore.Json));
            List<FormInstance> created;
            lock (store.Sync)
            {
                var users = SelectUserIds(request.AssigneeQuery, request.UserIdColumnSelector).Select(id => new CreateInstanceUserData
                {
                    AssigneeId = id,
                    SubjectId = request.AssigneeIsSubject ? id : null
                });
                created = store.CreateInstances(request.SchemaId, signedIn.Id, users);
            }
            if (created.Count == 0)
            {
                return null;
            }
            logger.LogInformation("Created forms {EntryIds}", string.Join(", ", created.Select(x => x.EntryId)));
            await (onSuccess?.Invoke(new BackendResult<int> { Data = created.Count }) ?? Task.CompletedTask);
            return created.Count;
        }

        /// <summary>
        /// Ids of the users whose rows meet every condition, read from the selector's FpUser
        /// EntryId column; none for another type or without that column.
        /// </summary>
        private List<int> SelectUserIds(SpreadsheetQueryTarget query, List<SpreadsheetColumn> columns)
        {
            var idColumn = columns?.FirstOrDefault(x => x.TypeName == "FpUser" && x.ColumnName == nameof(UserBaseData.EntryId));
            if (query?.TypeName != "FpUser" || idColumn is null)
            {
                return new();
            }
            return store.Users.Cast<UserBaseData>()
                .Where(user => query.Conditions.All(condition => Meets(user, condition)))
                .Select(user => Convert.ToInt32(typeof(UserBaseData).GetProperty(idColumn.ColumnName).GetValue(user)))
                .OrderBy(id => id).ToList();
        }

        private static bool Meets(UserBaseData user, SpreadsheetCondition condition)
        {
            var value = typeof(UserBaseData).GetProperty(condition.ColumnName ?? "")?.GetValue(user);
            return condition.Operator switch
            {
                SpreadsheetOperator.Equal => QueryRunner.Matches(value, FilterType.Equal, condition.Value),
                SpreadsheetOperator.NotEqual => !QueryRunner.Matches(value, FilterType.Equal, condition.Value),
                SpreadsheetOperator.Contains => QueryRunner.Matches(value, FilterType.Contains, condition.Value),
                _ => false
            };
        }
    }
}
