/*
 * Loads a window defined entirely by its XAML markup, with no logic of its own.
 */
using System.Windows;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Interaction logic for CreateReferencedMsiInstallModuleView.xaml
    /// </summary>
    public partial class CreateReferencedMsiInstallModuleView : Window
    {
        public CreateReferencedMsiInstallModuleView()
        {
            InitializeComponent();
        }
    }
}
