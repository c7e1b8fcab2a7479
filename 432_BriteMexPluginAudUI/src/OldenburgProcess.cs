/*
 * Runs the Oldenburg test modality inside the ProcessBase framework with little event handling of
 * its own. Its TMType is Undefined, and it ignores sound status and active test modality changes.
 * Measurement settings go straight to the modality UI. ActivateTM creates the OldenburgModalityUI
 * on the first activation and then hands over to the base class.
 */
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    public class OldenburgProcess : ProcessBase
    {
        private OldenburgModalityUI oldenburgScalingModalityUI;

        protected internal override TM TMType
        {
            get
            {
                return TM.Undefined;
            }
        }

        /// <summary>
        /// Settings are passed to the modality UI through its IUpdateControl interface; the control
        /// panel is not updated here.
        /// </summary>
        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            ((IUpdateControl)DerivedTestModalityUI).UpdateControl(e.Full, e.Delta);
        }

        protected override void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
        }

        protected override void Service_ActiveTestModalityChanged(object sender, BriteMex.Plugin.EventArgs<string> e)
        {
        }

        protected override void ActivateTM(bool activate)
        {
            if (activate)
            {
                // The modality UI is created once and reused on later activations, and
                // deactivation keeps the instance.
                if (DerivedTestModalityUI == null)
                {
                    DerivedTestModalityUI = new OldenburgModalityUI(Service);
                }
            }
            base.ActivateTM(activate);
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get
            {
                return oldenburgScalingModalityUI;
            }
            set
            {
                oldenburgScalingModalityUI = (OldenburgModalityUI)value;
            }
        }

        /// <summary>
        /// Walks from the modality UI to the test modality to the hosted view, returning null if
        /// any of them is missing.
        /// </summary>
        private WpfOldenburgView View
        {
            get
            {
                if (oldenburgScalingModalityUI == null)
                {
                    return null;
                }
                if (oldenburgScalingModalityUI.OldenburgTestModality == null)
                {
                    return null;
                }
                WPFHostView<WpfOldenburgView> wpfView = oldenburgScalingModalityUI.OldenburgTestModality.OldenburgView;
                if (wpfView != null)
                {
                    return wpfView.WPFElement;
                }
                return null;
            }
        }

        protected internal override void UpdateState()
        {
            // The configuration reaches the modality UI before the base update runs, and this step
            // is skipped until the UI exists.
            if (oldenburgScalingModalityUI != null)
            {
                oldenburgScalingModalityUI.UpdateControl(Configuration);
            }
            base.UpdateState();
        }
    }
}
