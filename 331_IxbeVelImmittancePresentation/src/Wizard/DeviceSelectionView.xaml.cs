/*
 * Code-behind of the device selection page; it only loads its XAML.
 */
namespace IxbeVel.Immittance.Presentation.Wizard
{
    public partial class DeviceSelectionView
    {
        public DeviceSelectionView()
        {
            InitializeComponent();
        }
    }
}
