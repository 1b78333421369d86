// Stand-in for Velranex.Core's user models.
using Velranex.Core.Models.General.BaseClasses;

namespace Velranex.Core.Models.User
{
    /// <summary>
    /// A user of the platform.
    /// </summary>
    public class User : EntityBase
    {
        /// <summary>Sign-in name.</summary>
        public string UserName { get; set; }
    }

    /// <summary>
    /// The person data of a user, as lists and cards show it.
    /// </summary>
    public class UserBaseData : EntityBase
    {
        /// <summary>Full name.</summary>
        public string PersonName { get; set; }

        /// <summary>E-mail address.</summary>
        public string Email { get; set; }

        /// <summary>Department.</summary>
        public string Department { get; set; }

        /// <summary>Position.</summary>
        public string Position { get; set; }
    }
}
