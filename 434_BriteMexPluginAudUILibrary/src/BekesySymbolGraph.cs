/*
 * Audiogram graph that, once set up, adds a Bekesy scatter shape to its graph layer on top of the
 * dot-stimulus graph. It clears that shape's points along with the base curves, and exposes the
 * shape and the graph's axis thickness.
 */
using System.Collections.Generic;
using System.Windows;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary {
	public class BekesySymbolGraph : WpfAudiogramGraphWithDotStimulus {
	
		private BekesyXYScatterShape bekesyShape;

		protected override void SetupGraph() {

            if (!isReadyForSetup()) {
				return;
			}

			base.SetupGraph();

		    // Made after base.SetupGraph so it is built with the graph's primary transformer.
		    bekesyShape = new BekesyXYScatterShape(this.PrimaryTransformer);

		    GraphLayer.AddToShapes(bekesyShape);
		}

		public override void ClearAllCurves() {
			
            base.ClearAllCurves();

            // Before setup the shape is null, so only the base curves are cleared.
            if (bekesyShape==null) {
                return;
            }

		    // Points are emptied in place, so the series stay attached to the shape; each series'
		    // Points must be a List<SymbolPoint> for the cast.
		    foreach(WpfDataSeries series in bekesyShape.GraphDataSeries) {
		        ((List<SymbolPoint>)series.Points).Clear();
		    }
        }

		public WpfXYScatterShape BekesyShape {
			get { return bekesyShape; }
		}

		public Thickness AxisThickness {
			get { return wpfGraph.AxisThickness; }
			set {
                wpfGraph.AxisThickness = value;
			}
		}
	}
}
