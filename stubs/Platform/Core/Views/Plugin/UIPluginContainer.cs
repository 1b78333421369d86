// Stand-in for Velranex.Core's UI plugin container: the host registers plugins (the stand-in host
// registers none) and the lists ask for those of their item type.
using Microsoft.AspNetCore.Components;

namespace Velranex.Core.Views.Plugin
{
    /// <summary>
    /// The UI plugins that the host registered.
    /// </summary>
    public static class UIPluginContainer
    {
        private static readonly List<object> plugins = new();

        /// <summary>Registers a plugin.</summary>
        public static void Register(object plugin)
        {
            lock (plugins)
            {
                plugins.Add(plugin);
            }
        }

        /// <summary>The registered plugins of type <typeparamref name="TPlugin"/> for items of type <typeparamref name="T"/>.</summary>
        public static IReadOnlyList<TPlugin> QueryUIPlugin<T, TPlugin>()
        {
            lock (plugins)
            {
                return plugins.OfType<TPlugin>().ToList();
            }
        }
    }

    /// <summary>
    /// A plugin that adds an action to a list's toolbar.
    /// </summary>
    public abstract class UIDialogActionPluginBase<T>
    {
        /// <summary>Called by the plugin after its action ran; the list reloads.</summary>
        public EventCallback AfterRun { get; set; }

        /// <summary>The action's markup.</summary>
        public abstract RenderFragment ActionRenderer { get; }
    }
}

namespace Velranex.Core.Views.Plugin.DataGrid
{
    /// <summary>
    /// A plugin that adds an action to each row of a list.
    /// </summary>
    public abstract class UIDataGridActionPluginBase<T>
    {
        /// <summary>Called by the plugin after its action ran; the list reloads.</summary>
        public EventCallback AfterRun { get; set; }

        /// <summary>The action's markup for one row.</summary>
        public abstract RenderFragment GridActionRenderer(T item);
    }
}
