/*
 * Carries a request to begin editing one ear's recorded FFT data under the given action data, and
 * keeps the host's yes-or-no reply for the caller to read through EditAllowed.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    internal class BeginEditFftData : BeginEditingNotification
    {
        /// <summary>
        /// Stays false until Response runs, so a request that gets no answer reads as refused.
        /// </summary>
        private bool editAllowed = false;

        internal BeginEditFftData(RecordedFftDataOneEar fftData, ActionData actionData)
            : base(actionData, fftData)
        {
        }

        public override void Response(bool accepted)
        {
            editAllowed = accepted;
        }

        internal bool EditAllowed
        {
            get { return editAllowed; }
        }
    }
}
