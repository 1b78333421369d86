// Stand-in for Velranex.Core's shared enums.
namespace Velranex.Core.Shared.User
{
    /// <summary>
    /// A property of <see cref="Velranex.Core.Models.User.UserBaseData"/> that a card or search shows.
    /// </summary>
    public enum UserDisplayProperty
    {
        /// <summary>Full name.</summary>
        PersonName,
        /// <summary>E-mail address.</summary>
        Email,
        /// <summary>Department.</summary>
        Department,
        /// <summary>Position.</summary>
        Position
    }
}

namespace Velranex.Core.Shared.UI
{
    /// <summary>
    /// An operation that a page's UI settings may allow.
    /// </summary>
    public enum UiOperation
    {
        /// <summary>Open an entry for viewing.</summary>
        View,
        /// <summary>Read an entry.</summary>
        Read,
        /// <summary>Change an entry.</summary>
        Write,
        /// <summary>Delete an entry.</summary>
        Delete
    }
}

namespace Velranex.Core.Shared.General
{
    /// <summary>
    /// How many items a picker takes.
    /// </summary>
    public enum VelranexSelectionMode
    {
        /// <summary>One item.</summary>
        Single
    }
}
