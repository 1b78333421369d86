// Stand-in for Velranex.Core's localization service: it knows English only and reads the texts
// from the language models' default instances.
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Velranex.Core.Interfaces.Services;

namespace Velranex.Core.Services
{
    /// <summary>
    /// English texts from the language models.
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        private static readonly ConcurrentDictionary<string, string> texts = new();

        /// <inheritdoc/>
        public string GetString<TLanguage>(Expression<Func<TLanguage, string>> selector, params object[] args) where TLanguage : new()
        {
            var text = texts.GetOrAdd(typeof(TLanguage).FullName + ":" + selector, _ => selector.Compile()(new TLanguage()));
            return args is { Length: > 0 } ? string.Format(text, args) : text;
        }

        /// <inheritdoc/>
        public string GetString(string key) => key;

        /// <inheritdoc/>
        public string GetStringOrDefault(string key, string defaultValue) => key ?? defaultValue;

        /// <inheritdoc/>
        public string GetEnumAsString<TLanguage, TEnum>(TEnum value) where TLanguage : new() where TEnum : struct, Enum
        {
            // A language model holds an enum's texts in a property named after the enum type, with
            // one property for each value name that has a text.
            var group = typeof(TLanguage).GetProperty(typeof(TEnum).Name)?.GetValue(new TLanguage());
            return group?.GetType().GetProperty(value.ToString())?.GetValue(group) as string ?? value.ToString();
        }
    }
}
