using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Mainview
{
    /// <summary>
    /// Interaction logic for JaltatecLogo.xaml
    /// </summary>
    public partial class JaltatecLogo : UserControl
    {
        /// <summary>
        /// Loads the markup defined in JaltatecLogo.xaml.
        /// </summary>
        public JaltatecLogo()
        {
            InitializeComponent();
        }
    }
}
