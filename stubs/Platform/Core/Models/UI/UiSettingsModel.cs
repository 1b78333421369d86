// Stand-in for Velranex.Core's UI settings base class.
namespace Velranex.Core.Models.UI
{
    /// <summary>
    /// Base class of a module's UI settings. The host supplies one of each, by module name.
    /// </summary>
    public abstract class UiSettingsModel
    {
    }
}
