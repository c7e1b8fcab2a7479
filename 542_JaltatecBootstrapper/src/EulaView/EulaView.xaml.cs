using System.Windows;

namespace Jaltatec.Bootstrapper.EulaView
{
    /// <summary>
    /// Interaction logic for EulaView.xaml
    /// </summary>
    public partial class EulaView : Window
    {
        public EulaView()
        {
            InitializeComponent();
        }
    }
}
