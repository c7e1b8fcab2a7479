/*
 * Scatter shape that, on each render, creates a new Bekesy line element per non-null series, adds
 * it to the canvas and has it draw that series with the shape's transformer.
 */
using BriteMex.WpfGraph;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary {
    public class BekesyXYScatterShape : WpfXYScatterShape {

        /// <summary>
        /// Holds only the element made for the last series rendered.
        /// </summary>
        BekesyXYScatterElement XYSEe;

        public BekesyXYScatterShape(WpfXYTransformer transformer)
		: base(transformer) {
        }

        public override void Render(Canvas canvas) {

            foreach (WpfDataSeries series in GraphDataSeries) {

                if (series != null) {

                    XYSEe = new BekesyXYScatterElement() { Stroke = Brushes.Black, StrokeThickness = 1 };
                    canvas.Children.Add(XYSEe);

                    XYSEe.Render(series, transformer);
                }
            }
        }
    }
}
