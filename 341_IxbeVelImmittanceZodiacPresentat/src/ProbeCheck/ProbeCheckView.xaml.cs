/*
 * Code-behind for a measurement control whose layout comes from its markup; the constructor only
 * loads that markup and adds no logic.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck;


namespace IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck
{
    /// <summary>
    /// Interaction logic for ProbeCheckView.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ProbeCheckView : MeasureControl
    {
        public ProbeCheckView()
        {
            InitializeComponent();
        }
    }
}
