/*
 * Holds a double selection value (default 4.0) as a WPF dependency property and raises
 * SeSelectionCriteriaChanged with the new value whenever it changes, except while SetValueSilently
 * is assigning it. The constructor makes the control its own DataContext and limits doubleUpDown
 * input to digits with at most one decimal place.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using BriteMex.MeasureControl;
using BriteMex.Utility;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.Se
{
    /// <summary>
    /// Interaction logic for SeSelectionCriteria.xaml
    /// </summary>
    public partial class SeSelectionCriteria : BriteMex.MeasureControl.MeasureControl
    {
        /// <summary>
        /// WPF invokes the callback only when the effective value actually differs, so assigning
        /// the current value raises nothing.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(SeSelectionCriteria), new UIPropertyMetadata(4.0, OnSeSelectionCriteriaChanged));

        public double Value {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// True only during SetValueSilently's assignment; the change callback checks it to skip
        /// the event.
        /// </summary>
        private bool supressEvents;

        public event EventHandler<EventArgs<double>> SeSelectionCriteriaChanged;

        public SeSelectionCriteria()
        {
            InitializeComponent();
            DataContext = this;
            // Any culture whose separator isn't "." gets the comma pattern, so "4,5" passes there
            // while "4,55" fails.
            if(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == ".")
                doubleUpDown.RegularExpression = @"^[0-9]+(\.[0-9]{0,1})?$";
            else
                doubleUpDown.RegularExpression = @"^[0-9]+(,[0-9]{0,1})?$";
        }

        private static void OnSeSelectionCriteriaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = ((SeSelectionCriteria)d);
            // Null means no subscribers.
            if (!ctl.supressEvents && ctl.SeSelectionCriteriaChanged != null)
            {
                ctl.SeSelectionCriteriaChanged(ctl, new EventArgs<double>((double)e.NewValue));
            }
        }

        public void SetValueSilently(double value)
        {
            supressEvents = true;
            try
            {
                Value = value;
            }
            finally {
                // Cleared in finally so a throwing setter can't leave later changes silenced.
                supressEvents = false;
            }
        }
    }
}
