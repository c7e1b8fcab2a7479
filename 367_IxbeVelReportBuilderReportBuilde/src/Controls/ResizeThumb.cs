/*
 * Resizes a container element while the user drags one of its handles; the handle's
 * HorizontalAlignment and VerticalAlignment decide which edges move. A new TransactionId is
 * created at drag start and shared by every Resize call and both completion calls, which groups
 * the whole gesture under one transaction. On each delta, a resize strategy is built from the view
 * model's current position, angle, snapping and modifier keys, together with this thumb's
 * container size and minimums. The bounds it returns are then passed back to the view model.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using Resizing;
    using ReportElement;
    using ViewModel;

    [ExcludeFromCodeCoverage]
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// These are the size and minimum-size inputs given to the strategies; each defaults to 0
        /// when unbound.
        /// </summary>
        public static readonly DependencyProperty ContainerWidthProperty =
            DependencyProperty.Register("ContainerWidth", typeof(double), typeof(ResizeThumb), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ContainerHeightProperty =
            DependencyProperty.Register("ContainerHeight", typeof(double), typeof(ResizeThumb), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ContainerMinWidthProperty =
            DependencyProperty.Register("ContainerMinWidth", typeof(double), typeof(ResizeThumb), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ContainerMinHeightProperty =
            DependencyProperty.Register("ContainerMinHeight", typeof(double), typeof(ResizeThumb), new UIPropertyMetadata(0.0));

        public double ContainerWidth
        {
            get { return (double)GetValue(ContainerWidthProperty); }
            set { SetValue(ContainerWidthProperty, value); }
        }

        public double ContainerHeight
        {
            get { return (double)GetValue(ContainerHeightProperty); }
            set { SetValue(ContainerHeightProperty, value); }
        }

        public double ContainerMinWidth
        {
            get { return (double)GetValue(ContainerMinWidthProperty); }
            set { SetValue(ContainerMinWidthProperty, value); }
        }

        public double ContainerMinHeight
        {
            get { return (double)GetValue(ContainerMinHeightProperty); }
            set { SetValue(ContainerMinHeightProperty, value); }
        }

        /// <summary>
        /// This is read from DataContext on every use, so it is null whenever the data context is
        /// not an IContainerElementViewModel. Each handler checks for that.
        /// </summary>
        private IContainerElementViewModel ViewModel => DataContext as IContainerElementViewModel;

        /// <summary>
        /// This is set at DragStarted and is not cleared afterwards. It is null until the first
        /// drag starts, so DragCompleted does nothing before then.
        /// </summary>
        private TransactionId _currentResizeTransaction;

        public ResizeThumb()
        {
            DragDelta += ResizeThumb_DragDelta;
            DragStarted += ResizeThumb_DragStarted;
            DragCompleted += ResizeThumb_DragCompleted;
        }

        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (ViewModel != null && _currentResizeTransaction != null)
            {
                // DragCompleted is called only when the gesture moved the thumb overall, while
                // ActionCompleted is called either way.
                if (!e.VerticalChange.Equals(0) || !e.HorizontalChange.Equals(0))
                {
                    ViewModel.DragCompleted(_currentResizeTransaction);
                }

                if (ViewModel != null)
                {
                    ViewModel.ActionCompleted(_currentResizeTransaction);
                }
            }
        }

        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _currentResizeTransaction = new TransactionId();
        }

        /// <summary>
        /// Returns null, which means no resize happens, when there is no view model or its content
        /// is ICannotResize. IFixedAspectRatio content gets the aspect-preserving strategy, and
        /// everything else gets the free-form one. A fresh strategy is built on each delta.
        /// </summary>
        private IResizeStrategy SelectStrategy()
        {
            if (ViewModel == null)
            {
                return null;
            }

            if (ViewModel != null && ViewModel.Content is ICannotResize)
            {
                return null;
            }

            if (ViewModel.Content is IFixedAspectRatio)
            {
                return new ConstrainedAspectRatioResizeStrategy(ViewModel.X, ViewModel.Y, ContainerWidth, ContainerHeight, ContainerMinWidth, ContainerMinHeight, ViewModel.Angle, ViewModel.SnapService, ViewModel.ModifierKeys, ViewModel);
            }
            else
            {
                return new FreeFormResizeStrategy(ViewModel.X, ViewModel.Y, ContainerWidth, ContainerHeight, ContainerMinWidth, ContainerMinHeight, ViewModel.Angle, ViewModel.SnapService, ViewModel.ModifierKeys, ViewModel);
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var control = sender as UIElement;
            if (control == null)
            {
                return;
            }

            var delta = new Point(e.HorizontalChange, e.VerticalChange);
            IResizeStrategy resizeStrategy = SelectStrategy();
            if (resizeStrategy != null)
            {
                // A handle aligned Left and Bottom resizes from the left and bottom edges. A
                // Center or Stretch alignment gives None on that axis.
                VerticalResize verticalResize = GetVerticalResize(VerticalAlignment);
                HorizontalResize horizontalResize = GetHorizontalResize(HorizontalAlignment);
                var p = resizeStrategy.Resize(delta.X, horizontalResize, delta.Y, verticalResize);
                var window = Window.GetWindow(control);
                // p holds the new absolute bounds, so the X sent to the view model works out to
                // p.X. For example, a current X of 100 and a p.X of 90 moves the left edge to 90,
                // with the width taken from p.Width.
                var newPosition = new Point(p.X - ViewModel.X, p.Y - ViewModel.Y);
                ViewModel.Resize(_currentResizeTransaction, ViewModel.X + newPosition.X, ViewModel.Y + newPosition.Y, p.Width, p.Height, horizontalResize, verticalResize);
                // When no strategy applies, the event is left unhandled.
                e.Handled = true;
            }
        }

        public static HorizontalResize GetHorizontalResize(HorizontalAlignment HorizontalAlignment)
        {
            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    return HorizontalResize.FromLeft;

                case HorizontalAlignment.Right:
                    return HorizontalResize.FromRight;

                default:
                    return HorizontalResize.None;
            }
        }

        public static VerticalResize GetVerticalResize(VerticalAlignment VerticalAlignment)
        {
            switch (VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    return VerticalResize.FromTop;

                case VerticalAlignment.Bottom:
                    return VerticalResize.FromBottom;

                default:
                    return VerticalResize.None;
            }
        }
    }
}
