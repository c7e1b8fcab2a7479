/*
 * Re-raises each mouse-wheel movement over an ItemsControl on the element around it, so an
 * enclosing scroll host scrolls instead of the ItemsControl. Attaching subscribes to the
 * tunnelling PreviewMouseWheel event, and detaching unsubscribes.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Controls
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    [ExcludeFromCodeCoverage]
    public class BubbleScrollBehavior : Behavior<ItemsControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += Control_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= Control_PreviewMouseWheel;

            base.OnDetaching();
        }

        private void Control_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the preview as handled stops the ItemsControl's own scrolling from
                // running. The copy has the same device, timestamp and delta, but it is the
                // bubbling MouseWheelEvent.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = sender
                };

                // When the control has no logical parent, as inside a control template, the event
                // goes to the templated parent instead.
                UIElement parent = AssociatedObject.Parent as UIElement;
                if (parent != null)
                {
                    parent.RaiseEvent(eventArg);
                }
                else
                {
                    UIElement templateParent = (UIElement)AssociatedObject.TemplatedParent;
                    templateParent.RaiseEvent(eventArg);
                }
            }
        }
    }
}
