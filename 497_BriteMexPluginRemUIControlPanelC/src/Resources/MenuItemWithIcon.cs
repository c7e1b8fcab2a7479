using System.Windows.Controls;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources
{
    /// <summary>
    /// A menu entry of the free-style context menu that carries an icon (the audio-CD track
    /// entries), beside MenuItemWithRadioButton for the selectable signals. Written from that
    /// caller: it is created, given header, tag, check state and click handler, and
    /// added to the audio-CD menu; it adds nothing to MenuItem that the caller uses.
    /// </summary>
    public class MenuItemWithIcon : MenuItem
    {
    }
}
