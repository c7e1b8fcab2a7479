/*
 * An integer version of the same up/down control, without FormatString or RegularExpression. The
 * constructor builds a text box beside two repeat buttons. Every assignment to Value is clamped by
 * CoerceValue and then shown and announced by OnValueChanged. Step and TakeText only assign Value,
 * so the buttons and typing share the same clamping and event. A change to Minimum or Maximum
 * re-coerces the current Value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BriteMex.GuiTools.WpfControls
{
    /// <summary>
    /// A whole-number box with up and down buttons (as DoubleUpDown): Value moves by Increment
    /// within Minimum..Maximum and can be typed (Enter or leaving the box takes it). ValueChanged
    /// is raised with the old and new value. The REM adaptation interval (497) uses it.
    /// </summary>
    public class IntegerUpDown : ContentControl
    {
        /// <summary>
        /// Nullable and two-way by default; null shows an empty box until a value is set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// The defaults span the whole int range, so Value is unbounded until the bounds are set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue, OnRangeChanged));

        /// <summary>
        /// Increment has no callback; a new step size applies from the next click.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(int), typeof(IntegerUpDown), new PropertyMetadata(1));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        /// <summary>
        /// A field, so that TakeText and ShowValue can reach it after construction.
        /// </summary>
        private readonly TextBox textBox = new TextBox { MinWidth = 30, VerticalContentAlignment = VerticalAlignment.Center };

        public IntegerUpDown()
        {
            var up = new RepeatButton { Content = "\u25B2", FontSize = 6 };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 6 };
            // A held RepeatButton keeps raising Click, so holding a button steps repeatedly.
            up.Click += (sender, e) => Step(Increment);
            down.Click += (sender, e) => Step(-Increment);
            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(textBox);
            Content = panel;
            // Leaving the box or pressing Enter commits the typed text.
            textBox.LostFocus += (sender, e) => TakeText();
            textBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) TakeText(); };
            ShowValue();
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Increment
        {
            get { return (int)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        private void Step(int delta)
        {
            // A null Value steps from 0 clamped into range. With Minimum 1, Maximum 60 and
            // Increment 1, a null Value becomes 1 + 1 = 2; from 60, a step up gives 61, which is
            // clamped back to 60.
            Value = (Value ?? Math.Max(Minimum, Math.Min(Maximum, 0))) + delta;
        }

        private void TakeText()
        {
            int typed;
            // NumberStyles.Integer accepts surrounding white space and a leading sign but no
            // decimal point or group separators, so "1.5" or "1,000" keeps the old value.
            if (int.TryParse(textBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out typed))
                Value = typed;
            // Always rewrites the box, so rejected text is replaced by the current value.
            ShowValue();
        }

        private void ShowValue()
        {
            // The value is shown in the current culture with no format string.
            textBox.Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (IntegerUpDown)d;
            var value = (int?)baseValue;
            if (!value.HasValue)
                return null;
            // For example, with range 1..60, 0 becomes 1 and 75 becomes 60; if Minimum exceeds
            // Maximum, Minimum is returned.
            return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value.Value));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (IntegerUpDown)d;
            upDown.ShowValue();
            // The old and new values are boxed as object; either can be null.
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Brings an existing Value into the new range; a null Value stays null.
            d.CoerceValue(ValueProperty);
        }
    }
}
