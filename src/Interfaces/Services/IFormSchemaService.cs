using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Form.Models.Schema;

namespace Velranex.Form.Interfaces.Services
{
    /// <summary>
    /// Backend of the form templates.
    /// </summary>
    public interface IFormSchemaService
    {
        /// <summary>Template headers that the query's filters, sorts, offset and limit select.</summary>
        Task<IEnumerable<FormSchemaHeader>> GetSchemaHeader(QueryObject query);

        /// <summary>Number of templates that the query's filters select.</summary>
        Task<long> GetCount(QueryObject query);

        /// <summary>
        /// One template with its form tree; null when it cannot be read, after
        /// <paramref name="onLogicError"/> was called.
        /// </summary>
        Task<FormSchema> GetSchemaById(int id, Func<BackendResult, Task> onSuccess, Func<BackendResult, Task> onLogicError);

        /// <summary>Deletes a template; true when it was deleted, after <paramref name="onSuccess"/> was called.</summary>
        Task<bool> Delete(int id, Func<BackendResult, Task> onSuccess);
    }
}
