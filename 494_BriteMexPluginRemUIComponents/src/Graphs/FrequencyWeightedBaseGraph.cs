/*
 * Graph that can shift plotted values by a frequency-weighting correction. ApplyFrequencyWeighting
 * picks the weighting, and UseFrequencyWeighting (true by default) switches it on or off. The
 * public ToScreen adds the correction to a point's Y before the axes map the point to screen
 * pixels. Only A-weighting gives a correction; any other weighting gives 0.
 */
using BriteMex.BaseGraph;
using BriteMex.Plugin.Rem.Utility;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public class FrequencyWeightedBaseGraph : BaseGraph.BaseGraph, ITransformerEx
    {
        #region fields
        private Types.FrequencyWeighting frequencyWeigthing;
        private bool useFrequencyWeighting = true;
        #endregion fields

        public FrequencyWeightedBaseGraph(Control parent, int left, int top, int width, int height) : base(parent, left, top, width, height)
        {
           
        }

        public bool UseFrequencyWeighting
        {
            get { return useFrequencyWeighting; }
            set { useFrequencyWeighting = value; }
        }

        public void ApplyFrequencyWeighting(Types.FrequencyWeighting frequencyWeigthing)
        {
            this.frequencyWeigthing = frequencyWeigthing;
        }

        public double FrequencyWeightingCorrection(double frequency)
        {
            if (frequencyWeigthing == Types.FrequencyWeighting.A)
            {
                // The correction is ten times the value RemMath.AWeightingCorrection returns for
                // that frequency.
                return 10d * RemMath.AWeightingCorrection(frequency);
            }

            else
            {
                return 0d;
            }
        }

        private Point ToScreen(PointF graphPoint, bool useFrequencyWeighting)
        {
            // X is mapped unchanged. With A-weighting on, Y first gets 10 *
            // AWeightingCorrection(X) added, so the same point lands at a different height for
            // each frequency.
            return new Point(XAxis.ToScreen(graphPoint.X), YAxis.ToScreen(graphPoint.Y + (useFrequencyWeighting ? (float)FrequencyWeightingCorrection(graphPoint.X) : 0f)));
        }

        public override Point ToScreen(PointF graphPoint)
        {
            return ToScreen(graphPoint, useFrequencyWeighting);
        }
    }
}
