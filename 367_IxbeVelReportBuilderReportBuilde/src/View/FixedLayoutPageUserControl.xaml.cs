/*
 * Code-behind for a fixed-layout page that exposes its data context as a page view model and
 * raises a focus-lost command from the page when a child element unloads while holding keyboard
 * focus.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Windows;
    using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

    [ExcludeFromCodeCoverage]
    public partial class FixedLayoutPageUserControl
    {
        public IReportFixedPageViewModel ViewModel => DataContext as IReportFixedPageViewModel;

        public FixedLayoutPageUserControl()
        {
            InitializeComponent();
        }

        private void Element_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only an element with focus within it triggers the command; other elements unload
            // without one.
            if (sender is FrameworkElement element && element.IsKeyboardFocusWithin)
            {
                ViewCommands.ExecuteKeyboardFocusLostCommand(this);
            }
        }
    }
}
