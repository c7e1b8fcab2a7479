/*
 * Code-behind for a dialog that builds its markup content and, once loaded, moves keyboard focus
 * forward to the first element in tab order.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [ExcludeFromCodeCoverage]
    public partial class CustomElementSaveDialog
    {
        public CustomElementSaveDialog()
        {
            InitializeComponent();
            // Focus is moved on Loaded because the visual tree must exist before it can take
            // focus.
            Loaded += (sender, e) => MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
