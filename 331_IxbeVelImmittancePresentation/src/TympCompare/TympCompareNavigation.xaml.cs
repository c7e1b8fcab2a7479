/*
 * Code-behind for the navigation measure control; it only builds the XAML-defined content in its
 * constructor and adds no behavior of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.TympCompare
{
    /// <summary>
    /// Interaction logic for TympCompareNavigation.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class TympCompareNavigation : MeasureControl
    {
        public TympCompareNavigation()
        {
            InitializeComponent();

        }
    }
    
}
