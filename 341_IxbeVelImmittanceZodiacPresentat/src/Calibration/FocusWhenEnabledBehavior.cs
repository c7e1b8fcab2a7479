/*
 * Gives a control keyboard focus each time it goes from disabled to enabled. The enable handler
 * starts a task that waits 10 ms off the UI thread and then uses the control's Dispatcher to run
 * the focus calls on the UI thread. _focusApplied limits this to once per enabled period, and
 * disabling the control clears it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interactivity;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Behavior for automatically Focusing controls when they become enabled (e.g. avoid the use of mouse clicks)
    /// I find no other elegant way to do it...
    /// </summary>
    public class FocusWhenEnabledBehavior : Behavior<Control>
    {
        private Dispatcher _dispatcher;
        private Control _control;
        private bool _focusApplied;

        protected override void OnAttached()
        {
            AssociatedObject.IsEnabledChanged += this.AssociatedObject_IsEnabledChanged;
            _dispatcher = AssociatedObject.Dispatcher;
            _control = AssociatedObject;
            _focusApplied = false;
            base.OnAttached();
        }

        private void AssociatedObject_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssociatedObject.IsEnabled == false)
            {
                // Clearing here re-arms focusing for the next time the control is enabled.
                _focusApplied = false;
                return;
            }
            
            if (_focusApplied)
            {
                return;
            }

            if (AssociatedObject.IsEnabled && !AssociatedObject.IsFocused)
            {
                var t = new Task(MakeFocusDelayed);
                t.Start();
            }

            // Set even when the control already had focus, so a later enable event in the same
            // enabled period does nothing.
            _focusApplied = true;
        }

        private void MakeFocusDelayed()
        {
            Thread.Sleep(10);
            // Invoke blocks the worker until MakeFocus has run on the dispatcher thread, since WPF
            // controls may only be touched from that thread.
            _dispatcher.Invoke(new Action(MakeFocus));
        }

        private void MakeFocus()
        {
            _control.Focus();
            Keyboard.Focus(_control);
        }
    }
}
