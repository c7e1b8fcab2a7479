/*
 * Builds a window of Length samples with a raised-cosine rise over samples 0 to preLength, a flat
 * value of 1 in the middle and a raised-cosine fall over the last postLength samples. It reports
 * type Custom and an overlap of 0.
 */
using System;

namespace NorsaVel.NumLib.FFT
{
    /// <summary>
    /// Impulse
    /// Used for generating time window
    /// </summary>

    public class ImpulseTimeWindow : TimeWindowBase, ITimeWindow, IBasicTimeWindow
    {
        private int _preLength;
        private int _postLength;
        public ImpulseTimeWindow(int l, int preLength, int postLength)
            : base(l, false)
        {
            this._postLength = postLength;
            this._preLength = preLength;
        }

        /// <summary>
        /// Example with Length 10, pre 2, post 2: n = 0, 1, 2 give 0, 0.5, 1; n = 3 to 8 give 1; n
        /// = 9 gives 0.5. The rise is tested first, so it wins where the two tapers overlap.
        /// </summary>
        protected override double CalculateAmplitude(int n)
        {
            if (n >= 0 && n <= _preLength)
            {
                return 0.5 - 0.5 * Math.Cos(Math.PI * n / _preLength);
            }
            else if (n < Length && n >= Length - _postLength)
            {
                return 0.5 - 0.5 * Math.Cos(Math.PI * (Length - n) / _postLength);
            }
            else if (n > _preLength && n < Length - _postLength)
            {
                return 1;
            }

            return 0;
        }

        public override TimeWindowType Type
        {
            get { return TimeWindowType.Custom; }
        }

        public override int Overlap
        {
            get
            {
                return 0;
            }
        }
    }
}
