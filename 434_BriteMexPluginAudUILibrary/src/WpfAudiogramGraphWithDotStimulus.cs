/*
 * Extends the symbol audiogram with one more shape that marks a stimulus position as a dot.
 * SetupGraph lets the base class build the layers first, then adds the stimulus shape to
 * GraphLayer. Until that has happened, StimSymbolSizePx reads 0, its setter does nothing, and
 * StimulusShape is null.
 */
using System;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    /** \brief Audiogram Graph. The audiogram data points are represented as symbols
     * */
    public class WpfAudiogramGraphWithDotStimulus : WpfAudiogramSymbolGraph
    {
        private WpfAudiogramWithDotStimulusShape stimulusShape;

        protected override void SetupGraph()
        {
            if (!this.isReadyForSetup())
            {
                return;
            }

            base.SetupGraph();

            // The null check means repeated SetupGraph calls add the shape to the layer only once.
            if (this.stimulusShape == null)
            {
                this.stimulusShape = new WpfAudiogramWithDotStimulusShape(this.PrimaryTransformer);
                this.GraphLayer.AddToShapes(stimulusShape);
            }
            this.OnGraphInitialized(this, EventArgs.Empty);

        }

        public double StimSymbolSizePx
        {
            get
            {
                // Before setup the getter returns 0 and the setter's value is dropped, so sizes
                // set too early are not kept.
                return this.stimulusShape == null ? 0 : stimulusShape.SymbolSizePx;
            }
            set
            {
                if (this.stimulusShape != null)
                {
                    this.stimulusShape.SymbolSizePx = value;
                }
            }
        }

        public WpfAudiogramWithDotStimulusShape StimulusShape
        {
            get
            {
                return stimulusShape;
            }
        }

    }

}
