/*
 * Adds a stimulus marker to the scatter graph. Its own shape is created on the curve layer after
 * each rebuild.
 */
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfXXYScatterGraphWithStimPos : WpfXXYScatterGraph
    {
        private WpfXXYStimulusShape stimulusShape;

        protected override void SetupGraph()
        {
            // The same readiness check runs here, so the stimulus shape is added only when the
            // base setup has actually rebuilt GraphLayer.
            if (!isReadyForSetup()) return;

            base.SetupGraph();
            stimulusShape = new WpfXXYStimulusShape(PrimaryTransformer);
            GraphLayer.AddToShapes(stimulusShape);
        }

        /// <summary>
        /// Write-only, and ignored before setup. Each rebuild creates a new shape without the
        /// earlier value, so the point must be set again.
        /// </summary>
        public XXYPoint? StimulusPoint
        {
            set
            {
                if (stimulusShape != null)
                    stimulusShape.StimulusPoint = value;
            }
        }
    }
}
