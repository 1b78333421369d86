using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Form.Models.Instance;

namespace Velranex.Form.Interfaces.Services
{
    /// <summary>
    /// Backend of the assigned forms.
    /// </summary>
    public interface IFormInstanceService
    {
        /// <summary>
        /// Form headers that the query selects, with their template headers and user data when
        /// asked for.
        /// </summary>
        Task<IEnumerable<FormInstanceHeader>> GetInstanceHeader(bool withSchema, bool withUsers, QueryObject query);

        /// <summary>Number of forms that the query's filters select.</summary>
        Task<long> GetCount(QueryObject query);

        /// <summary>One form header, with its template header when asked for; null when there is none.</summary>
        Task<FormInstanceHeader> GetInstanceHeaderById(int id, bool withSchema);

        /// <summary>One form with its filled data; null when there is none.</summary>
        Task<FormInstance> GetInstanceById(int id);

        /// <summary>Creates one form for each user entry; null when nothing was created.</summary>
        Task<IEnumerable<FormInstanceHeader>> Create(CreateFormInstance data, Func<BackendResult, Task> onSuccess);

        /// <summary>
        /// Saves a form's data and finalizes it when asked. On a logic error
        /// <paramref name="onLogicError"/> gets a <see cref="BackendResult{T}"/> of
        /// <see cref="FillFormInstance"/> and the result is null.
        /// </summary>
        Task<FillFormInstance> FillInstance(CreateFillFormInstance data, Func<BackendResult, Task> onSuccess, Func<BackendResult, Task> onLogicError);

        /// <summary>Records an approval decision; null when the form does not await one.</summary>
        Task<FormInstanceHeader> Approve(ApproveFormInstance data);

        /// <summary>Deletes a form; true when it was deleted, after <paramref name="onSuccess"/> was called.</summary>
        Task<bool> Delete(int id, Func<BackendResult, Task> onSuccess);
    }
}
