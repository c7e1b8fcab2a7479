using System.Windows.Controls;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The button drawn inside the threshold measurement-type buttons' templates (plainest form:
    /// a button whose content is the template's border).
    /// </summary>
    public class ButtonWithBehaviors : Button
    {
    }
}
