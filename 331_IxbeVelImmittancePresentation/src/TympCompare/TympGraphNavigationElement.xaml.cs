/*
 * Code-behind for the navigation element view; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
namespace IxbeVel.Immittance.Presentation.TympCompare
{
    using System.Diagnostics.CodeAnalysis;
    using NorsaVel.GraphLibrary.Shape;
    using NorsaVel.MeasureControls;

    [ExcludeFromCodeCoverage]
    public partial class TympGraphNavigationElement
    {
        public TympGraphNavigationElement()
        {
            InitializeComponent();
        }
    }
}
