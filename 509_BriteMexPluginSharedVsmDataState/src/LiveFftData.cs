using System;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    /// <summary>
    ///     Holds two set of live curves, one for the left ear and one for the  right.
    /// </summary>
    public class LiveFftData : ILiveFftData
    {
        #region Data members
        /// <summary>
        /// Both ears are made once and never replaced, so callers can hold on to the references
        /// they get.
        /// </summary>
        private LiveFftCurves leftear = new LiveFftCurves(EarStates.Left);
        private LiveFftCurves rightear = new LiveFftCurves(EarStates.Right);
        #endregion

        #region Public properties
        ILiveFftCurves ILiveFftData.this[EarStates ear]
        {
            get
            {
                return this[ear];
            }
        }
        /// <summary>
        ///     Gets the Live curves associated to the passed EarState,
        /// </summary>
        /// <param name="ear">
        ///     Valid EarStates are EarStates.Right or EarStates.Left.
        /// </param>
        /// <returns>
        ///     LiveFftCurves object for the passed Ear.
        ///     Invalid if the CurveState of the ear in question is invalid (<see cref="LiveFftCurves.Valid"/>).
        /// </returns>
        /// <exception cref="BriteMex.Plugin.Shared.Vsm.Types.UnsupportedEarStateException">
        ///     Thrown if EarStates is not valid.
        /// </exception>
        public LiveFftCurves this[EarStates ear]
        {
            get
            {
                if (ear == EarStates.Left)
                {
                    return leftear;

                }
                else if (ear == EarStates.Right)
                {
                    return rightear;

                }
                // Any value but Left or Right, LeftRight included, is logged and then throws.
                Diagnostics.OdsTrace.Instance.WriteError(String.Format("Unsupported EarState. ear = {0}", ear.ToString()));
                throw new UnsupportedEarStateException();
                
            }
    }
        #endregion

        #region public methods
        /// <summary>
        /// Clears the curves of both ears and keeps the objects themselves.
        /// </summary>
        public void ClearCurves()
        {
            leftear.ClearCurves();
            rightear.ClearCurves();
        }
        #endregion

    }
}
