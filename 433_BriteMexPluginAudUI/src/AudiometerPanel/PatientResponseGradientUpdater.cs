/*
 * Chooses which patient-response gradient the frequency view model shows. Routing and responder
 * selection are only stored by their setters. Update is the only path to a redraw, and it redraws
 * only when the left or right response state differs from the stored pair. A routing or selection
 * change therefore shows only with the next changed response. With no runtime state,
 * Update(config) passes null for both sides, which selects TestEarOnly.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI.AudiometerPanel
{
    /// <summary>
    /// Keeps track of the patient's earpiece in use, and the actual patient response state,
    /// and updates the patient response gradient accordingly.
    /// </summary>
    internal sealed class PatientResponseGradientUpdater
    {
        private readonly FrequencyControlWpfVm _frequencyVm;

        /// <summary>
        /// Starting at false means a first Update(false, false) finds no change and leaves the
        /// gradient as it is.
        /// </summary>
        private bool? _patientResponseLeft = false;
        private bool? _patientResponseRight = false;

        private EarStates _routingToTheLeft;
        private EarStates _routingToTheRight;
        private PatientResponderSelection _responderSelection;

        internal PatientResponseGradientUpdater(FrequencyControlWpfVm frequencyVm)
        {
            _frequencyVm = frequencyVm;
        }

        internal void SetRoutingToTheLeft(bool isLeftGradientVisible, EarStates routingIfLeftGradientIsVisible)
        {
            // A hidden gradient on a side means no routing is recorded for that side, so the
            // calculator receives None for it.
            _routingToTheLeft = isLeftGradientVisible ? routingIfLeftGradientIsVisible : EarStates.None;
        }

        internal void SetRoutingToTheRight(bool isRightGradientVisible, EarStates routingIfRightGradientIsVisible)
        {
            _routingToTheRight = isRightGradientVisible ? routingIfRightGradientIsVisible : EarStates.None;
        }

        internal void SetResponderSelection(PatientResponderSelection value)
        {
            _responderSelection = value;
        }

        internal void Update(bool? leftResponseOn, bool? rightResponseOn)
        {
            // Equals on the boxed values treats null as equal to null, so three states per side
            // are compared: null, false and true.
            if (!Equals(_patientResponseLeft, leftResponseOn) ||
                !Equals(_patientResponseRight, rightResponseOn))
            {
                _patientResponseLeft = leftResponseOn;
                _patientResponseRight = rightResponseOn;

                SetGradient();
            }
        }

        internal void Update(IConfiguration config)
        {
            if (config.RuntimeState != null)
            {
                Update(config.RuntimeState.LeftResponseOn, config.RuntimeState.RightResponseOn);
            }
            else
            {
                Update(null, null);
            }
        }

        private void SetGradient()
        {
            // Checked in order: left false with right off or unknown gives NoneVisible. For
            // example, left false and right true with the responder enabled falls through to
            // BothVisibleRightActive.
            if (_patientResponseLeft == false && (_patientResponseRight == null || _patientResponseRight == false))
            {
                _frequencyVm.ThePrGradient = PatientResponseGradient.NoneVisible;
            }
            else if (_patientResponseRight == null || _responderSelection == PatientResponderSelection.Disabled)
            {
                _frequencyVm.ThePrGradient = PatientResponseGradient.TestEarOnly;
            }
            else if (_patientResponseLeft == true && _patientResponseRight == true)
            {
                // Only when both sides respond does routing matter; a fresh calculator is built
                // from the two stored routings each time.
                _frequencyVm.ThePrGradient = new PatientResponseGradientCalculator(_routingToTheLeft, _routingToTheRight).GetGradient();
            }
            else if (_patientResponseLeft == true)
            {
                _frequencyVm.ThePrGradient = PatientResponseGradient.BothVisibleLeftActive;
            }
            else
            {
                _frequencyVm.ThePrGradient = PatientResponseGradient.BothVisibleRightActive;
            }
        }
    }
}
