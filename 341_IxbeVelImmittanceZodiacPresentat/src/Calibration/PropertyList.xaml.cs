using System.Windows.Controls;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for PropertyList.xaml
    /// </summary>
    public partial class PropertyList : UserControl
    {
        public PropertyList()
        {
            InitializeComponent();
        }
    }
}
