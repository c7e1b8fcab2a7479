/*
 * Holds pediatric response data and draws it on an audiogram. UiPediatricResponse groups the
 * responses shown at one frequency and intensity. PediatricResponseShape.Render turns each
 * non-empty group into a PediatricResponseTwoLinePanel of symbol elements, scales it from a
 * 42-pixel base to the symbol size in pixels, and adds it to the canvas. The panel's size is known
 * only after layout, so a SizeChanged handler then centers it on the group's canvas point. The
 * three symbol geometries are parsed from path markup once and cached in static fields, and the
 * static CreateUIElement builds a symbol without a shape instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary {
    /// <summary>
    /// Render reads Frequency as X and Intensity as Y and stores the panel it creates in Panel.
    /// </summary>
    public class UiPediatricResponse {
        public enum ResponseType {
            Positive,
            Negative,
            Uncertain,
            // Names 431's pediatric legend uses
            Response = Positive, NoResponse = Negative, Questionable = Uncertain
        }

        /// <summary>
        /// A new group sits at 250 on the X axis and -10 on the Y axis, with a transparent
        /// background and no responses.
        /// </summary>
        public UiPediatricResponse() {
            Background = Brushes.Transparent;
            Intensity = -10;
            Frequency = 250;
            Responses = new List<Desc>();
        }

        public Brush Background {
            get;
            set;
        }

        public int Intensity {
            get;
            set;
        }

        public int Frequency {
            get;
            set;
        }

        /// <summary>
        /// The setter is private, so callers add to the list rather than replace it; it is not null
        /// after construction.
        /// </summary>
        public List<Desc> Responses { get; private set; }

        public object DataRef { get; set; }

        public PediatricResponseTwoLinePanel Panel { get; set; }

        /// <summary>
        /// One symbol: Type picks the geometry, Brush colors it, and Masked draws a frame around
        /// it.
        /// </summary>
        public class Desc {
            public ResponseType Type;
            public bool Masked;
            public Brush Brush;
        }
    }

	public class PediatricResponseShape : WpfShape {

        /// <summary>
        /// Groups with a null or empty Responses list are skipped by Render.
        /// </summary>
        public List<UiPediatricResponse> Series { get; set; }

        /// <summary>
        /// Path markup parsed only on first use by the matching static property.
        /// </summary>
        const string PositiveSymStr = @"F1 M 2.90672,9.45612L -1.34408e-005,5.2738C -0.24377,4.92737 -0.157917,4.45215 0.191623,4.20984C 0.538075,3.96613 1.01487,4.05194 1.25713,4.39844L 3.43564,7.52899L 7.12272,0.331177C 7.31435,-0.0474854 7.77735,-0.196228 8.15295,0C 8.53164,0.193176 8.68032,0.651611 8.48714,1.02716L 4.21753,9.36261C 4.09486,9.60486 3.85568,9.76117 3.53529,9.78265C 3.28541,9.78265 3.05082,9.65851 2.90672,9.45612 Z ";

        const string NegativeSymStr = @"M 0.768581,5.80695C 0.34514,5.80695 -1.52588e-005,5.46173 -1.52588e-005,5.03986C -1.52588e-005,4.61639 0.34514,4.27277 0.768581,4.27277L 10.5583,4.27277C 10.9787,4.27277 11.3239,4.61639 11.3239,5.03986C 11.3239,5.46173 10.9787,5.80695 10.5583,5.80695L 0.768581,5.80695 Z M 4.48564,1.17676C 4.48868,0.515503 5.01644,6.10352e-005 5.66541,6.10352e-005C 6.31438,6.10352e-005 6.83601,0.535461 6.83601,1.17676C 6.83601,1.81805 6.31438,2.34894 5.66541,2.34894L 5.65928,2.34894C 5.01339,2.34894 4.48868,1.83185 4.48564,1.17676 Z M 4.48564,8.89795C 4.48868,8.24133 5.01644,7.72278 5.66541,7.72583C 6.31438,7.72583 6.83601,8.25665 6.83601,8.90259C 6.83601,9.54388 6.31438,10.0747 5.66541,10.0747L 5.65928,10.0747C 5.01339,10.0747 4.48868,9.55768 4.48564,8.90259";
       
        const string UncertainSymStr = @"M 2.02226,7.06335C 1.98394,5.9917 2.56656,5.09937 3.50029,4.44318C 4.58884,3.62903 4.98594,3.38068 4.96755,2.78119C 4.93536,2.07745 4.72836,1.94867 4.33739,1.73706C 3.94184,1.55768 3.37148,1.52856 3.07713,1.53162C 2.59875,1.51935 1.54548,1.76776 1.0855,2.26758C 0.788061,2.56659 0.300516,2.56659 -9.53674e-006,2.27063C -0.298944,1.97015 -0.298944,1.48407 -9.53674e-006,1.18518C 0.970537,0.242249 2.26454,0.0153198 3.07713,0C 3.42823,0.00457764 4.1887,0.00305176 4.95679,0.33728C 5.73414,0.639343 6.52984,1.5163 6.49919,2.78119C 6.48384,4.34808 5.29872,4.99817 4.4248,5.66663C 3.63981,6.30902 3.59532,6.41638 3.557,7.06335C 3.557,7.48499 3.21052,7.82996 2.7904,7.82996C 2.3657,7.82996 2.02226,7.48499 2.02226,7.06335 Z M 1.7317,9.84521C 1.7317,9.26721 2.19931,8.80115 2.7758,8.80115C 3.35688,8.8042 3.81532,9.28107 3.8199,9.84521C 3.81532,10.4064 3.35688,10.8863 2.7758,10.8893C 2.19931,10.8893 1.7317,10.4217 1.7317,9.84521 Z ";
                
        /// <summary>
        /// Shared by all instances; elements get clones, so these cached geometries are never given
        /// a transform.
        /// </summary>
        static Geometry positiveSymbol;
        static Geometry negativeSymbol;
        static Geometry uncertainSymbol;

        readonly WpfXYTransformer transformer;

        /// <summary>
        /// Pixel height that a scale of 1 corresponds to; the panel is capped at 1.7 times this
        /// wide (71.4) and this high.
        /// </summary>
        const double MinResSymbolSize = 42;


		public PediatricResponseShape(WpfXYTransformer transformer) {

			this.transformer = transformer;
            Series = new List<UiPediatricResponse>();
		}

        /// <summary>
        /// Builds one symbol as a grid 12.75 × scale on each side, holding the filled path and a
        /// frame rectangle over it. The frame is always added but stroked only when masked. With
        /// useGradientBrush it gets a diagonal gradient instead, which needs brush to be a
        /// SolidColorBrush.
        /// </summary>
        public static FrameworkElement CreateUIElement(UiPediatricResponse.ResponseType type, Brush brush, bool masked, bool useGradientBrush, int scale=1) {
            Grid rootGrid = new Grid() {Width = 12.75*scale, Height = 12.75*scale };
            Path path = GetPath(GetGeometry(type), brush);
            // The transform goes on the clone from GetPath, so the cached geometry is unchanged;
            // scale 2 gives a 25.5 grid and a doubled path.
            path.Data.Transform = new ScaleTransform(scale, scale);
            rootGrid.Children.Add(path);
            var surroundingMask = new Rectangle() { 
                Fill = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Stroke = masked ? brush : Brushes.Transparent,  
                StrokeThickness = 0.8,  
                Margin = new Thickness(0.4) 
            };
            if (masked) {
                if(useGradientBrush) {
                    LinearGradientBrush frameBrush = new LinearGradientBrush();
                    frameBrush.StartPoint = new Point(0, 0);
                    frameBrush.EndPoint = new Point(1, 1);

                    Color startColor = ((SolidColorBrush)brush).Color;
                    Color midColor = startColor;
                    Color endColor = startColor;

                    // Alpha runs from 150 at the top-left, through 200 at 60% of the diagonal, to
                    // the brush's own alpha at the bottom-right.
                    midColor.A = 150;
                    endColor.A = 200;

                    frameBrush.GradientStops.Add(new GradientStop(midColor, 0.0));
                    frameBrush.GradientStops.Add(new GradientStop(endColor, 0.6));
                    frameBrush.GradientStops.Add(new GradientStop(startColor, 1.0));
 
                    surroundingMask.Stroke = frameBrush;
                }
            }
            rootGrid.Children.Add(surroundingMask);
            rootGrid.SnapsToDevicePixels = false;
            return rootGrid;
        }

        /// <summary>
        /// Builds a flattened geometry of the text placed at the origin, using an extra-condensed,
        /// normal-weight typeface and invariant culture.
        /// </summary>
        static PathGeometry GetTextPath(string text, FontFamily fontFamily, FontStyle fontStyle, double fontSize, Brush brush) {
            Typeface typeface = new Typeface(fontFamily, fontStyle, FontWeights.Normal, FontStretches.ExtraCondensed);
            var formattedText = new FormattedText(text, System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, fontSize, brush, null, TextFormattingMode.Display);
            Geometry pg = formattedText.BuildGeometry(new Point(0, 0));
            PathGeometry flatPG = pg.GetFlattenedPathGeometry();
            string pdata = flatPG.ToString();

            return flatPG;
        }

        /// <summary>
        /// Uses a copy so each element owns its geometry; a zero stroke leaves only the fill,
        /// centered with a 0.5 margin.
        /// </summary>
        static Path GetPath(Geometry pg, Brush foreground) {
           return new Path() {
                Data=pg.Clone(),
                Fill = foreground,
                Stroke = foreground,
                StrokeThickness = 0.0,
                Margin = new Thickness(0.5),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// Parsed on first read and kept for later reads.
        /// </summary>
        public static Geometry PositiveSymbol {
            get {
                if (positiveSymbol == null) {
                    positiveSymbol = Geometry.Parse(PositiveSymStr);
                }
                return positiveSymbol;
            }
        }

        public static Geometry NegativeSymbol {
            get {
                if (negativeSymbol == null) {
                    negativeSymbol = Geometry.Parse(NegativeSymStr);
                }
                return negativeSymbol;
            }
        }

        public static Geometry UncertainSymbol {
            get {
                if (uncertainSymbol == null) {
                    uncertainSymbol = Geometry.Parse(UncertainSymStr);
                }
                return uncertainSymbol;
            }
        }

        /// <summary>
        /// Names such as Response share values with Positive, so they hit the same cases; any other
        /// value, for example a cast integer, throws ArgumentException.
        /// </summary>
        public static Geometry GetGeometry(UiPediatricResponse.ResponseType type) {
            switch (type) {
                case UiPediatricResponse.ResponseType.Positive :
                    return PositiveSymbol;
                case UiPediatricResponse.ResponseType.Negative:
                    return NegativeSymbol;
                case UiPediatricResponse.ResponseType.Uncertain:
                    return UncertainSymbol;
            }
            throw new ArgumentException("GetGeometry says Unknown PediatricResponse.ResponseType: " + type);
        }


        /// <summary>
        /// Each call builds new panels and subscribes a new handler for every non-empty group.
        /// Nothing is drawn without a transformer or with a NaN symbol size.
        /// </summary>
        public override void Render(Canvas canvas) {

            if (double.IsNaN(SymbolSize) || transformer == null) {
                return;
            }

            // SymbolSize is in Y data units: 10 with a YScale of 2.1 gives 21 pixels.
            var symbolSizePixel = SymbolSize * transformer.YScale;

            foreach (var responses in Series) {
                if (responses.Responses == null || responses.Responses.Count == 0) {
                    continue;
                }
                var panel = new PediatricResponseTwoLinePanel() {
                    MaxWidth = 1.7*MinResSymbolSize, MaxHeight = MinResSymbolSize,
                    Background = responses.Background,
                    ClipToBounds = true
                };

                foreach (var response in responses.Responses) {
                    // Symbols are added in list order, and the panel places them in rows.
                    panel.Children.Add(CreateUIElement(response.Type, response.Brush, response.Masked, false));
                }

                // With 21 pixels the scale is 21 / 42 = 0.5, so the panel draws at half its
                // laid-out size.
                var scale = symbolSizePixel / MinResSymbolSize;
                panel.RenderTransform = new ScaleTransform(scale, scale);

                var point = transformer.Data2Canvas(new Point(responses.Frequency, responses.Intensity));

                // The canvas point is kept in Tag for tb_SizeChanged.
                panel.Tag = point;
                panel.SizeChanged += tb_SizeChanged;

                canvas.Children.Add(panel);

                responses.Panel = panel;
            }
        }

        /// <summary>
        /// Centers the panel on its stored point using its scaled size. The scale grows from the
        /// top-left corner, so each half-size is multiplied by the scale: ActualWidth 40, scale 0.5
        /// and point X 100 give a left of 90 and a right of 110.
        /// </summary>
        void tb_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (sender == null) {
                return;
            }

            var tb = (PediatricResponseTwoLinePanel)sender;
            var point = (Point) tb.Tag;

            // Only ScaleX is read; Render sets both axes to the same value.
            var scale = ((ScaleTransform) tb.RenderTransform).ScaleX;
            var scaledHalfWidth = tb.ActualWidth * scale / 2;
            var scaledHalfHeight = tb.ActualHeight * scale / 2;

            var left = point.X - scaledHalfWidth;
            var top = point.Y - scaledHalfHeight;
            Canvas.SetLeft(tb, left);
            Canvas.SetTop(tb, top);
            var right = point.X + scaledHalfWidth;
            var bottom = point.Y + scaledHalfHeight;
            Canvas.SetRight(tb, right);
            Canvas.SetBottom(tb, bottom);
        }

		/// <summary>
		/// Size in Y data units, converted to pixels with the transformer's YScale in Render.
		/// </summary>
		public double SymbolSize { get; set; }
    }
}
