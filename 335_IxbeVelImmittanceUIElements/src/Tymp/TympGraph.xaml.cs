using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorsaVel.GraphLibrary.GraphALaCarte;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// wrapper control around TympGraph
    [ExcludeFromCodeCoverage]
    public partial class TympGraph
    {
        /// timp graph
        public TympGraph()
        {
            // GraphArea, MinorXUnit and the cursor canvas exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Canvas on which the cursor position is measured.
        /// </summary>
        private Canvas _cursorCanvas;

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
        /// eg marker refreshing, pp selection,SER Request. 
        /// </summary>
        public bool AllowEventsToBeRaised { get; set; }

        private void CursorCanvas_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Clicks are measured on this items-panel canvas, so positions match the plotted
            // shapes; until it loads the field is null.
            _cursorCanvas = (Canvas)sender;
        }

        private TympGraphVm VM
        {
            // Any DataContext other than a TympGraphVm makes the cast throw.
            get { return (TympGraphVm)DataContext; }
        }

        #region OnMouseDown on graph

        /// <summary>
        /// The tunneling preview event runs before children handle the click, so selection happens
        /// even when a child marks it handled.
        /// </summary>
        private void TympGraph_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The property starts false, so the host must turn selection on.
            if (AllowEventsToBeRaised == false)
            {
                return;
            }

            Point clickPoint = Mouse.GetPosition(_cursorCanvas);
            VM.SelectCurve(clickPoint);
        }
        #endregion

        #region Helpers on size
        private double AspectRatio
        {
            get
            {
                // Cached once a view model exists; without one, 1 is returned and nothing is
                // cached.
                if (double.IsNaN(_aspectRatio))
                {
                    //default = x : y = 600 : 300 -> y = x / 2
                    //nah : _xAxisMax = 600, _valueJudgementCriteria = 300
                    //y = _xAxisMax / _yAxisMax / 2
                    if (VM == null) return 1;
                    double maxX = 600, maxY = 2;
                    // 600 / 300 / 2 = 1 with the current constants.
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

            // The fixed-ratio size is reported, but the base measure still runs so children get
            // their desired sizes.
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

            // Children are arranged inside the ratio-constrained size.
            var size = GetSizeForFixedAspectRatio(AspectRatio, finalSize);
            return base.ArrangeOverride(size);
        }

        /// <summary>
        /// This control has no slider row, so only the graph margins and the unit label are taken
        /// from the available size.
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
                    height = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom;
                }
                else
                {
                    //available is too small, we cannot reserve any space for us
                    return defaultDesiredSize;
                }
            }
            if (!double.IsInfinity(availableSize.Width))
            {
                // MinorXUnit.ActualWidth is zero before the label's first layout.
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
                // Example with zero margins and label, ratio 1: width 400 gives height 400.
                preferred = new Size(availableSize.Width, width / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom + MinorXUnit.ActualWidth);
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
            // Negative spans are mirrored instead of clamped, keeping the ratio positive.
            double absWidth = (width < 0) ? -width : width;
            var height = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom;
            double absHeight = (height < 0) ? -height : height;

            //if the width is the decisive factor
            if ((absWidth / absHeight) >= aspectRatio)
            {
                final.Width = absHeight * aspectRatio + GraphArea.Margin.Left + GraphArea.Margin.Right + MinorXUnit.ActualWidth;
                final.Height = availableSize.Height;
            }
            else //height is the decisive factor.
            {
                final.Height = absWidth / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom;
                final.Width = availableSize.Width;
            }
            return final;
        }
        #endregion
    }
}
