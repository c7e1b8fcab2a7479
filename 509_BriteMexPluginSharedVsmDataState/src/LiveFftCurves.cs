using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    ///     Holds the live FFT curves of one ear: the average and peak curves plus a falling peak curve.
    ///     The LiveFftCurves are valid if any of these curves is valid.
    /// </summary>
    public class LiveFftCurves : FftCurves, ILiveFftCurves, IFftCurves
    {
        #region Data members
        /// <summary>
        /// This curve is not part of the base FftCurves, so ClearCurves, Valid and Clone below
        /// handle it themselves.
        /// </summary>
        private FftCurve fallingPeakCurve = new FftCurve();
        #endregion 

        #region Constructor
        internal LiveFftCurves(EarStates ear)
            :base()
        {
            this.ear = ear;
        }
        #endregion

        #region public properties
        IFftCurve ILiveFftCurves.FallingPeakCurve
        {
            get
            {
                return FallingPeakCurve;
            }
        }
        /// <summary>
        ///     Gets the falling peak FFT curve.
        /// </summary>
        public FftCurve FallingPeakCurve
        {
            get
            {
                return fallingPeakCurve;
            }
        }
        #endregion

        #region public Methods
        /// <summary>
        /// Hides the base ClearCurves; a call through a base FftCurves reference will not clear the
        /// falling peak curve.
        /// </summary>
        public new void ClearCurves()
        {
            base.ClearCurves();
            fallingPeakCurve.ClearCurve();
        }

        public void ResetPeakHold()
        {
            base.ResetPeakHold();
        }
        /// <summary>
        ///     Gets the validity of the LiveFftCurves as whole
        /// </summary>
        public bool Valid
        {
            get
            {
                // A valid falling peak curve alone is enough, even when the average and peak
                // curves are cleared.
                return base.Valid || fallingPeakCurve.Valid ;
            }
        }
        public object Clone()
        {
            // The base clone is cast to LiveFftCurves, so the base must keep the runtime type.
            LiveFftCurves ret = (LiveFftCurves) base.Clone();
            // The base clone only knows base members, so the falling peak curve gets its own copy
            // here.
            ret.fallingPeakCurve = (FftCurve) fallingPeakCurve.Clone();
            return ret;
        }
        #endregion
    }
}
