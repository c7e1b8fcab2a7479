/*
 * Pediatric audiogram graph that adds a shape for pediatric response symbols to the stimulus
 * audiogram graph. The constructor turns on showing the cross only with a stimulus and adjusts the
 * axis and gradient margins through the virtual SetupMargins. SetupGraph, once the graph is ready,
 * creates the response shape with the primary transformer, copies the current symbol size into it
 * and inserts it into the graph layer. After that, SymbolSize changes are forwarded to the shape,
 * and UiResponseDataSeries exposes its list of response groups.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UILibrary {
    public class PediatricAudiogramGraphWResponses : WpfStimulusAudiogramGraph {
        protected PediatricResponseShape pediatricResponseShape;

        public PediatricAudiogramGraphWResponses() : base() {
            OnlyShowCrossIfStim = true;
            // Called from the constructor, so an override in a derived class runs before that
            // class's own constructor body.
            SetupMargins();
        }

        protected virtual void SetupMargins() {
            Thickness AxisThickness = wpfGraph.AxisThickness;
            Thickness gradientMargin = gradient.Margin;

            var marginDeltaLeft = 2.0;
            // The right axis thickness ends at exactly 3: a right thickness of 10 gives a delta of
            // -7, and the gradient's right margin shrinks by the same 7.
            var marginDeltaRight = 3.0 - AxisThickness.Right;
            wpfGraph.AxisThickness = new Thickness(AxisThickness.Left + marginDeltaLeft, 
                                                   AxisThickness.Top, 
                                                   AxisThickness.Right + marginDeltaRight, 
                                                   AxisThickness.Bottom);
            gradient.Margin = new Thickness(gradientMargin.Left + marginDeltaLeft, 
                                            gradientMargin.Top, 
                                            gradientMargin.Right + marginDeltaRight, 
                                            gradientMargin.Bottom);
        }

		protected override void SetupGraph() {

			if (!isReadyForSetup()) {
				return;
			}

			base.SetupGraph();

			pediatricResponseShape = new PediatricResponseShape(PrimaryTransformer);
			pediatricResponseShape.SymbolSize = base.SymbolSize;

			// Inserted at position 2 of the layer's shape list instead of appended.
			GraphLayer.InsertIntoShapes(2, pediatricResponseShape);
		}

        public override double SymbolSize {
			get { return base.SymbolSize; }
			set {
                base.SymbolSize = value;
                // The response shape exists only after setup, so a size set earlier is passed on
                // to it by SetupGraph.
                if (pediatricResponseShape!=null) {
                    pediatricResponseShape.SymbolSize = value;
                }
			}
        }

		/// <summary>
		/// Throws NullReferenceException if read before SetupGraph has created the shape.
		/// </summary>
		public List<UiPediatricResponse> UiResponseDataSeries {
			get { return pediatricResponseShape.Series; }
		}
	}
}
