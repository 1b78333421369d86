// Stand-in for Velranex.Reporting's advanced query service interface.
using Velranex.Core.Models.General;
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.User;
using Velranex.Reporting.Models.Bulk;

namespace Velranex.Reporting.Interfaces
{
    /// <summary>
    /// Backend of the spreadsheet queries.
    /// </summary>
    public interface IAdvancedQueryService
    {
        /// <summary>The users that the request's query selects, with the offset and limit of <paramref name="paging"/>.</summary>
        Task<IEnumerable<UserBaseData>> GetUserBaseDataBulk(UserBaseDataBulk request, QueryObject paging);

        /// <summary>Creates a form for every user that the query selects; the number created, or null on an error.</summary>
        Task<int?> CreateFormInstanceBulk(CreateFormInstanceBulk request, Func<BackendResult, Task> onSuccess);
    }
}
