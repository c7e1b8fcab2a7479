/*
 * Builds its own content in the constructor: a text box docked beside two repeat buttons. Value is
 * a nullable double dependency property. Every assignment passes through CoerceValue, which clamps
 * the value into Minimum..Maximum, and then through OnValueChanged, which rewrites the text and
 * raises ValueChanged. The buttons go through Step and typed text goes through TakeText. Both only
 * assign Value, so clamping and the event apply the same way to each path. Changing Minimum or
 * Maximum re-coerces the current Value, and changing FormatString reformats the text.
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
    /// A number box with up and down buttons: Value moves by Increment within Minimum..Maximum,
    /// is shown with FormatString, and can be typed (Enter or leaving the box takes it).
    /// ValueChanged is raised with the old and new value.
    /// </summary>
    public class DoubleUpDown : ContentControl
    {
        /// <summary>
        /// Binds two-way by default and starts as null, which shows an empty box. CoerceValue runs
        /// before OnValueChanged on every set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(DoubleUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// The default bounds are the full double range, so Value is unbounded until Minimum or
        /// Maximum is set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(double.MaxValue, OnRangeChanged));

        /// <summary>
        /// Increment has no change callback; a new step size takes effect on the next button click.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(1d));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(string), typeof(DoubleUpDown), new PropertyMetadata(string.Empty, OnFormatChanged));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

        /// <summary>
        /// Kept in a field because TakeText and ShowValue read and write its text after
        /// construction.
        /// </summary>
        private readonly TextBox textBox = new TextBox { MinWidth = 40, VerticalContentAlignment = VerticalAlignment.Center };

        public DoubleUpDown()
        {
            var up = new RepeatButton { Content = "\u25B2", FontSize = 6 };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 6 };
            // A RepeatButton keeps raising Click while it is held, so holding a button steps the
            // value again and again.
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
            // Both leaving the box and pressing Enter commit the text; other keys only edit it.
            textBox.LostFocus += (sender, e) => TakeText();
            textBox.KeyDown += (sender, e) => { if (e.Key == Key.Enter) TakeText(); };
            // Value is still null at this point, so the box starts empty.
            ShowValue();
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        /// <summary>
        /// When set, typed text is taken only if it matches this pattern (e.g. one decimal digit).
        /// </summary>
        public string RegularExpression { get; set; }

        private void Step(double delta)
        {
            // With no value, stepping starts from 0 clamped into range. For example, with Minimum
            // 5, Maximum 10 and Increment 1, a null Value becomes 5 + 1 = 6. From 10, a step up
            // gives 11, which coercion clamps back to 10.
            Value = (Value ?? Math.Max(Minimum, Math.Min(Maximum, 0d))) + delta;
        }

        private void TakeText()
        {
            double typed;
            // Regex.IsMatch succeeds on a match anywhere in the text unless the pattern is
            // anchored. Text that fails the pattern or does not parse in the current culture
            // leaves Value as it was.
            if ((string.IsNullOrEmpty(RegularExpression) || System.Text.RegularExpressions.Regex.IsMatch(textBox.Text, RegularExpression))
                && double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed))
                Value = typed;
            // Always runs, so rejected text is replaced by the current value. Accepted text is
            // shown in FormatString even when the coerced value did not change, a case that raises
            // no change callback.
            ShowValue();
        }

        private void ShowValue()
        {
            // An empty FormatString gives the general numeric format in the current culture.
            textBox.Text = Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : string.Empty;
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (DoubleUpDown)d;
            var value = (double?)baseValue;
            if (!value.HasValue)
                return null;
            // For example, with range 0..100, 150 becomes 100. If Minimum exceeds Maximum, Minimum
            // wins: with Minimum 10 and Maximum 5, a value of 7 becomes Max(10, Min(5, 7)) = 10.
            return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value.Value));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (DoubleUpDown)d;
            upDown.ShowValue();
            // The old and new values are boxed as object, and either can be null when Value is
            // cleared or first set.
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-running coercion moves an existing Value into the new range; a null Value stays
            // null.
            d.CoerceValue(ValueProperty);
        }

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DoubleUpDown)d).ShowValue();
        }
    }
}
