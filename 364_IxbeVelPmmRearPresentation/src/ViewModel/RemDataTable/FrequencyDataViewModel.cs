/*
 * Holds one frequency and its value for a data table cell. The frequency is fixed after
 * construction, while the value stays settable.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable
{
    using NorsaVel.WpfMvvm;

    using JetBrains.Annotations;

    public class FrequencyDataViewModel : ViewModelBase
    {
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public double Frequency { get => GetValue<double>(); private set => SetValue(value); }

        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public double Value { get => GetValue<double>(); set => SetValue(value); }

        public FrequencyDataViewModel(int frequency, double value)
        {
            // The int frequency is widened to double.
            Frequency = frequency;
            Value = value;
        }
    }
}
