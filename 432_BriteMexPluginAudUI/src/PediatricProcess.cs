/*
 * Runs the pediatric test process: activation builds the pediatric modality UI on first use, and
 * deactivation calls VraDevices.Instance.Stop(true); both then switch the pediatric view on or
 * off. Audiometer events update the control panel, the modality UI and the WPF view. The View
 * property reaches that view through the modality UI, the test modality and the view host, and
 * returns null if any link is missing. UpdateState clears the WPF symbol cache before refreshing
 * views and controls.
 */
using BriteMex.Plugin.Aud.Logic;
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.Data;
using BriteMex.GuiTools;
using TT = BriteMex.Plugin.Aud.TestType;
using System.Windows;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI
{
    public class PediatricProcess : ProcessBase
	{
        private IPediatricViewOptions pediatricViewOptions;

        private PediatricModalityUI pediatricModalityUI;

        /// <summary>
        /// Reports TM.SIV as this process's modality type.
        /// </summary>
        protected internal override TM TMType
        {
            get { return TM.SIV; }
        }

        public override EndEditingResult CanEndEditing()
        {
            // Defers to the WPF view; without one, Cancel is returned.
            if (View != null)
            {
                return View.CanEndEditing();
            }
            return EndEditingResult.Cancel;
        }


        protected internal override void CreateCommands()
        {
            base.CreateCommands();
        }

        protected override void Service_ActiveTestModalityChanged(object sender, BriteMex.Plugin.EventArgs<string> e)
        {
            // True only for "PediatricTest"; any other name deactivates.
            ActivateTM(e.Value == "PediatricTest");
        }

        protected internal override void Service_ConnectedChanged(object sender, EventArgs e)
        {
            // Base runs first, then the control panel is refreshed from configuration and the
            // status panel follows the connection; pediatricModalityUI must already exist.
            base.Service_ConnectedChanged(sender, e);
            ControlPanelProcess.ControlPanel.UpdateControl(Service.Configuration);
            pediatricModalityUI.PediatricTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
        }

        protected override void Audiometer_MeasurementSettings(object sender, MeasurementSettingsEventArgs e)
        {
            ControlPanelProcess.UpdateControl(e.Full, e.Delta);
            if (DerivedTestModalityUI != null)
            {
                DerivedTestModalityUI.UpdateControl(e.Full,e.Delta);
            }
            // The warning flag is recomputed from the full settings on every update, so View must
            // be non-null here.
            View.ShowWarning = TestModalityUtil.ShowWarningFromPediatric(e.Full);
        }

        protected override void Audiometer_SoundStatusChanged(object sender,SoundStatusEventArgs e)
        {
            View.UpdateSoundStatus(e);
        }

        public IPediatricViewOptions PediatricViewOptions
        {
            get
            {
                // Binds the view options on the first access that finds them; while the
                // configuration or its options are null it returns null and tries again on the
                // next read.
                InitViewOptions();
                return pediatricViewOptions;
            }
        }
        private void InitViewOptions()
        {
            if (pediatricViewOptions != null || Configuration == null || Configuration.PediatricViewOptions == null)
            {
                return;
            }
            pediatricViewOptions = Configuration.PediatricViewOptions;
            // Subscribed once only, because the early return skips this after the field is set.
            pediatricViewOptions.OptionsChanged += PediatricViewOptions_OptionsChanged;
        }
        private void PediatricViewOptions_OptionsChanged(object sender, EventArgs e)
        {
        }

        protected internal override void UpdateState()
        {
            base.UpdateState();
            if (DerivedTestModalityUI != null)
            {
                // The cache is cleared before the views are refreshed, so the refresh below starts
                // from an empty cache.
                WpfSymbolProviderBase.ClearWpfSymbolCache();

                if (Service.Audiogram != null)
                {
                    DerivedTestModalityUI.UpdateTMViews(Service.Audiogram);
                }
                DerivedTestModalityUI.UpdateControl(Configuration);
            }
        }

        protected internal override IAudTestModalityUI DerivedTestModalityUI
        {
            get { return pediatricModalityUI; }
            set { pediatricModalityUI = (PediatricModalityUI)value; }
        }

        protected override void ActivateTM(bool activate)
        {
	        if (activate)
	        {
	            // The modality UI is created once and reused across activations;
	            // ToneSymbolProvider.Create runs first, so the symbols follow the configured
	            // selection.
	            if (DerivedTestModalityUI == null)
	            {
	                ToneSymbolProvider.Create(Service.Configuration.PluginConfiguration.SymbolSelection);
	                DerivedTestModalityUI = new PediatricModalityUI(Service);
	            }
	            InitAudiometerPanelProcess();

	            pediatricModalityUI.PediatricTestModality.ShowMeasurementStatusPanel = Service.Audiometer.Connected;
	            if (Service.Audiogram != null)
	            {
	                pediatricModalityUI.UpdateTMViews(Service.Audiogram);
	            }
	        }
	        else
            {
                // Deactivation stops the devices before the view is switched off.
                VraDevices.Instance.Stop(true);
	        }
            // Runs in both states, so the modality UI must exist even when deactivating.
            pediatricModalityUI.PediatricTestModality.PediatricView.Activate(activate);
            base.ActivateTM(activate);
        }

        private void InitAudiometerPanelProcess()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected internal override void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            base.Audiometer_PatientResponse(sender, e);
        }

        private bool GetAnswerFromUser()
        {
            // Shows a yes/no warning with the Play100dB resource text and returns the dialog
            // result cast to bool.
            var buttonDialog = ButtonDialog.GetYesNoDialog_Warning(string.Empty, AudStringResources.Play100dB, null);
            return (bool) buttonDialog.JalvetroShowDialog();
        }
	
        private WPFPediatricView View
        {
            get
            {
                // Any missing link gives a null view instead of an exception.
                if (pediatricModalityUI == null) { return null; }
                if (pediatricModalityUI.PediatricTestModality == null) { return null; }
                var host = pediatricModalityUI.PediatricTestModality.PediatricView;
                if (host != null)
                {
                    return host.WPFElement;
                }
                return null;
            }
        }
	}
}
