using System.Windows;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Interaction logic for AnonStatInfoWindow.xaml
    /// </summary>
    public partial class AnonStatInfoWindow : Window
    {
        public AnonStatInfoWindow()
        {
            InitializeComponent();
        }
    }
}
