/*
 * Code-behind for a view whose thumb turns mouse drags into routed add commands. Movement past the
 * system drag threshold raises a starting command carrying the element's data context, each
 * following delta raises a delta command, and releasing raises a completed command. The private
 * flag ties these together, so deltas and completion are sent only after a start. Clicks and
 * context menu openings put keyboard focus on the named part.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    [ExcludeFromCodeCoverage]
    public partial class DefinitionView // UserControl
    {
        /// <summary>
        /// Set once a drag passes the threshold and cleared on completion; while it is false, small
        /// movements raise no commands.
        /// </summary>
        private bool _dragInProgress;

        public DefinitionView()
        {
            this.InitializeComponent();
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;
            var vm = element.DataContext;

            if (!_dragInProgress) //Start Drag-Operation
            {
                // Either axis exceeding its system minimum starts the drag; if the horizontal
                // minimum were 4, a 5 unit horizontal move would start it.
                if (Math.Abs(e.HorizontalChange) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(e.VerticalChange) > SystemParameters.MinimumVerticalDragDistance)
                {
                    ReportInteractionCommands.ExecuteAddStartingCommand(vm, this);
                    e.Handled = true;
                    _dragInProgress = true;
                }
            }
            // Not an else: the delta that crossed the threshold is also forwarded in the same
            // call.
            if (_dragInProgress)
            {
                ReportInteractionCommands.ExecuteAddDeltaCommand(e.HorizontalChange, e.VerticalChange, this);
                e.Handled = true;
            }
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_dragInProgress)
            {
                ReportInteractionCommands.ExecuteAddCompletedCommand(true, this);
                _dragInProgress = false;
                e.Handled = true;
            }
        }

        private void Clicked(object sender, MouseButtonEventArgs e)
        {
            Keyboard.Focus(PART_cp);
        }

        private void FrameworkElement_OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Keyboard.Focus(PART_cp);
        }
    }
}
