/*
 * Code-behind that only builds the user control defined in its XAML.
 */
using System.Windows.Controls;

namespace BriteMex.Plugin.Aud.RequiredMeasurements
{
    public partial class AudTabContent : UserControl
    {
        public AudTabContent()
        {
            InitializeComponent();
        }
    }
}
