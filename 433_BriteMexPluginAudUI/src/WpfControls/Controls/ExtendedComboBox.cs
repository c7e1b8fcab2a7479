using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.Controls
{
    /// <summary>
    /// The combo box of the control panels' option sections (the transducer box of the
    /// manual-entry test options); it adds nothing its users call to the WPF ComboBox.
    /// </summary>
    public class ExtendedComboBox : ComboBox
    {
    }
}
