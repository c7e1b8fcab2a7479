using Suite = BriteMex; // the old root name of these namespaces
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.UI.WpfControls.LoudnessScaling {
    

    /// <summary>
    /// Interaction logic for SignalControl.xaml
    /// </summary>
    public partial class SignalControl : Suite.MeasureControl.MeasureControl {
        /// <summary>
        /// Only loads the XAML; the signal choices are declared in the markup.
        /// </summary>
        public SignalControl() {
            InitializeComponent();
        }
    }
}
