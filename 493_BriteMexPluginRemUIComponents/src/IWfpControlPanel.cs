/*
 * Exposes a single WPF Control through the ControlPanel property.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.Components
{
    public interface IWfpControlPanel
    {
        Control ControlPanel { get; }
    }
}
