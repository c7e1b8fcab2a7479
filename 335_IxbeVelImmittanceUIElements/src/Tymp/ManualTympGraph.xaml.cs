using System.Windows;
using System.Windows.Input;
using NorsaVel.GraphLibrary.GraphALaCarte;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// wrapper control around TympGraph
    public partial class ManualTympGraph
    {
        /// timp graph
        public ManualTympGraph()
        {
            // Named parts such as GraphArea, MinorXUnit and the cursor canvas exist only after
            // this call, so the sizing code and handlers below rely on it running first.
            InitializeComponent();
        }

        /// <summary>
        /// Canvas on which the cursor position is measured.
        /// </summary>
        private System.Windows.Controls.Canvas _cursorCanvas;

        /// <summary>
        /// Height reserved for the pressure slider.
        /// </summary>
        private const int SliderHeight = 30;

        /// <summary>
        /// Value by which the height of the grid will be smaller than width
        /// </summary>
        private double _valueAspectRatio = 300;

        /// <summary>
        /// Aspect ratio of this view.
        /// </summary>
        private double _aspectRatio = double.NaN;

        /// <summary>
        /// Getter and setter for AllowEventsToBeRaised.
        /// This property is used to control subscribtion to input events in the graph item,
        /// eg marker refreshing, pp selection. 
        /// </summary>
        public bool AllowEventsToBeRaised { get; set; }

        private void CursorCanvas_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The canvas is the items panel of GraphShapes, so click positions are measured in the
            // same coordinates as the plotted shapes; until it loads the field stays null.
            _cursorCanvas = (System.Windows.Controls.Canvas)sender;
        }

        /// <summary>
        /// Assumes DataContext is a TympGraphVm; any other object makes the cast throw, and null
        /// yields null.
        /// </summary>
        private TympGraphVm VM
        {
            get { return (TympGraphVm)DataContext; }
        }

        /// <summary>
        /// A move of the slider (not the view model's own pressure shown back) sets the pressure.
        /// </summary>
        private void TheSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var vm = DataContext as ManualTympGraphVM;
            if (vm != null && vm.ChangePressureCommand != null && e.NewValue != vm.Pressure)
            {
                vm.ChangePressureCommand.Execute(e);
            }
        }

        #region OnMouseDown on graph

        /// <summary>
        /// Bubbling MouseDown on the whole control; a child that marks the event handled, such as a
        /// marker thumb, keeps it from reaching here.
        /// </summary>
        private void TympGraph_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selection is off by default because the property starts false; the host must turn it
            // on.
            if (AllowEventsToBeRaised == false)
            {
                return;
            }
            // The position is taken relative to the cursor canvas so that SelectCurve gets canvas
            // coordinates, not control coordinates.
            Point clickPoint = Mouse.GetPosition(_cursorCanvas);
            VM.SelectCurve(clickPoint);
        }
        #endregion

        #region Helpers on size
        /// <summary>
        /// Keeps a dragged peak marker inside the axis range. Drag steps that would land outside
        /// XMin..XMax in view coordinates are marked handled; steps inside are left for other
        /// handlers.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Thumbs whose data context is not a TppLineShape are ignored.
            if (!(((System.Windows.Controls.Primitives.Thumb)sender).DataContext is TppLineShape lineShape))
            {
            }
            else
            {
                // The candidate position is the marker's current screen X plus this step's
                // horizontal change.
                var newX = lineShape.ScreenP1.X + e.HorizontalChange;
                var xMax = lineShape.MarkerShapeConvertToView(VM.XMax);
                var xMin = lineShape.MarkerShapeConvertToView(VM.XMin);
                if (newX > xMax || newX < xMin)
                {
                    e.Handled = true;
                }
            }
        }

        private double AspectRatio
        {
            get
            {
                // The ratio is computed once and cached; a missing view model returns 1 without
                // caching, so it is recomputed once a view model is set.
                if (double.IsNaN(_aspectRatio))
                {
                    //default = x : y = 600 : 300 -> y = x / 2
                    //nah : _xAxisMax = 600, _valueJudgementCriteria = 300
                    //y = _xAxisMax / _yAxisMax / 2
                    if (VM == null) return 1;
                    double maxX = 600, maxY = 2;
                    // 600 / 300 / 2 = 1, so the cached ratio is 1 with the current constants.
                    _aspectRatio = maxX / _valueAspectRatio / maxY;
                }
                return _aspectRatio;
            }
        }

        static readonly Size DefaultDesiredSize = new Size();
        /// <summary>
        /// Override the Measure function to include fixed aspect ratio constraint
        /// </summary>
        /// <param name="constraint">the size of the parent container</param>
        /// <returns>desired size for this control</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            if (VM == null)
            {
                return base.MeasureOverride(constraint);
            }

            // The fixed-ratio size is what is reported, but the base measure still runs so
            // children get their own desired sizes.
            var desired = GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, DefaultDesiredSize);
            base.MeasureOverride(constraint);
            return desired;
        }

        /// <summary>
        /// Override the Arrange function to switch between WPF-computed size and fixed aspect ratio size.
        /// </summary>
        /// <param name="finalSize">final size allocated to this control</param>
        /// <returns>actual size for this control</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (VM == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            // Children are arranged inside the ratio-constrained size, not the full final size.
            var size = GetSizeForFixedAspectRatio(AspectRatio, finalSize);
            return base.ArrangeOverride(size);
        }

        /// <summary>
        /// Returns the size the graph wants for its plot area to keep width/height = aspectRatio.
        /// Infinite on both axes, or too small for the margins, yields an empty Size.
        /// </summary>
        private Size GetDesiredSizeForFixedAspectRatio(double aspectRatio, Size availableSize, Size defaultDesiredSize)
        {
            Size preferred;

            //the initial value is equal to available size so that when
            //the preferred size is calculated from another dimension, 
            //this dimension will still keep the dimension by default.
            double width = availableSize.Width;
            double height = availableSize.Height;

            //make enough room to stay alone somewhere in the UI.
            if (double.IsInfinity(availableSize.Height)
                && double.IsInfinity(availableSize.Width))
            {
                return defaultDesiredSize;
            }
            //height is reduced by a constant
            if (!double.IsInfinity(availableSize.Height))
            {
                if (availableSize.Height >= GraphArea.Margin.Top + GraphArea.Margin.Bottom)
                {
                    // Only the margins are checked above, so a height smaller than the margins
                    // plus SliderHeight leaves this negative.
                    height = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom - SliderHeight;
                }
                else
                {
                    //available is too small, we cannot reserve any space for us
                    return defaultDesiredSize;
                }
            }
            if (!double.IsInfinity(availableSize.Width))
            {
                // MinorXUnit.ActualWidth is zero until the unit label has been laid out, so the
                // first measure may reserve no room for it.
                if (availableSize.Width >= GraphArea.Margin.Left + GraphArea.Margin.Right + MinorXUnit.ActualWidth)
                {
                    width = availableSize.Width - GraphArea.Margin.Left - GraphArea.Margin.Right - MinorXUnit.ActualWidth;
                }
                else
                {
                    //available is too small, we cannot reserve any space for us
                    return defaultDesiredSize;
                }
            }
            //either width is not set or height is the decisive factor
            if (double.IsInfinity(availableSize.Height) ||
                ((!double.IsInfinity(availableSize.Width)) && (width / height <= aspectRatio)))
            {
                // Example with zero margins and label, ratio 1: 400 width gives 400 / 1 + 30 = 430
                // height, including the slider row.
                preferred = new Size(availableSize.Width, width / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom + MinorXUnit.ActualWidth + SliderHeight);
            }
            else//width is the decisive factor.
            {
                preferred = new Size(height * aspectRatio + GraphArea.Margin.Left + GraphArea.Margin.Right + MinorXUnit.ActualWidth, availableSize.Height);
            }
            return preferred;
        }

        ///<summary>
        ///Get a size for this control that conforms to a fixed aspect ratio requirement.
        ///</summary>

        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size final;
            final = new Size();

            //effective width/height that we can use.
            var width = availableSize.Width - GraphArea.Margin.Left - GraphArea.Margin.Right - MinorXUnit.ActualWidth;
            // Negative spans are mirrored rather than clamped, so an undersized area still gives a
            // positive ratio.
            double absWidth = (width < 0) ? -width : width;
            var height = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom - SliderHeight;
            double absHeight = (height < 0) ? -height : height;

            //if the width is the decisive factor
            if ((absWidth / absHeight) >= aspectRatio)
            {
                final.Width = absHeight * aspectRatio + GraphArea.Margin.Left + GraphArea.Margin.Right + MinorXUnit.ActualWidth;
                final.Height = availableSize.Height;
            }
            else //height is the decisive factor.
            {
                // Example with zero margins and label, ratio 1: width 500, height 800 gives 500 +
                // 30 = 530 height.
                final.Height = absWidth / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom + SliderHeight;
                final.Width = availableSize.Width;
            }
            return final;
        }
        #endregion
    }
}
