/*
 * Code-behind for the compare view measure control; its constructor only builds the XAML-defined
 * content.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.UIElements.Tymp;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.TympCompare
{
    /// <summary>
    /// Interaction logic for TympCompareView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class TympCompareView : MeasureControl
    {
        public TympCompareView()
        {
            this.InitializeComponent();
        }
    }
}
