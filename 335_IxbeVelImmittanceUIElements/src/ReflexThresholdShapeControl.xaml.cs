/*
 * Draws gray vertical stimulus onset and offset markers for a ReflexShapeVM data context and sizes
 * itself to the curve's total time. When the DataContext changes it subscribes to the view model's
 * PropertyChanged and redraws the markers, and later changes to ScreenPoints, StimBeginScreen or
 * StimEndScreen redraw them again. When both markers are present, markerCanvas holds the onset
 * line at index 0 and the offset line at index 1, and a line is replaced only when its position
 * differs. Measuring converts TotalTime to a width through the view model's XConverter.
 */
using NorsaVel.GraphLibrary.GraphALaCarte;
using NorsaVel.MeasureControls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxbeVel.Immittance.UIElements
{
    [ExcludeFromCodeCoverage]
    public partial class ReflexThresholdShapeControl : MeasureControl
    {
        public ReflexThresholdShapeControl()
        {
            InitializeComponent();

            DataContextChanged += AudiologicalSymbolCurveShapeControl_DataContextChanged;
        }

        /// <summary>
        /// A DataContext that is not a ReflexShapeVM makes VM null, so nothing is subscribed or
        /// drawn.
        /// </summary>
        private void AudiologicalSymbolCurveShapeControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            if (VM == null)
                return;

            VM.PropertyChanged += VM_PropertyChanged;

            AddStimElementsToCanvas();
        }

        /// <summary>
        /// Only these three names redraw; changes such as IsSelected leave the canvas alone.
        /// </summary>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ScreenPoints":
                case "StimBeginScreen":
                case "StimEndScreen":
                    AddStimElementsToCanvas();
                    break;
            }
        }

        #region IxbeVel.PureTone.UIElement.AudiologicalSymbolCurveShapeControl Members

        /// <summary>
        /// The curve's menu closing clears its selection.
        /// </summary>
        private void Grid_OnContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            if (VM != null)
            {
                VM.ContextMenuClosingCommand.Execute(null);
            }
        }

        /// <summary>
        /// Null for any other DataContext, so every caller checks it first.
        /// </summary>
        private ReflexShapeVM VM { get { return DataContext as ReflexShapeVM; } }

        private void AddStimElementsToCanvas()
        {
            if (VM == null)
                return;

            // A missing marker leaves the slot order unknown, so the markers are rebuilt from scratch.
            if (VM.StimBeginScreen.X <= 0 || VM.StimEndScreen.X <= 0)
                markerCanvas.Children.Clear();

            // An empty curve adds or moves no marker.
            if (VM.ScreenPoints.Count == 0)
                return;

            // The onset is appended to an empty canvas; otherwise the existing Line is kept when
            // its X1 and Y1 (stored as y - 10) match. Example: StimBeginScreen (120, 80) matches a
            // Line with X1 120 and Y1 70.
            if (VM.StimBeginScreen.X > 0)
            {
                if (markerCanvas.Children.Count < 1)
                    markerCanvas.Children.Add(CreateStimMarker(VM.StimBeginScreen.X, VM.StimBeginScreen.Y));
                else
                {
                    var s = markerCanvas.Children[0] as System.Windows.Shapes.Line;
                    if (s == null || !Helpers.NearlyEquals(s.X1, VM.StimBeginScreen.X) || !Helpers.NearlyEquals(s.Y1, VM.StimBeginScreen.Y - 10))
                    {
                        markerCanvas.Children.RemoveAt(0);
                        markerCanvas.Children.Insert(0, CreateStimMarker(VM.StimBeginScreen.X, VM.StimBeginScreen.Y));
                    }
                }
            }
            // When the onset is at x 0 or less the canvas was cleared above, so the offset is
            // appended at index 0 instead of 1.
            if (VM.StimEndScreen.X > 0)
            {
                if (markerCanvas.Children.Count < 2)
                    markerCanvas.Children.Add(CreateStimMarker(VM.StimEndScreen.X, VM.StimEndScreen.Y));
                else
                {
                    var s = markerCanvas.Children[1] as System.Windows.Shapes.Line;
                    if (s == null || !Helpers.NearlyEquals(s.X1, VM.StimEndScreen.X) || !Helpers.NearlyEquals(s.Y1, VM.StimEndScreen.Y - 10))
                    {
                        markerCanvas.Children.RemoveAt(1);
                        markerCanvas.Children.Insert(1, CreateStimMarker(VM.StimEndScreen.X, VM.StimEndScreen.Y));
                    }
                }
            }
        }

        /// <summary>
        /// A 20-pixel gray line centered on (x, y); the y - 10 start is what the Y1 comparisons
        /// above expect.
        /// </summary>
        private UIElement CreateStimMarker(double x, double y)
        {
            return new System.Windows.Shapes.Line
            {
                Stroke = Brushes.Gray,
                StrokeThickness = 1,
                X1 = x,
                X2 = x,
                Y1 = y - 10,
                Y2 = y + 10
            };
        }
        #endregion IxbeVel.PureTone.UIElement.AudiologicalSymbolCurveShapeControl Members

        /// <summary>
        /// Width is TotalTime converted through XConverter, using the constraint width when it is
        /// finite; a null VM, no value points or a NaN time give 0, and negatives clamp to 0.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var width = 0.0;

            if (VM != null && (VM.ValuePoints.Count > 0))
            {
                var time = VM.TotalTime;

                if (!double.IsNaN(time))
                {
                    if (!double.IsInfinity(constraint.Width))
                        width = VM.XConverter.ConvertToView(time, constraint.Width);
                    else
                        width = VM.XConverter.ConvertToView(time);
                }
            }

            if (width < 0)
                width = 0;

            // WPF does not accept an infinite desired size, so an unbounded height becomes 0.
            var height = double.IsInfinity(constraint.Height) ? 0 : constraint.Height;

            if (height < 0)
                height = 0;

            var newSize = new Size(width, height);

            base.MeasureOverride(newSize);

            return newSize;
        }
    }
}
