/*
 * Extends the audiogram symbol graph with stimulus and masking shapes for each channel and a cross
 * that follows the mouse. After the base SetupGraph builds the graph, SetupMouseLayerStuff adds a
 * separate mouse layer that holds the cross and places two masking shapes and two stimulus shapes
 * into the base graph layer. Once the control is loaded, mouse enter, move and leave events on the
 * inner graph all go to MouseUpdate. MouseUpdate shows, hides and colours the cross from the
 * visibility flags, the Shift keys and the plot rectangle. WpfStimulusShape draws one symbol
 * element, scaled into a square, at a data point.
 */
using BriteMex.WpfGraph;
using BriteMex.WpfGraph.Shapes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfStimulusAudiogramGraph : WpfAudiogramSymbolGraph
    {
        #region Private fields
        private WpfGraphLayer    mouseMoveLayer;
        private System.Windows.Point previousMousePosition;
        #endregion

  
        /// <summary>
        /// When set, the cross keeps this x and follows only the mouse's y. The value is used
        /// directly as a canvas x coordinate of the mouse layer, not as a frequency.
        /// </summary>
        public double? MouseCrossXLocked = null;

        public WpfStimulusAudiogramGraph()
        {
            Loaded += WpfStimulusAudiogramGraph_Loaded;
        }

        /// <summary>
        /// The mouse handlers are attached here, but they do nothing until SetupGraph has created
        /// the mouse layer.
        /// </summary>
        void WpfStimulusAudiogramGraph_Loaded(object sender, RoutedEventArgs e)
        {
            MouseCrossUseCh2WhenShift = true;

            wpfGraph.MouseEnter += wpfGraph_MouseUpdate;
            wpfGraph.MouseMove  += wpfGraph_MouseUpdate;
            wpfGraph.MouseLeave += wpfGraph_MouseUpdate;
        }

        /// <summary>
        /// The readiness check is repeated because SetupMouseLayerStuff needs the graph layer and
        /// transformer, which the base creates only when ready. Without the check, that code would
        /// run on nulls.
        /// </summary>
        protected override void SetupGraph()
        {
            if (!isReadyForSetup())
                return;

            base.SetupGraph();

            SetupMouseLayerStuff();
        }

        public override double SymbolSize
        {
            get
            {
                return base.SymbolSize;
            }
            set
            {
                base.SymbolSize = value;

                if (StimulusCh1Shape != null) StimulusCh1Shape.SymbolSize = value;
                if (StimulusCh2Shape != null) StimulusCh2Shape.SymbolSize = value;

                if (MaskingCh1Shape != null)  MaskingCh1Shape.SymbolSize = value;
                if (MaskingCh2Shape != null)  MaskingCh2Shape.SymbolSize = value;
            }
        }
        
        /// <summary>
        /// Runs once per setup, after the base setup, on its own layer canvas. MaskingCh2 and then
        /// MaskingCh1 are inserted at index 0 and the stimulus shapes are appended. The graph
        /// layer's list becomes MaskingCh1, MaskingCh2, the secondary curve, the primary curve,
        /// StimulusCh2, StimulusCh1.
        /// </summary>
        protected void SetupMouseLayerStuff()
        {
            Canvas mouseMoveCanvas = wpfGraph.CreateLayerCanvas(3);
            mouseMoveCanvas.SnapsToDevicePixels = true;
            
            mouseMoveLayer = new WpfGraphLayer(mouseMoveCanvas, false, "MouseMoveLayer");
            mouseMoveLayer.Volatile = true;

            mouseCrossShape = new MouseCrossWpfShape();

            mouseMoveLayer.AddToShapes(mouseCrossShape);
            wpfGraph.Add(mouseMoveLayer);

            MaskingCh2Shape = new WpfMaskingShape(PrimaryTransformer);
            GraphLayer.InsertIntoShapes(0, MaskingCh2Shape);
            
            MaskingCh1Shape = new WpfMaskingShape(PrimaryTransformer);
            GraphLayer.InsertIntoShapes(0, MaskingCh1Shape);

            StimulusCh2Shape = new WpfStimulusShape(PrimaryTransformer);
            GraphLayer.AddToShapes(StimulusCh2Shape);

            StimulusCh1Shape = new WpfStimulusShape(PrimaryTransformer);
            GraphLayer.AddToShapes(StimulusCh1Shape);
        }
        

        #region Mouse handling

        void wpfGraph_MouseUpdate(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (mouseMoveLayer != null)
                MouseUpdate();
        }


        public bool MouseCrossUseCh2WhenShift { get; set; }

        /// <summary>
        /// Also a public entry point. It assumes setup has run, since it reads the mouse layer and
        /// both stimulus shapes without null checks.
        /// </summary>
        public virtual void MouseUpdate(bool forceUpdate = false)
        {
            System.Windows.Point p = System.Windows.Input.Mouse.GetPosition(mouseMoveLayer.LayerCanvas);

            // Avoid rendering if the cursor hasn't really moved
            if (!forceUpdate &&
                (Math.Abs(previousMousePosition.X - p.X) < 1) &&
                (Math.Abs(previousMousePosition.Y - p.Y) < 1))
            {
                return;
            }

            // previousMousePosition starts at (0, 0). A move from (100, 50) to (100.6, 50.4) is
            // skipped above and does not update it.
            previousMousePosition = p;

            // The cross shows only strictly inside the transformer's curve rectangle, so a point
            // on the border counts as outside.
            System.Windows.Rect curveRect = PrimaryTransformer.CurveRect;

            bool shiftKeyDown = (Keyboard.IsKeyDown(Key.LeftShift) ||
                                 Keyboard.IsKeyDown(Key.RightShift));

            // If cross should only be displayed if at least one stimulus is visible

            bool ch1SymbolVisible = StimulusCh1SymbolVisible && StimulusCh1Shape.Shown;
            bool ch2SymbolVisible = StimulusCh2SymbolVisible && StimulusCh2Shape.Shown;

            bool show = MouseCrossVisible;

            if (OnlyShowCrossIfStim)
                show = show && (ch1SymbolVisible || ch2SymbolVisible);
            
            // Ok to render?
            if (!show || 
                p.X <= curveRect.Left || p.Y <= curveRect.Top ||
                p.X >= curveRect.Right || p.Y >= curveRect.Bottom)
            {
                // When outside or hidden, the cross is removed by nulling its location, and the
                // inner graph gets back the control's own cursor.
                mouseCrossShape.Location = null;
                wpfGraph.Cursor = base.Cursor;
            }
            else
            {
                if (MouseCrossXLocked != null)
                {
                    // Only x is replaced; y still follows the mouse.
                    p = new Point(MouseCrossXLocked.Value, p.Y);
                }

                mouseCrossShape.Location = p;
                mouseCrossShape.AxisRect = PrimaryTransformer.CurveRect;

                // The Ch2 brush is used when Shift is held and the flag allows it, or whenever the
                // Ch1 stimulus is not visible. With Ch1 hidden and Ch2 visible, the cross gets the
                // Ch2 colour with or without Shift.
                bool ch2 = (MouseCrossUseCh2WhenShift && shiftKeyDown) ||
                           !ch1SymbolVisible;

                mouseCrossShape.Brush = ch2 ? BrushCh2 : BrushCh1;
                // The system cursor is hidden while the cross stands in for it.
                wpfGraph.Cursor = Cursors.None;
            }

            // The mouse layer is rendered on every accepted move, whether the cross was placed or
            // removed.
            mouseMoveLayer.Render(false);
        }

        #region Mouse related public Properties
        private bool stimulusMarkersVisible = false;
        /// <summary>
        /// Turning markers off clears the symbol point of both stimulus shapes, so both shapes must
        /// exist. Turning markers on again does not bring the points back.
        /// </summary>
        public bool StimulusMarkersVisible
        {
            get { return stimulusMarkersVisible; }
            set
            {
                if (stimulusMarkersVisible == value)
                    return;
                
                stimulusMarkersVisible = value;

                if (!stimulusMarkersVisible)
                {
                    StimulusCh1Shape.SymbolPoint = null; 
                    StimulusCh2Shape.SymbolPoint = null;
                }
            }
        }

        private bool mouseCrossVisible = false;
        private MouseCrossWpfShape mouseCrossShape = null;
        /// <summary>
        /// A change forces MouseUpdate past the one-pixel check, so the cross appears or disappears
        /// without waiting for a mouse move.
        /// </summary>
        public bool MouseCrossVisible
        {
            get { return mouseCrossVisible; }
            set 
            {
                if (mouseCrossVisible != value)
                {
                    mouseCrossVisible = value;
                    if (mouseMoveLayer != null)
                        MouseUpdate(true);
                }
            }
        }
        public bool OnlyShowCrossIfStim { get; set; }

        public bool StimulusCh1SymbolVisible { get; set; }
        public bool StimulusCh2SymbolVisible { get; set; }

        public WpfMaskingShape MaskingCh1Shape { get; set; }
        public WpfMaskingShape MaskingCh2Shape { get; set; }

        public WpfStimulusShape StimulusCh1Shape { get; set; }
        public WpfStimulusShape StimulusCh2Shape { get; set; }

        public System.Windows.Media.Brush BrushCh1 { get; set; }
        public System.Windows.Media.Brush BrushCh2 { get; set; }

        public System.Windows.UIElement StimulusCh1Symbol { get; set; }
        public System.Windows.UIElement StimulusCh2Symbol { get; set; }
        #endregion
        #endregion
    }






    /// <summary>
    /// Draws one symbol element at one data point through the given transformer. Nothing is drawn
    /// while SymbolPoint is null or Shown is false.
    /// </summary>
    public class WpfStimulusShape : WpfShape
    {
        private WpfXYTransformer transformer;

        public WpfStimulusShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
            Shown = true;
            SymbolSize = 10d;
        }

        public bool Shown { get; set; }

        public double SymbolSize { get; set; }

        private WpfSymbolPoint stimulusPoint = null;

         public WpfSymbolPoint SymbolPoint
         {
             get { return stimulusPoint; }
             set { stimulusPoint = value; }
         }

         #region Rendering

         System.Windows.Shapes.Rectangle rect;
         System.Windows.Media.VisualBrush symbolBrush;
 
         public override void Render(System.Windows.Controls.Canvas canvas)
         {
             if (SymbolPoint == null || !Shown)
                 return;


             RenderStimulus(canvas);
         }

         /// <summary>
         /// The side of the square is SymbolSize times the transformer's YScale times 2, so 10 and
         /// 1.5 give 30. The rectangle and brush are built on first use and then reused, and are
         /// resized only when the side changes.
         /// </summary>
         private void RenderStimulus(System.Windows.Controls.Canvas canvas)
         {
             double d = SymbolSize * transformer.YScale * 2.0;

             if (rect == null)
             {
                 rect = new System.Windows.Shapes.Rectangle();
                 symbolBrush = new System.Windows.Media.VisualBrush { Stretch = System.Windows.Media.Stretch.Uniform };

                 rect.Fill = symbolBrush;

                 rect.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                 rect.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                 rect.Height = d;
                 rect.Width = d;
             }

             canvas.Children.Add(rect);

             if (rect.Width != d) rect.Width = d;
             if (rect.Height != d) rect.Height = d;

             // The VisualBrush with Uniform stretch paints the point's symbol element inside the
             // square and keeps its proportions.
             if (symbolBrush.Visual != SymbolPoint.Symbol)
             {
                 symbolBrush.Visual = SymbolPoint.Symbol;
             }

             // Subtracting half the side centres the square on the point's canvas position.
             double x = transformer.P1_2Canvas(SymbolPoint.Point.X) - d / 2.0;
             double y = transformer.P2_2Canvas(SymbolPoint.Point.Y) - d / 2.0;

             System.Windows.Controls.Canvas.SetLeft(rect, x);
             System.Windows.Controls.Canvas.SetTop(rect, y);
         }
         #endregion
    }

}
