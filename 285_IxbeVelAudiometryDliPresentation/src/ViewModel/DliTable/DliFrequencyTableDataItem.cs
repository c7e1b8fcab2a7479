/*
 * Holds one bindable row of the DLI frequency table: a frequency label plus right- and left-ear
 * intensities as preformatted strings. A cell is empty where no value exists.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    public class DliFrequencyTableDataItem : ViewModelBase
    {
        public string Frequency
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public string Right
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public string Left
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        /// <summary>
        /// The setters are private, so a row never changes after construction; UpdateData replaces
        /// whole rows instead.
        /// </summary>
        public DliFrequencyTableDataItem(string freq, string rightValue, string leftValue)
        {
            Frequency = freq;
            Right = rightValue;
            Left = leftValue;
        }
    }
}
