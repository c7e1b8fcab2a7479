/*
 * View model for one ear's graph, holding its flags, stamps, comment, layer collection and size,
 * which starts at 370 by 370. SetInitialSize, OverrideGraphSize and the observed-size setters,
 * which act only on a parent, all resize through GetDesiredGraphSize and UpdateGraph. These derive
 * a square size from the width and drop results below 124 or zero. Each accepted resize raises
 * GraphSizeChanged with the new width and height.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using NorsaVel.WpfMvvm;
using NorsaVel.GraphLibrary;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    public class GraphItem : ViewModelBase
    {
        #region Events

        public event EventHandler<GraphSizeChangedEventArgs> GraphSizeChanged;

        protected virtual void OnOverrideGraphSizeChanged()
        {
            // The event carries the values already stored in GraphWidth and GraphHeight.
            GraphSizeChanged?.Invoke(this, new GraphSizeChangedEventArgs(GraphWidth, GraphHeight));
        }

        #endregion

        #region Properties

        public Ear EarState
        {
            get { return GetValue<Ear>(); }
            set { SetValue<Ear>(value); }
        }

        public bool IsParent
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        public bool ShowHeader
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        public double AxisRange
        {
            get
            {
                return GetValue<double>();
            }
            set
            {
                SetValue<double>(value);
            }
        }

        public double GraphWidth
        {
            get { return GetValue<double>(); }
            set { SetValue<double>(value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>(); }
            set { SetValue<double>(value); }
        }

        public double ObservedHeight
        {
            get { return GetValue<double>(); }
            set
            {
                // A zero is dropped and the earlier value kept. Any other value stores and then
                // tries a resize.
                if (value.Equals(0)) { return; }
                SetValue<double>(value);

                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>(); }
            set
            {
                if (value.Equals(0)) { return; }
                SetValue<double>(value);

                OverrideGraphSize();
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// In Thickness order, left 20, top 20, right 5 and bottom 5. The side margins are taken
        /// from the width and the top and bottom added to the height.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);

        #endregion

        #region Constructor

        public GraphItem()
        {
            GraphWidth = OriginalWidth;
            GraphHeight = OriginalHeight;
            Series = new RangeObservableCollection<IGraphLayer>();
        }

        #endregion

        public string DateStamp
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        public string TimeStamp
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        public RangeObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<RangeObservableCollection<IGraphLayer>>(); }
            private set { SetValue<RangeObservableCollection<IGraphLayer>>(value); }
        }

        public string Comment
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        #region Graph Size

        /// <summary>
        /// This is the starting size and the fallback when a given width or height is zero or NaN.
        /// </summary>
        private const double OriginalWidth = 370;
        private const double OriginalHeight = 370;

        public void SetInitialSize(double width, double height)
        {
            double actualWidth = 0;
            double actualHeight = 0;
            // NaN becomes 0, which GetDesiredGraphSize then maps to 370.
            if (!double.IsNaN(width))
            {
                actualWidth = width;
            }
            if (!double.IsNaN(height))
            {
                actualHeight = height;
            }

            OverrideGraphSize(actualWidth, actualHeight);
        }

        public void OverrideGraphSize(double actualWidth, double actualHeight)
        {
            UpdateGraph(GetDesiredGraphSize(actualWidth, actualHeight));
        }

        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            // Only a parent reacts to its observed size. Other graphs are sized through
            // OverrideGraphSize, called by CamImageDataItem's handlers.
            if (!IsParent) { return; }
            OverrideGraphSize(ObservedWidth, ObservedHeight);
        }

        [ExcludeFromCodeCoverage]
        private Size GetDesiredGraphSize(double actualWidth, double actualHeight)
        {
            double aspectRatio = 1;
            // Only the width reaches the result, because GetSizeForFixedAspectRatio reads just
            // availableSize.Width.
            double height = double.IsNaN(actualHeight) || actualHeight.Equals(0) ? OriginalHeight : actualHeight;
            double width = double.IsNaN(actualWidth) || actualWidth.Equals(0) ? OriginalWidth : actualWidth;

            Size availableSize = new Size(width, height);

            return GetSizeForFixedAspectRatio(aspectRatio, availableSize);
        }

        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size desiredSize = new Size();

            // For a width of 400, the measured width is 375 and the height is 375 plus 25, so 400.
            // With a ratio of 1 the graph is always square.
            var measureWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            desiredSize.Height = (measureWidth * aspectRatio) + _axisThickness.Top + _axisThickness.Bottom;
            desiredSize.Width = availableSize.Width;

            return desiredSize;
        }

        private void UpdateGraph(Size desiredSize)
        {
            if (double.IsNaN(desiredSize.Width) || double.IsNaN(desiredSize.Height)) { return; }
            if (desiredSize.Width.Equals(0) || desiredSize.Height.Equals(0)) { return; }

            // A result under 124 on either side, such as from a width of 100, leaves the size
            // unchanged and raises no event.
            if (desiredSize.Width < 124 || desiredSize.Height < 124) { return; }

            GraphWidth = desiredSize.Width;
            GraphHeight = desiredSize.Height;
            // The event fires even when the new size equals the old one.
            OnOverrideGraphSizeChanged();
        }

        #endregion
    }
}
