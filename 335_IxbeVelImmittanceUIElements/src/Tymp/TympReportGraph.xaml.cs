/*
 * WPF control that keeps its graph area at a fixed width-to-height ratio. MeasureOverride asks for
 * a size that fits the ratio inside the constraint. ArrangeOverride shrinks the final size the
 * same way before handing it to the base. Both keep GraphArea's margins outside the ratio box and
 * fall back to plain base behaviour when the DataContext is null. The ratio is computed once and
 * cached.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using NorsaVel.GraphLibrary.GraphALaCarte.Shapes;
using NorsaVel.MeasureControls;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Interaction logic for TympReportGraph.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
  public partial class TympReportGraph : MeasureControl
    {
        /// <summary>
        /// Divisor in the ratio: 600 / (300 * 2) gives 1, so the graph area is drawn square.
        /// </summary>
        double _valueAspectRatio = 300;
        /// <summary>
        /// NaN marks the ratio as not yet computed. The first read with a view model present fills
        /// it, and later reads reuse it.
        /// </summary>
        double _aspectRatio = double.NaN;
        /// <summary>
        /// Zero size, requested when both constraints are infinite or the space is smaller than the
        /// margins.
        /// </summary>
        readonly static Size DefaultDesiredSize = new Size(0, 0);
        
        public TympReportGraph()
        {
            InitializeComponent();
     }        

        #region internal stuff
     private TympGraphVm VM => (TympGraphVm) DataContext;

     private double AspectRatio
        {
            get
            {
                if (double.IsNaN(_aspectRatio))
                {
                    // Without a view model, 1 is returned but not cached, so the real computation
                    // still runs once a DataContext exists.
                    if ( VM == null )
                        return 1;
                    const double width = 600;
                    const double height = 2;
                    // we will calculte just relative because we only have one
                    _aspectRatio = width/ (_valueAspectRatio* height);
                }
                return _aspectRatio;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (VM == null)
                return base.MeasureOverride(constraint);
            // Base measure still runs so that children get measured, but its result is replaced by
            // the ratio-based size.
            var desiredSize = GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, DefaultDesiredSize);
            base.MeasureOverride(constraint);
            return desiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (VM==null)
                return base.ArrangeOverride(finalSize);
            // Return result to perform the transformation.
            var size = GetSizeForFixedAspectRatio(AspectRatio, finalSize);
            return base.ArrangeOverride(size);
        }

        /// <summary>
        /// Take a 500 x 400 constraint with margins of 10 on every side, which leaves 480 x 380.
        /// Since 480/380 exceeds ratio 1, height is the limit and the result is (380 + 20) x 400 =
        /// 400 x 400. A narrower space takes the first branch and derives height from width. An
        /// infinite height always takes that branch and keeps the available width.
        /// </summary>
        Size GetDesiredSizeForFixedAspectRatio(double aspectRatio, Size availableSize, Size defaultDesiredSize)
        {
            Size desiredSize;
            var width = availableSize.Width;
            var height = availableSize.Height;
            if (double.IsInfinity(availableSize.Height) && double.IsInfinity(availableSize.Width))
            {
                return defaultDesiredSize;
            }
            if (!double.IsInfinity(availableSize.Height))
            {
                if (availableSize.Height >= GraphArea.Margin.Top + GraphArea.Margin.Bottom)
                    height = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom;
                else
                    return defaultDesiredSize;
            }

            if (!double.IsInfinity(availableSize.Width))
            {
                if (availableSize.Width >= GraphArea.Margin.Left + GraphArea.Margin.Right)
                    width = availableSize.Width - GraphArea.Margin.Left - GraphArea.Margin.Right;
                else
                    return defaultDesiredSize;
            }

            if (double.IsInfinity(availableSize.Height) || (!double.IsInfinity(availableSize.Width) && width / height <= aspectRatio))
            {
                desiredSize = new Size(availableSize.Width, width / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom);
            }
            else
            {
                desiredSize = new Size(height * aspectRatio + GraphArea.Margin.Left + GraphArea.Margin.Right, availableSize.Height);
            }
            return desiredSize;
        }

        /// <summary>
        /// Negative space left after the margins is folded to its absolute value before the
        /// comparison. With 500 x 400 and 10-unit margins, 480/380 ≥ 1, so the width becomes 380 +
        /// 20 = 400 and the height stays 400.
        /// </summary>
        Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            var desiredSize = new Size();
            var availableWidth = availableSize.Width - GraphArea.Margin.Left - GraphArea.Margin.Right;
            var absDesiredWidth = availableWidth < 0 ? -availableWidth : availableWidth;
            var availableHeight = availableSize.Height - GraphArea.Margin.Top - GraphArea.Margin.Bottom;
            var absDesiredHeigth = availableHeight < 0 ? -availableHeight : availableHeight;

            if ((absDesiredWidth / absDesiredHeigth) >= aspectRatio)
            {
                desiredSize.Width = absDesiredHeigth * aspectRatio + GraphArea.Margin.Left + GraphArea.Margin.Right;
                desiredSize.Height = availableSize.Height;
            }
            else
            {
                desiredSize.Height = absDesiredWidth / aspectRatio + GraphArea.Margin.Top + GraphArea.Margin.Bottom;
                desiredSize.Width = availableSize.Width;
            }

            return desiredSize;
        }
        #endregion
    }
}
