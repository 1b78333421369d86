// Part of the Velranex.Core stand-in: the text of a user's display properties.
using Velranex.Core.Shared.User;

namespace Velranex.Core.Models.User
{
    /// <summary>
    /// Text of a user's display properties.
    /// </summary>
    public static class UserDisplay
    {
        /// <summary>The values of the properties, joined; the name when no properties are given.</summary>
        public static string Describe(this UserBaseData user, IEnumerable<UserDisplayProperty> properties)
            => string.Join(", ", (properties?.Any() == true ? properties : new[] { UserDisplayProperty.PersonName })
                .Select(p => typeof(UserBaseData).GetProperty(p.ToString())?.GetValue(user) as string)
                .Where(v => !string.IsNullOrEmpty(v)));
    }
}
