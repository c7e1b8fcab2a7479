/*
 * Adapts the hearing simulator filter wrapper to the application's audiogram and FFT types. The
 * last audiogram supplied is kept, so that a later change to hearing loss adaptation can apply it
 * again. FFT snapshots are read into reusable 161-point buffers and then copied into the caller's
 * curves.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Vsm.Logic.SoundControl
{
    /// <summary>
    /// Wrapper around CI DirectShow filter HearingSimulator.
    /// </summary>
    public class ciADWrapper : MultiFilterWrapper, IDisposable
    {
        private TCDTB_Aud audCurveSet;

        private double[] fftLeft = new double[161];
        private double[] fftRight = new double[161];

        public ciADWrapper(string installationPath)
            : base(installationPath)
        {
        }

        /// <summary>
        /// Copies the supplied audiogram to the sound filter.
        /// </summary>
        public void SetAudiogram(SimulatorAudiogram audiogram, EarStates earSelection)
        {
            audCurveSet = new TCDTB_Aud(audiogram.HtlLeft, audiogram.UclLeft,
                                        audiogram.HtlRight, audiogram.UclRight);
            SetAudiogram(audCurveSet);
        }

        internal new double HearingLossAdaptation
        {
            set
            {
                base.HearingLossAdaptation = value;
                // The audiogram is applied again only when simulation is on and one has already
                // been supplied; otherwise only the base value is stored.
                if (HearImpSimOn && audCurveSet != null)
                    SetAudiogram(audCurveSet);
            }
            get
            {
                return base.HearingLossAdaptation;
            }
        }
        internal bool GetNewFft(FftCurve curveLeft, FftCurve curveRight)
        {
            // Returns false and leaves both curves untouched when the base overload has no new
            // data; when it has, the curves must accept indices 0 to 160.
            if (!GetNewFft(fftLeft, fftRight))
                return false;

            for (int i = 0; i < fftLeft.Length; i++)
                curveLeft[i] = TonePoint.IntLevel(fftLeft[i]);
            for (int i = 0; i < fftRight.Length; i++)
                curveRight[i] = TonePoint.IntLevel(fftRight[i]);

            return true;
        }
    }
}
