using System.Windows.Controls;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// The push button of the REM control panels (497 SequenceGroup's start button), which react
    /// to the mouse entering and leaving it (MouseEnter/MouseLeave) to show the button's hint.
    /// Written from that caller; it adds nothing to Button that the caller uses.
    /// </summary>
    public class ButtonWithMouseOver : Button
    {
    }
}
