// Stand-in for Velranex.Core's component base classes: UiElement reads the UI settings that the
// host supplies and tells a page whether it is in scope.
using Microsoft.AspNetCore.Components;
using Velranex.Core.Models.UI;
using Velranex.Core.Shared.UI;

namespace Velranex.Core.Views.Components.Base
{
    /// <summary>
    /// Base class of the platform's components.
    /// </summary>
    public abstract class FendaRaComponentBase : ComponentBase
    {
    }

    /// <summary>
    /// A component whose scope and options come from a section of a module's UI settings.
    /// </summary>
    public abstract class UiElement : FendaRaComponentBase
    {
        /// <summary>The UI settings of the modules, by module name, as the host supplies them.</summary>
        [Inject]
        private IReadOnlyDictionary<string, UiSettingsModel> uiSettings { get; set; }

        /// <summary>Picks this component's section from the UI settings; null puts no scope on it.</summary>
        public virtual Func<IReadOnlyDictionary<string, UiSettingsModel>, object> UiSettingsSelector => null;

        /// <summary>True when the selector finds this component's section in the UI settings.</summary>
        public bool RenderInCurrentScope => UiSettingsSelector is not { } selector || selector(uiSettings) != null;

        /// <summary>A selector that hands the module's settings of type <typeparamref name="T"/> (or null) to <paramref name="selector"/>.</summary>
        protected Func<IReadOnlyDictionary<string, UiSettingsModel>, object> CreateUiSettingsSelector<T>(Func<T, object> selector)
            where T : UiSettingsModel
            => settings => selector(settings?.Values.OfType<T>().FirstOrDefault());

        /// <summary>A value of the module's settings of type <typeparamref name="T"/>; default when there are none.</summary>
        protected R GetUiParameter<T, R>(Func<T, R> selector) where T : UiSettingsModel
            => uiSettings?.Values.OfType<T>().FirstOrDefault() is { } settings ? selector(settings) : default;

        /// <summary>True when the operations that the selector picks include <paramref name="operation"/>.</summary>
        protected bool IsOperationAvailable<T>(Func<T, IEnumerable<UiOperation>> selector, UiOperation operation) where T : UiSettingsModel
            => GetUiParameter(selector)?.Contains(operation) == true;
    }
}
