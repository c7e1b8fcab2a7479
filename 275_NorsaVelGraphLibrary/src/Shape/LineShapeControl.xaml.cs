/*
 * Draws a line with symbols placed on a canvas above it, and clips the line around each symbol.
 * Changes to Symbols or SymbolSize only set a flag and invalidate arrange. The next
 * ArrangeOverride then rebuilds the canvas once, returning the old elements to a SymbolCache
 * shared by every instance and taking new ones from it. The rebuild invalidates the visual, and
 * OnRender then recomputes the line's clip from the symbols' canvas positions.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.WpfHelpers;



namespace NorsaVel.GraphLibrary.Shape {
  [ExcludeFromCodeCoverage]
  public partial class LineShapeControl : UserControl {

    static readonly SymbolCache _symbolCache = new SymbolCache();

    #region Dependancy Properties


    public static readonly DependencyProperty LineClippingAmountProperty = DependencyProperty.Register("LineClippingAmount", typeof(double), typeof(LineShapeControl),
                                                                                                        new UIPropertyMetadata(0.0));
    public double LineClippingAmount {

      get { return (double) GetValue(LineClippingAmountProperty); }
      set { SetValue(LineClippingAmountProperty, value); }
    }


    public static readonly DependencyProperty SymbolsProperty = DependencyProperty.Register("Symbols", typeof(IEnumerable<GraphSymbolPoint>), typeof(LineShapeControl),
                                                                                            new UIPropertyMetadata(null, SymbolsChanged));

    public IEnumerable<GraphSymbolPoint> Symbols {

      get { return (IEnumerable<GraphSymbolPoint>) GetValue(SymbolsProperty); }
      set { SetValue(SymbolsProperty, value); }
    }


    public static readonly DependencyProperty SymbolSizeProperty = DependencyProperty.Register("SymbolSize", typeof(double), typeof(LineShapeControl),
                                                                                     new UIPropertyMetadata(1.0d, SymbolsChanged));

    public double SymbolSize {

      get { return (double) GetValue(SymbolSizeProperty); }
      set { SetValue(SymbolSizeProperty, value); }
    }


    #endregion




    CenterXAndYConverter _centerConverter;


    public LineShapeControl() {

      InitializeComponent();
      // Overrides the registered default of 0, so clipping is on unless a caller sets it to zero
      // or less.
      LineClippingAmount = 2;
      _centerConverter = (CenterXAndYConverter) this.FindResource("centerConv");
      Unloaded += LineShapeControl_Unloaded;
      Loaded += (s, e) => UpdateSymbols();
    }



    bool _deferringUpdate = false;
    /// <summary>
    /// Several property changes before one layout pass collapse into a single rebuild here.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeBounds) {
      if( _deferringUpdate ) {
        DeferredUpdateSymbols();
      }
      return base.ArrangeOverride(arrangeBounds);
    }

    protected override void OnRender(DrawingContext drawingContext) {

      SetLineClipping();
      base.OnRender(drawingContext);
    }

    void LineShapeControl_Unloaded(object sender, RoutedEventArgs e) {

      // Returns the symbol elements to the shared cache so other controls can reuse them. The
      // clear is needed because RecycleSymbols leaves them in the canvas.
      _symbolCache.RecycleSymbols(symbolCanvas.Children);
      symbolCanvas.Children.Clear();
    }

    static void SymbolsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {

      LineShapeControl shape = sender as LineShapeControl;
      if (shape != null) {
        shape.UpdateSymbols();
      }
    }



    void SetLineClipping() {

      if (symbolCanvas.Children.Count > 0 && LineClippingAmount > 0) {

        // Starts empty and grows by union with one square per symbol.
        Geometry geoRem = new RectangleGeometry(Rect.Empty);

        for (int i = 0; i < symbolCanvas.Children.Count; i++) {

          FrameworkElement child = symbolCanvas.Children[i] as FrameworkElement;
          if (child != null) {

            // Uses the control's SymbolSize, not each point's own size, so symbols of different
            // sizes all get squares of this one size.
            double width = SymbolSize;
            double height = SymbolSize;

            // The square is enlarged by LineClippingAmount on every side: with SymbolSize 10 and
            // an amount of 2 it spans -2 to 12 on both axes before translation.
            Geometry rem = new RectangleGeometry(new Rect(-LineClippingAmount, -LineClippingAmount,
                                                            width + 2 * LineClippingAmount, height + 2 * LineClippingAmount));

            double xValue = GetDouble(child, Canvas.LeftProperty);
            double yValue = GetDouble(child, Canvas.TopProperty);

            Thickness shift = GetThickness(_centerConverter, width, height);
            Point centerForm = new Point(xValue + shift.Left, yValue + shift.Top);

            rem.Transform = new TranslateTransform(centerForm.X, centerForm.Y);

            geoRem = Geometry.Combine(geoRem, rem, GeometryCombineMode.Union, null);

          }

        }

        Geometry clip = null;
        // Falls back to ActualWidth and ActualHeight when either desired dimension is zero.
        if (linePath.DesiredSize.Width.Equals(0) || linePath.DesiredSize.Height.Equals(0)) {
          clip = new RectangleGeometry(new Rect(0, 0, linePath.ActualWidth, linePath.ActualHeight));
        } else {
          clip = new RectangleGeometry(new Rect(0, 0, linePath.DesiredSize.Width, linePath.DesiredSize.Height));
        }

        // The line stays visible everywhere in its bounds except inside the symbol squares.
        Geometry replacementGeometry = Geometry.Combine(clip, geoRem, GeometryCombineMode.Exclude, null);


        linePath.Clip = replacementGeometry;
      } else {

        // With no symbols, or a clipping amount of zero or less, any earlier clip is dropped so
        // the whole line shows.
        if (linePath.Clip != null) {
          linePath.Clip = null;
        }
      }

    }



    void UpdateSymbols() {
      if(!_deferringUpdate) {
        _deferringUpdate = true;
        InvalidateArrange();
      }
    }

    void DeferredUpdateSymbols() {

      // Cleared first so that a change raised during the rebuild schedules another pass.
      _deferringUpdate = false;

      _symbolCache.RecycleSymbols(symbolCanvas.Children);
      symbolCanvas.Children.Clear();

      var symbols = Symbols;
      if (symbols != null) {

        foreach (var symbol in symbols) {

          // Points with no symbol, or whose symbol has no inner Symbol value, are skipped, as are
          // those for which the cache finds no template.
          if (symbol.Symbol == null || symbol.Symbol.Symbol == null) {
            continue;
          }

          object symSymbol = symbol.Symbol.Symbol;

          FrameworkElement symbolControl = _symbolCache.GetSymbol(this, symSymbol);
          if (symbolControl == null) {
            continue;
          }

          // Left and Top are the point plus its offsets, and the negative half-size margin centers
          // the element there: ViewX 100, HorOffSet 5 and SymbolSize 20 give Left 105 and an
          // element spanning 95 to 115.
          symbolControl.SetValue(Canvas.LeftProperty, symbol.ViewX + symbol.HorOffSet);
          symbolControl.SetValue(Canvas.TopProperty, symbol.ViewY + symbol.VerOffSet);

          symbolControl.Margin = new Thickness(-symbol.SymbolSize / 2.0, -symbol.SymbolSize / 2.0, 0, 0);
          symbolControl.Width = symbol.SymbolSize;
          symbolControl.Height = symbol.SymbolSize;

          symbolCanvas.Children.Add(symbolControl);
        }
        // Forces OnRender so the clip is rebuilt for the new symbols.
        InvalidateVisual();
      }
    }


    /// <summary>
    /// Yields 0 when the property value is null.
    /// </summary>
    double GetDouble(DependencyObject dpObj, DependencyProperty dp) {
      double value = 0.0;
      object dyn = dpObj.GetValue(dp);
      if (dyn != null) {
        value = (double) dyn;
      }
      return value;
    }


    Thickness GetThickness(CenterXAndYConverter converter, double width, double height) {

      // Zero thickness stands when the converter returns null.
      Thickness thick = new Thickness(0.0d, 0.0d, 0.0d, 0.0d);
      var dyn = _centerConverter.Convert(new object[] { width, height }, typeof(Thickness), null, null);
      if (dyn != null) {
        thick = (Thickness) dyn;
      }
      return thick;
    }



  }


}
