/*
 * Code-behind for the file-name prompt window that only loads the layout defined in its XAML.
 */
using System.Windows;

namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Interaction logic for PromptForNewConfigFileNameView.xaml
    /// </summary>
    public partial class PromptForNewConfigFileNameView : Window
    {
        public PromptForNewConfigFileNameView()
        {
            InitializeComponent();
        }
    }
}
