using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
    /// <summary>
    /// A single numeric spinner (a gauge reading or a time range of the pressure calibration):
    /// its value within Minimum..Maximum; a user edit raises ValueChanged, the enter key Enter.
    /// </summary>
    public class SingleUpdownVM : ViewModelBase
    {
        public SingleUpdownVM(double value)
        {
            Value = value;
            Enabled = true;
            ValueChangedCommand = new DelegateCommand(() => { if (ValueChanged != null) ValueChanged(Value); });
            EnterCommand = new DelegateCommand(() => { if (Enter != null) Enter(); });
        }

        public double Value { get { return GetValue<double>("Value"); } set { SetValue("Value", value); } }
        public double Minimum { get { return GetValue<double>("Minimum"); } set { SetValue("Minimum", value); } }
        public double Maximum { get { return GetValue<double>("Maximum"); } set { SetValue("Maximum", value); } }
        public bool Enabled { get { return GetValue<bool>("Enabled"); } set { SetValue("Enabled", value); } }
        public ICommand ValueChangedCommand { get; private set; }
        public ICommand EnterCommand { get; private set; }

        public event Action<double> ValueChanged;
        public event Action Enter;
    }
}
