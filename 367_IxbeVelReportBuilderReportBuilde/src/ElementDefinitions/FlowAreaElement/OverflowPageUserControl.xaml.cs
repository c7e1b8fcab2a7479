/*
 * Code-behind for a WPF user control. ViewModel is the DataContext cast to
 * IReportFixedPageViewModel, and it is null when the DataContext has another type. When an element
 * wired to Element_Unloaded unloads while keyboard focus is inside it, the control runs the
 * keyboard-focus-lost view command for itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using IxbeVel.ReportBuilder.ReportBuilder.View;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    /// <summary>
    /// Interaction logic for OverflowPageUserControl.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
	public partial class OverflowPageUserControl
	{
		public IReportFixedPageViewModel ViewModel { get { return DataContext as IReportFixedPageViewModel; } }

		public OverflowPageUserControl()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Only elements that still hold keyboard focus when they unload trigger the command; a
        /// sender that is not a FrameworkElement is ignored.
        /// </summary>
        private void Element_Unloaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element != null && element.IsKeyboardFocusWithin)
            {
                ViewCommands.ExecuteKeyboardFocusLostCommand(this);
            }
        }
	}
}
