/*
 * Draws a light gray circle centered on one stimulus point, sized from SymbolSize in Y data units
 * converted with the transformer's Y scale. The ellipse and a visual brush are created on the
 * first render and reused. Later renders only adjust the size and the brush's visual before
 * positioning. Nothing is drawn while SymbolPoint is null or Shown is false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary {
	public class WpfMaskingShape : WpfShape {

        WpfXYTransformer transformer;
        WpfSymbolPoint stimulusPoint;
        Ellipse ellipse;
        VisualBrush symbolBrush;


		public WpfMaskingShape(WpfXYTransformer transformer) {
			this.transformer = transformer;
            Shown = true;
            // Defaults to shown, with a size of 10 Y data units.
            SymbolSize = 10;
        }

		public double SymbolSize { get; set; }

        public WpfSymbolPoint SymbolPoint { get { return stimulusPoint; } set { stimulusPoint = value; } }

        public bool Shown { get; set; }


		override public void Render(Canvas canvas) {

            if (SymbolPoint == null || !Shown) {
                return;
            }

            RenderMasking(canvas);
		}

		private void RenderMasking(Canvas canvas) {
			double SymbolSizePixel = SymbolSize * transformer.YScale;
            // Created once; the size set here is corrected on every later render below.
            if (ellipse == null) {
                ellipse = new Ellipse() { Height = SymbolSizePixel, Width = SymbolSizePixel, Fill = Brushes.LightGray,
                                          HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top};
                symbolBrush = new VisualBrush() { Stretch=Stretch.Uniform};
            }

            // The same ellipse instance is added to the canvas on every render.
            canvas.Children.Add(ellipse);
            // Updated only when the pixel size changed, for example after the Y scale changes.
            if (ellipse.Width != SymbolSizePixel) {
                ellipse.Width = SymbolSizePixel;
            }
            if (ellipse.Height != SymbolSizePixel) {
                ellipse.Height = SymbolSizePixel;
            }
            if (symbolBrush.Visual != SymbolPoint.Symbol) {
                symbolBrush.Visual = SymbolPoint.Symbol;
            }
            // Offsets by half the size to center the circle: 30 pixels at canvas X 200 gives a
            // left edge of 185.
            double fl = transformer.P1_2Canvas(stimulusPoint.Point.X) - SymbolSizePixel / 2.0;
            double ft = transformer.P2_2Canvas(stimulusPoint.Point.Y) - SymbolSizePixel / 2.0;
            Canvas.SetLeft(ellipse, fl);
            Canvas.SetTop(ellipse, ft);
		}
	}
}
