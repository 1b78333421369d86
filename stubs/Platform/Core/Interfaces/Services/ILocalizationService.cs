// Stand-in for Velranex.Core's localization service interface.
using System.Linq.Expressions;

namespace Velranex.Core.Interfaces.Services
{
    /// <summary>
    /// Texts in the user's language.
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>The text that the selector picks from a language model, formatted with the arguments.</summary>
        string GetString<TLanguage>(Expression<Func<TLanguage, string>> selector, params object[] args) where TLanguage : new();

        /// <summary>The text of a key; a key with no text comes back as itself.</summary>
        string GetString(string key);

        /// <summary>The text of a key, or the default when the key is null.</summary>
        string GetStringOrDefault(string key, string defaultValue);

        /// <summary>The text of an enum value from a language model, else the value's name.</summary>
        string GetEnumAsString<TLanguage, TEnum>(TEnum value) where TLanguage : new() where TEnum : struct, Enum;
    }
}
