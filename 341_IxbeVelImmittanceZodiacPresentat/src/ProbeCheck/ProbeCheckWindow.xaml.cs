/*
 * Code-behind for a measurement window defined in markup; the constructor only loads that markup
 * through InitializeComponent and adds nothing else.
 */
using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck;

namespace IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck
{
    /// <summary>
    /// Interaction logic for ProbeCheckWindow.xaml
    /// </summary>
    public partial class ProbeCheckWindow : MeasureWindow
    {
        public ProbeCheckWindow()
        {
            InitializeComponent();
        }
    }
}
