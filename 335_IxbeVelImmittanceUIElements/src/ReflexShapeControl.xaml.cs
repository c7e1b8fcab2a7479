/*
 * Draws a reflex shape from a ReflexShapeVM data context and overlays up to two short gray
 * vertical markers at the stimulus begin and end screen points. Markers are redrawn when the view
 * model reports new screen points or stimulus positions, and kept as they are when their position
 * has not changed. The control's width is measured from the view model's total time through its x
 * converter, and a converter change forces a new measure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexShapeControl : MeasureControl
    {
        public ReflexShapeControl()
        {
            InitializeComponent();
            // Each new data context that is a ReflexShapeVM gets both handlers attached and the
            // markers drawn at once.
            this.DataContextChanged += AudiologicalSymbolCurveShapeControl_DataContextChanged;
        }

        private void AudiologicalSymbolCurveShapeControl_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if (VM == null)
                return;

            VM.ConvertersChanged += VM_ConvertersChanged;
            VM.PropertyChanged += VM_PropertyChanged;
            UpdateStimElementsOnCanvas();
        }

        private void VM_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if ((e.PropertyName == "ScreenPoints") ||
                (e.PropertyName == "StimBeginScreen") ||
                (e.PropertyName == "StimEndScreen"))
            {
                UpdateStimElementsOnCanvas();
            }
        }

        /// <summary>
        /// The curve's menu closing clears its selection.
        /// </summary>
        private void RootGrid_OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (VM != null)
            {
                VM.ContextMenuClosingCommand.Execute(null);
            }
        }

        private ReflexShapeVM VM
        {
            get { return DataContext as ReflexShapeVM; }
        }

        private void UpdateStimElementsOnCanvas()
        {
            // Clear canvas
            if ( ( VM == null ) || ( VM.ScreenPoints.Count == 0 ) )
            {
                McClear();
                return;
            }

            // A marker is drawn only for a positive X. Index 0 of the canvas holds the begin
            // marker and index 1 the end marker.
            if (VM.StimBeginScreen.X > 0)
            {
                if ( MarkerCanvas.Children.Count == 0 )
                {
                    McAdd( CreateStimMarker( VM.StimBeginScreen.X, VM.StimBeginScreen.Y ) );
                }
                else
                {
                    var existingMarker = MarkerCanvas.Children[0] as Line;
                    // Markers start 10 above the point, so Y1 is compared with Y minus 10: a begin
                    // point at (40, 100) keeps a line with X1 40 and Y1 90; otherwise the line is
                    // replaced at the same index.
                    if ((existingMarker == null) || !Helpers.NearlyEquals( existingMarker.X1, VM.StimBeginScreen.X ) || !Helpers.NearlyEquals( existingMarker.Y1, VM.StimBeginScreen.Y - 10))
                    {
                        McRemoveAt( 0 );
                        McInsert( 0, CreateStimMarker( VM.StimBeginScreen.X, VM.StimBeginScreen.Y ) );
                    }
                }
            }

            if (VM.StimEndScreen.X > 0)
            {
                if ( MarkerCanvas.Children.Count < 2 )
                {
                    McAdd( CreateStimMarker( VM.StimEndScreen.X, VM.StimEndScreen.Y ) );
                }
                else
                {
                    var existingMarker = MarkerCanvas.Children[1] as Line;
                    if ( (existingMarker == null) || !Helpers.NearlyEquals( existingMarker.X1, VM.StimEndScreen.X ) || !Helpers.NearlyEquals( existingMarker.Y1, VM.StimEndScreen.Y - 10 ) )
                    {
                        McRemoveAt( 1 );
                        McInsert( 1, CreateStimMarker( VM.StimEndScreen.X, VM.StimEndScreen.Y ) );
                    }
                }
            }
        }

        private UIElement CreateStimMarker( double x, double y )
        {
            // The line spans 20 units vertically, from 10 above to 10 below the given point.
            return new Line { Stroke = Brushes.Gray, StrokeThickness = 1, X1 = x, X2 = x, Y1 = y - 10, Y2 = y + 10 };
        }

        private void VM_ConvertersChanged( object sender, EventArgs e )
        {
            // A new scale changes the width computed from TotalTime, so layout must measure again.
            InvalidateMeasure();
        }

        protected override Size MeasureOverride( Size constraint )
        {
            double horisontalSize = 0;
            if ( !double.IsInfinity( constraint.Width ) )
            {
                // With a finite width the converter gets that width, and without value points the
                // width stays 0.
                if ( (VM != null) && ( VM.ValuePoints.Count > 0 )  )
                {
                    horisontalSize = VM.XConverter.ConvertToView( VM.TotalTime, constraint.Width );
                }
            }
            else if (VM != null)
            {
                // Under an unbounded width the converter is used without a width.
                horisontalSize = VM.XConverter.ConvertToView( VM.TotalTime );
            }
            // Negative results are clamped so the returned size is never negative; an unbounded
            // height is measured as 0.
            if ( horisontalSize < 0 )
                horisontalSize = 0;

            double verticalSize = double.IsInfinity( constraint.Height ) ? 0 : constraint.Height;
            if ( verticalSize < 0 )
                verticalSize = 0;

            var size = new Size(horisontalSize, verticalSize );
            base.MeasureOverride( size );
            return size;
        }

        private void McRemoveAt( int index )
        {
            MarkerCanvas.Children.RemoveAt( index );
        }

        private void McInsert( int index, UIElement element )
        {
            MarkerCanvas.Children.Insert( index, element );
        }

        private void McAdd( UIElement element )
        {
            MarkerCanvas.Children.Add( element );
        }

        private void McClear()
        {
            MarkerCanvas.Children.Clear();
        }
    }
}
