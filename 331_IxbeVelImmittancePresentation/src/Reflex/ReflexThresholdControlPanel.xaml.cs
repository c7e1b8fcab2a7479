using System.Diagnostics.CodeAnalysis;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.Presentation.Reflex
{
    /// <summary>
    /// ReflexThresholdControlPanel.xaml  ReflexThresholdControlPanel  Interaction logic
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdControlPanel
    {
        /// <summary>
        /// Constructor for the class 
        /// </summary>
        public ReflexThresholdControlPanel()
            : base() 
        {
            // InitializeComponent builds the probe tone selector and sequence panel from the XAML;
            // the named elements do not exist before it runs.
            InitializeComponent();
        }
    } // public partial class ReflexThresholdControlPanel 
} // namespace IxbeVel.Immittance.Presentation.Reflex
