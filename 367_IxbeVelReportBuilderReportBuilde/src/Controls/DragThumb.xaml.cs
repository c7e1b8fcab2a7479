/*
 * Turns raw Thumb drag events into the report's drag commands, waiting until the pointer has moved
 * past the system minimum drag distance so that a plain click starts nothing. The _dragInProgress
 * flag links the sequence: the first qualifying delta sends drag-starting, later deltas send
 * drag-delta, and completion sends drag-completed and clears the flag.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using View;

    [ExcludeFromCodeCoverage]
    public class DragThumb : Thumb
    {
        private bool _dragInProgress;

        public DragThumb()
        {
            DragDelta += DragThumb_DragDelta;
            DragCompleted += DragThumb_DragCompleted;
        }

        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Movement on either axis is enough. If the minimum were 4, a change of (5, 0) would
            // start the drag, while (3, 3) would not.
            if (!_dragInProgress
                && (Math.Abs(e.HorizontalChange) > SystemParameters.MinimumHorizontalDragDistance
                || Math.Abs(e.VerticalChange) > SystemParameters.MinimumVerticalDragDistance))
            {
                ReportInteractionCommands.ExecuteDragStartingCommand(this);
                e.Handled = true;
                _dragInProgress = true;
            }

            if (_dragInProgress)
            {
                var control = sender as UIElement;
                if (control == null)
                {
                    return;
                }

                Point change = new Point(e.HorizontalChange, e.VerticalChange);
                // Deltas are sent in the thumb's local units. The delta that started the drag is
                // also reported here, in the same call.
                ReportInteractionCommands.ExecuteDragDeltaCommand(change.X, change.Y, this);
                e.Handled = true;
            }
        }

        private static Point TransformChangeFromLocalCoordinatesToGlobalCoordinates(DragDeltaEventArgs e, UIElement thumb)
        {
            if (!thumb.IsVisible)
            {
                return new Point(0, 0);
            }

            Point zeroPoint = thumb.PointToScreen(new Point(0, 0));
            Point desiredDragPoint = thumb.PointToScreen(new Point(e.HorizontalChange, e.VerticalChange));
            return new Point(desiredDragPoint.X - zeroPoint.X, desiredDragPoint.Y - zeroPoint.Y);
        }

        private void DragThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // If no drag ever started, completion is ignored, so a click sends no command.
            if (_dragInProgress)
            {
                ReportInteractionCommands.ExecuteDragCompletedCommand(true, this);
                e.Handled = true;
                _dragInProgress = false;
            }
        }
    }
}
