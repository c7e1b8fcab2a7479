using System.Windows.Controls;
using System.Windows.Input;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A scroll viewer that leaves the keys to the window: arrow, page and home/end keys are not
    /// taken for scrolling, so the audiometer's keyboard control keeps working while a scrolled
    /// panel has the focus. The scroll bars and the mouse wheel still scroll.
    /// </summary>
    public class NoNavigationScrollViewer : ScrollViewer
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }
    }
}
