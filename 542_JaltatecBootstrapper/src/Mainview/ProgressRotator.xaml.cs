using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for ProgressRotator.xaml
    /// </summary>
    public partial class ProgressRotator : UserControl
    {
        /// <summary>
        /// InitializeComponent creates the Rotator transform and the eight ellipses declared in the
        /// XAML.
        /// </summary>
        public ProgressRotator()
        {
            InitializeComponent();
        }
    }
}
