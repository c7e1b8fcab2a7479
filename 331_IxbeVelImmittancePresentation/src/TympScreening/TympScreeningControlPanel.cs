/*
 * Code-behind for a MeasureControl panel whose constructor only loads its XAML-defined content; it
 * is excluded from code coverage.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.TympScreening
{
    /// <summary>
    /// Interaction logic for TympScreeningControlPanel.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class TympScreeningControlPanel : MeasureControl
    {
        public TympScreeningControlPanel()
        {
            InitializeComponent();
        }
    }
}
