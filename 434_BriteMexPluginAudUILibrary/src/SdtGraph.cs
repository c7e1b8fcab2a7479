/*
 * Draws a one-column audiogram whose x axis has a single tick, labelled from StringResource.SDT,
 * at the geometric middle of the x range. The y axis keeps its usual ticks. SetupMargins hides the
 * unit labels and moves the axis and gradient margins by the same amounts, so the two stay lined
 * up. SetupGraph builds, in order, the log-x transformer, the background axis layer, the curve
 * layer and the response shape, then raises OnGraphInitialized. MouseUpdate locks the mouse cross
 * to that same column, so it relies on SetupGraph having set PrimaryTransformer and
 * PseudoFrequency first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class SdtGraph : PediatricAudiogramGraphWResponses
    {
        public SdtGraph()
        {
            this.StimulusCh1SymbolVisible = false;
        }

        protected override void SetupMargins()
        {
            this.xUnit.Visibility = System.Windows.Visibility.Hidden;
            this.yUnit.Visibility = System.Windows.Visibility.Hidden;
            this.Y2UnitLabel.Visibility = System.Windows.Visibility.Hidden;
            Thickness aT = this.wpfGraph.AxisThickness;
            Thickness grT = this.gradient.Margin;
            // The shift sets the left axis thickness to exactly 3 whatever it was before: a Left
            // of 40 gives a shift of -37 and a new Left of 3. The gradient's left margin moves by
            // the same -37. Both right edges gain 8.
            double shift = 3 - aT.Left;
            double right = 8;
            this.wpfGraph.AxisThickness = new Thickness(aT.Left + shift, aT.Top, aT.Right + right, aT.Bottom);
            this.gradient.Margin = new Thickness(grT.Left + shift, grT.Top, grT.Right + right, grT.Bottom);
        }

        /// <summary>
        /// Only SetupGraph sets this, so it stays 0 until the graph has been set up.
        /// </summary>
        public double PseudoFrequency
        {
            get;
            private set;
        }

        protected override void SetupGraph()
        {
            if (!this.isReadyForSetup())
            {
                return;
            }
            
            // Pads both ranges by 3 units on each side, so points at xmin, xmax, ymin or ymax do
            // not sit on the border.
            double Y1Min = this.ymin - 3;
            double Y1Max = this.ymax + 3;
            double xMin = this.xmin - 3;
            double xMax = this.xmax + 3;
            // This is the geometric mean of xmin and xmax, cut to an integer. For 125 and 8000 it
            // is sqrt(1,000,000) = 1000, the visual centre of a log axis. Both bounds must be
            // positive for Math.Log to give a finite value.
            PseudoFrequency = (int)Math.Exp(0.5 * (Math.Log(this.xmax) + Math.Log(this.xmin)));
            PrimaryTransformer = new WpfXYLogXTransformer(xMin, xMax, Y1Min, Y1Max, 2);
            PrimaryTransformer.YInverse = true;

            wpfGraph.Add(PrimaryTransformer);

            // Primary and secondary label dictionaries and the tick list all hold only
            // PseudoFrequency. The primary label is a blank, so the secondary SDT label is the
            // only text under the tick.
            WpfXYAxisShape xyAxis = new WpfXYAxisShape(PrimaryTransformer, null)
            {
                XAxisPrimValues = new Dictionary<double, object>() { { this.PseudoFrequency, " " } },
                XAxisSecondaryValues = new Dictionary<double, object>() { { this.PseudoFrequency, StringResource.SDT } },
                XTickValues = new List<double>(){
                     this.PseudoFrequency,
                },
                YTickValues = LinqUtil.GetListFrom(this.ymin, this.ymax, 10),
                YSpecialTickValues = 0 >= this.ymin && this.ymax >= 0 ? new List<double>() { 0 } : new List<double>(),  // If 0 is in the range, draw special tick at 0.
                XTickStroke = WpfAudiogramSymbolGraph.lightGrayBrush,
                XTickStrokeThickness = 1,
                XMinorTickStroke = WpfAudiogramSymbolGraph.lightGrayBrush,
                XMinorTickStrokeThickness = 1,
                XMinorTickStrokeDashArray = new System.Windows.Media.DoubleCollection() { 1.00001, 1.00001 },
                YTickStroke = WpfAudiogramSymbolGraph.lightGrayBrush,
                YTickStrokeThickness = 1,
                YMinorTickStroke = WpfAudiogramSymbolGraph.lightGrayBrush,
                YMinorTickStrokeThickness = 1,
                YMinorTickStrokeDashArray = new System.Windows.Media.DoubleCollection() { 1.00001, 1.00001 },
                YSpecialTickStroke = Brushes.DarkGray,
                YSpecialTickStrokeThickness = 2,
                BorderStroke = Brushes.Black,
                BorderThickness = new Thickness(1),
                XFontSize = 15,
                YFontSize = 15
            };
            // Y labels come from the tick list already set above, so this must follow the
            // initializer.
            xyAxis.YAxisSecondaryValues = WpfAudiogramSymbolGraph.YAxisString(xyAxis.YTickValues);
            WpfGraphLayer backLayer = BriteMex.WpfGraph.WpfGraphLayer.GetAxisLayer(this.wpfGraph.BackGroundCanvas);
            this.wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;
            backLayer.AddToShapes(xyAxis);
            wpfGraph.Add(backLayer);

            // Measures and arranges the new canvas at the grid's current ActualWidth and
            // ActualHeight straight away, rather than waiting for a layout pass.
            Canvas cs = this.wpfGraph.CreateLayerCanvas(2);
            this.GraphLayer = WpfGraphLayer.GetGraphLayer(cs);
            this.GraphLayer.Volatile = true;
            this.GraphLayer.ClipCurve = true;
            cs.Measure(new Size(this.GraphGrid.ActualWidth, this.GraphGrid.ActualHeight));
            cs.Arrange(new Rect(new Size(this.GraphGrid.ActualWidth, this.GraphGrid.ActualHeight)));
            // false means CurveShape draws symbols with no connecting lines.
            this.CurveShape = new WpfAudiogramShape(PrimaryTransformer, false)
            {
                SymbolSize = this.SymbolSize
            };
            this.GraphLayer.AddToShapes(CurveShape);
            wpfGraph.Add(this.GraphLayer);
            this.SetupMouseLayerStuff();
            wpfGraph.Refresh(false);

            // The response shape is inserted at index 0, ahead of CurveShape in the layer's shape
            // list.
            this.pediatricResponseShape = new PediatricResponseShape(PrimaryTransformer);
            this.GraphLayer.InsertIntoShapes(0, this.pediatricResponseShape);

            OnGraphInitialized(this, EventArgs.Empty);
        }

        public override void MouseUpdate(bool forceUpdate = false)
        {
            // Converts PseudoFrequency to a canvas x and locks the cross there before the base
            // update runs.
            this.MouseCrossXLocked = ((WpfXYTransformer)this.PrimaryTransformer).P1_2Canvas(PseudoFrequency);
            base.MouseUpdate(forceUpdate);
        }
    }
}
