/*
 * Holds one bindable row of the per-ear DLI table. DliTableViewModel fills Frequency, Level and
 * Delta from a curve point's Frequency, Intensity and ModSize.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    public class DliDataType : ViewModelBase
    {
        public double Frequency
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double Level
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double Delta
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// The values go through the SetValue-backed setters, which stay public for later edits.
        /// </summary>
        public DliDataType(double frequency, double level, double delta)
        {
            Frequency = frequency;
            Level = level;
            Delta = delta;
        }
    }
}
