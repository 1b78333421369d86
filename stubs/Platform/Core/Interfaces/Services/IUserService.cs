// Stand-in for Velranex.Core's user service interface.
using Velranex.Core.Models.Technical.Query;
using Velranex.Core.Models.User;

namespace Velranex.Core.Interfaces.Services
{
    /// <summary>
    /// Backend of the users.
    /// </summary>
    public interface IUserService
    {
        /// <summary>Person data of the users that the query selects.</summary>
        Task<IEnumerable<UserBaseData>> GetUserBaseData(QueryObject query);

        /// <summary>The signed-in user; null when there is none.</summary>
        Task<User> GetOwnUser();
    }
}
