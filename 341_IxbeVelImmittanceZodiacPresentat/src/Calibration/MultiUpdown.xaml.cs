/*
 * Code-behind for a two-spinner numeric editor, together with its view model. The view model keeps
 * one value and mirrors it into two bound spinner properties, each rounded to one decimal. A
 * change from either spinner becomes the new value and raises ValueChanged, while a flag blocks
 * the feedback loop caused by its own writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using NorsaVel.MeasureControls;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// Interaction logic for MultiUpdown.xaml
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class MultiUpdown : MeasureControl
    {
        public MultiUpdown()
        {
            InitializeComponent();
        }


    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MultiUpdownVM : ViewModelBase
    {
        /// <summary>
        /// Holds the unrounded value; the two spinner properties only ever get it rounded to one
        /// decimal.
        /// </summary>
        private double _value;
        /// <summary>
        /// True while this class itself writes the spinner properties, so the change commands
        /// raised by those writes return early.
        /// </summary>
        private bool _myChange;

        public MultiUpdownVM()
        {
            Value1ChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(Value1ChangedCommandExecute);
            Value01ChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(Value01ChangedCommandExecute);
        }

        public double Value1 { get { return GetValue<double>("Value1"); } set { SetValue("Value1", value); } }
        public double Value01 { get { return GetValue<double>("Value01"); } set { SetValue("Value01", value); } }
        public ICommand Value1ChangedCommand { get { return GetValue<ICommand>("Value1ChangedCommand"); } private set { SetValue("Value1ChangedCommand", value); } }
        public ICommand Value01ChangedCommand { get { return GetValue<ICommand>("Value01ChangedCommand"); } private set { SetValue("Value01ChangedCommand", value); } }

        public event Action<double> ValueChanged;

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Both spinners get Math.Round(value, 1), e.g. 2.46 becomes 2.5 while Value still
                // returns 2.46; the flag is cleared at the end, so it is already false when a
                // command goes on to raise ValueChanged.
                _myChange = true;
                Value01 = Math.Round(value, 1);
                Value1 = Math.Round(value, 1);
                _value = value;
                _myChange = false;
            }
        }

        /// <summary>
        /// Returns the fractional part, e.g. 2.7 gives about 0.7, and -2.3 also gives about 0.7
        /// because Math.Floor rounds down to -3.
        /// </summary>
        private static double Decimals(double d)
        {
            return d - Math.Floor(d);
        }

        /// <summary>
        /// Takes the first spinner's number as the new Value and notifies listeners; the Value01
        /// handler below does the same for the other spinner.
        /// </summary>
        private void Value1ChangedCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            if (_myChange)
                return;
            _myChange = true;
            Value = Value1;
            if (ValueChanged != null)
                ValueChanged(Value);
            _myChange = false;
        }


        private void Value01ChangedCommandExecute(RoutedPropertyChangedEventArgs<object> eventArgs)
        {
            if (_myChange)
                return;
            _myChange = true;
            Value = Value01;
            if (ValueChanged != null)
                ValueChanged(Value);
            _myChange = false;
        }
    }

}
