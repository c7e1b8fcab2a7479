/*
 * Holds one frequency row of a TE table as bindable properties stored through ViewModelBase: the
 * measured correlation, emission and SNR, their minimum acceptance criteria, and a plain nullable
 * Accepted flag. Validate reports whether another point matches in every one of these fields.
 */
using NorsaVel.WpfMvvm;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeTable
{
    public class TeTablePoint : ViewModelBase
    {
        /// <summary>
        /// Frequency
        /// </summary>
        public double Frequency
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Correlation
        /// </summary>
        public double Correlation
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Emission
        /// </summary>
        public double Emission
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// SNR
        /// </summary>
        public double SNR
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Minimum Correlation AcceptanceCriteria
        /// </summary>
        public double MinimumCorrelation
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Minimum SnR AcceptanceCriteria
        /// </summary>
        public double MinimumSnr
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        /// <summary>
        /// Unlike the other properties, this is an auto-property that bypasses SetValue, and its
        /// null state is kept distinct from false.
        /// </summary>
        public bool? Accepted { get; set; }

        public bool Validate(TeTablePoint testPoint)
        {
            // double.Equals is used instead of ==, so two NaN values count as equal, and the
            // comparison is exact, so 0.1 + 0.2 does not match 0.3.
            if (!Frequency.Equals(testPoint.Frequency)) return false;
            if (!Correlation.Equals(testPoint.Correlation)) return false;
            if (!Emission.Equals(testPoint.Emission)) return false;
            if (!SNR.Equals(testPoint.SNR)) return false;
            if (!MinimumCorrelation.Equals(testPoint.MinimumCorrelation)) return false;
            if (!MinimumSnr.Equals(testPoint.MinimumSnr)) return false;
            // This is a lifted nullable comparison: null matches only null, so null against false
            // returns false.
            if (Accepted != testPoint.Accepted) return false;

            return true;
        }
    }
}
