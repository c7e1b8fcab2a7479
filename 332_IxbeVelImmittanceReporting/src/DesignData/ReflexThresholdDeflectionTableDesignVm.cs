/*
 * Fills a reflex threshold deflection table with fixed sample content, built without any of the
 * base class's three constructor dependencies. The constructor fills sixteen graph slots, eight
 * per row, through CreateGraph. CreateGraph wraps one shape from CreateShape in a graph and sizes
 * that graph. It also sets the probe tone text, side flag and reflex type to fixed values.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Reporting.ReflexThreshold;
using IxbeVel.Immittance.UIElements;

namespace IxbeVel.Immittance.Reporting.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexThresholdDeflectionTableDesignVm : ReflexThresholdDeflectionTableVm
    {
        /// <summary>
        /// Nulls go to the base, so nothing here may rely on the base's injected services.
        /// </summary>
        public ReflexThresholdDeflectionTableDesignVm()
            : base(null, null, null)
        {
            // Each label is a two-character string passed as the shape's stimulus level text;
            // every call passes true, so all sample shapes are red.
            Row0_500_Graph = CreateGraph(true, "00");
            Row0_2000_Graph = CreateGraph(true, "01");
            Row0_1000_Graph = CreateGraph(true, "02");
            Row0_3000_Graph = CreateGraph(true, "03");
            Row0_4000_Graph = CreateGraph(true, "04");
            Row0_Bbn_Graph = CreateGraph(true, "05");
            Row0_Lbn_Graph = CreateGraph(true, "06");
            Row0_Hbn_Graph = CreateGraph(true, "07");
            Row1_500_Graph = CreateGraph(true, "10");
            Row1_1000_Graph = CreateGraph(true, "11");
            Row1_2000_Graph = CreateGraph(true, "12");
            Row1_3000_Graph = CreateGraph(true, "13");
            Row1_4000_Graph = CreateGraph(true, "14");
            Row1_Bbn_Graph = CreateGraph(true, "15");
            Row1_Lbn_Graph = CreateGraph(true, "16");
            Row1_Hbn_Graph = CreateGraph(true, "17");
            ProbeToneText = "226 Hz";
            RightLeft = false;
            ReflexType = ReflexType.Contralateral;
        }

        /// <summary>
        /// Adds the single shape before updating the axis converters with a fixed 42 by 56 size.
        /// </summary>
        private ReflexThresholdReportDeflectionGraphVM CreateGraph(bool right, string stimulusLevelText)
        {
            var graph = new ReflexThresholdReportDeflectionGraphVM();
            graph.Shapes.Add(CreateShape(right, stimulusLevelText));
            graph.UpdateAxisConverters(new System.Windows.Size(42, 56));            
            return graph;
        }

        /// <summary>
        /// Picks the brush from the side flag: true gives red, false gives blue. The shape starts
        /// unselected.
        /// </summary>
        private ReflexShapeVM CreateShape(bool right, string stimulusLevelText)
        {
            var shape = new ReportDeflectionShapeDesignDataVM();
            var brush = right ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Blue;
            shape.SetFormatting(brush, 1, null);
            shape.StimulusLevelText = stimulusLevelText;
            shape.IsSelected = false;
            return shape;
        }
    }
}
