/*
 * Shows the splash window, setting the given view model as data context before the XAML loads so
 * bindings resolve immediately.
 */
using System.Windows;

namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// Interaction logic for SplashScreenWithConditionCheck.xaml
    /// </summary>
    public partial class SplashScreenWithConditionCheck : Window
    {
        public SplashScreenWithConditionCheck(SplashScreenWithConditionCheckVM viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
