using System.Windows;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Interaction logic for CopyProgressWindow.xaml
    /// </summary>
    public partial class CopyProgressWindow : Window
    {
        public CopyProgressWindow()
        {
            InitializeComponent();
        }
    }
}
