/*
 * Code-behind for the flow area's WPF user control: when an element unloads while keyboard focus
 * is still inside it, the control raises the keyboard-focus-lost command from ViewCommands and
 * passes itself as the argument.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IxbeVel.ReportBuilder.ReportBuilder.View;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    /// <summary>
    /// Interaction logic for FlowAreaElementUserControl.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class FlowAreaElementUserControl : UserControl
    {
        public FlowAreaElementUserControl()
        {
            InitializeComponent();
        }

        private void Element_Unloaded(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                // Only an element that still contains keyboard focus when it unloads triggers the
                // command. Unloading an element without focus does nothing.
                if (fe.IsKeyboardFocusWithin)
                {
                    ViewCommands.ExecuteKeyboardFocusLostCommand(this);
                }
            }
        }
    }
}
