/*
 * Runs the headphone calibration as two wizard pages, right ear first and left ear second, both
 * sharing one HeadphoneRefWizard. The wizard keeps each ear's volume in a dictionary and remembers
 * which ear's sound is playing. A page starts the calibration for its ear when shown and stops it
 * when left. Its buttons change that ear's volume, which is pushed to the running calibration as
 * the offset. Finish on the left page stops the sound and writes every stored volume through the
 * headphone calibration service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationCalibration
{
    /// <summary>
    /// The headphone calibration: for each ear the calibration sound plays on the headphone and
    /// the user sets the volume until the sound level meter on the ear coupler shows the
    /// reference level; the volume found is stored as the ear's calibration offset.
    /// </summary>
    public class HeadphoneRefWizard : IHeadphoneRefWizard
    {
        private readonly VsmServiceInterface service;
        private readonly IPlayerControl playerControl;
        /// <summary>
        /// Holds only ears whose volume has been set; GetVolume reads a missing ear as 0.
        /// </summary>
        private readonly Dictionary<EarStates, double> volumes = new Dictionary<EarStates, double>();
        private readonly ControlCollection controls = new ControlCollection();
        /// <summary>
        /// Stays None while no sound plays; SetVolume and StopCalib use it to tell whether a
        /// calibration is running.
        /// </summary>
        private EarStates calibratingEar = EarStates.None;

        public HeadphoneRefWizard(VsmServiceInterface service, IPlayerControl playerControl)
        {
            this.service = service;
            this.playerControl = playerControl;
        }

        /// <summary>
        /// Read anew from the service on each use; when it is null, every calibration call here
        /// does nothing.
        /// </summary>
        private IHeadphoneCalibration Calibration
        {
            get { return ((IService)service).HeadPhoneCalibration; }
        }

        public string HelpNameSpace { get; set; }

        public string HelpKeyWord { get; set; }

        public bool ConfigurationWizard { get; set; }

        public double HeadphoneCalibrationReferenceLevel
        {
            get { return service.Configuration.ReadOnlyConfiguration.Calibration.HeadphoneCalibrationReferenceLevel; }
        }

        /// <summary>
        /// Clears and refills the same collection, so each call returns the same object holding new
        /// pages.
        /// </summary>
        public ControlCollection GetWizardPages(bool configurationWizard)
        {
            ConfigurationWizard = configurationWizard;
            controls.Clear();
            controls.Add(new HeadphoneRefPage(this, EarStates.Right, HelpNameSpace, HelpKeyWord));
            controls.Add(new HeadphoneRefPage(this, EarStates.Left, HelpNameSpace, HelpKeyWord));
            return controls;
        }

        public void StartCalib(EarStates ear)
        {
            IHeadphoneCalibration calibration = Calibration;
            if (calibration == null)
                return;
            // calibratingEar is set first so that volume changes made after this call reach the
            // running calibration. The offset is taken from the ear's stored volume (0 on the
            // first run) before the sound starts.
            calibratingEar = ear;
            calibration.StartCalibration(ear);
            calibration.CalibOffset = GetVolume(ear);
            calibration.PlayCalibrationSound();
        }

        public void StopCalib()
        {
            IHeadphoneCalibration calibration = Calibration;
            // Returns early when nothing is running, so calling Deactivate and Finish on the same
            // page stops the sound only once.
            if (calibration == null || calibratingEar == EarStates.None)
                return;
            calibration.StopCalibrationSound();
            calibration.StopCalibration();
            calibratingEar = EarStates.None;
        }

        public double GetVolume(EarStates ear)
        {
            double volume;
            return volumes.TryGetValue(ear, out volume) ? volume : 0.0;
        }

        public void SetVolume(EarStates ear, double vol)
        {
            volumes[ear] = vol;
            // Only the ear being calibrated updates the live offset; a volume for any other ear is
            // kept until that ear's page starts it.
            if (ear == calibratingEar && Calibration != null)
                Calibration.CalibOffset = vol;
        }

        public void AdjustVolume(EarStates ear, double deltaVal)
        {
            // Example: from 0, two +1 clicks and one -0.1 click give 1.9 as a plain double sum,
            // with no rounding to the step size.
            SetVolume(ear, GetVolume(ear) + deltaVal);
        }

        /// <summary>Stores the volume found for each ear as its calibration offset.</summary>
        public void StoreCalibrationOffsets()
        {
            IHeadphoneCalibration calibration = Calibration;
            if (calibration == null)
                return;
            // Ears that were never adjusted have no entry, so they get no StoreCalibOffset call.
            foreach (KeyValuePair<EarStates, double> volume in volumes)
                calibration.StoreCalibOffset(volume.Key, volume.Value);
        }
    }

    /// <summary>
    /// One ear of the headphone calibration: starts the calibration sound on the ear when shown;
    /// the buttons turn the volume up or down by 1 dB (0.1 dB fine).
    /// </summary>
    public class HeadphoneRefPage : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly IHeadphoneRefWizard wizard;
        private readonly EarStates ear;
        private readonly Label volume = new Label { Dock = DockStyle.Top, Height = 24 };

        public HeadphoneRefPage(IHeadphoneRefWizard wizard, EarStates ear, string helpNameSpace, string helpKeyword)
        {
            this.wizard = wizard;
            this.ear = ear;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            // Each step gets its own button, and copying it into delta gives each click handler
            // its own step value.
            foreach (double step in new[] { -1.0, -0.1, 0.1, 1.0 })
            {
                double delta = step;
                // Positive steps get a + sign and negative ones show their own minus, for example
                // +0.1 and -1.
                var button = new Button { Text = step > 0 ? "+" + step : step.ToString(), Width = 50 };
                // The label is refreshed from the wizard after each click, so it shows the running
                // total including earlier clicks.
                button.Click += delegate { wizard.AdjustVolume(ear, delta); ShowVolume(); };
                buttons.Controls.Add(button);
            }
            Controls.Add(volume);
            Controls.Add(buttons);
            // The ear's format string takes the reference level as its argument.
            SpeakerCalibPages.Text(this, DockStyle.Top).Text = String.Format(OdsResourceManager.Instance.GetString(ear == EarStates.Left ? "strHeadphoneLeft" : "strHeadphoneRight"), wizard.HeadphoneCalibrationReferenceLevel);
            SpeakerCalibPages.Style(this);
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strHeadphoneCalib");
        }

        private void ShowVolume()
        {
            volume.Text = String.Format(OdsResourceManager.Instance.GetString("strVolume"), wizard.GetVolume(ear));
        }

        public override void Activate()
        {
            base.Activate();
            // Because the calibration starts on Activate and stops on Deactivate, only the ear of
            // the page being shown ever plays.
            wizard.StartCalib(ear);
            ShowVolume();
        }

        public override void Deactivate()
        {
            wizard.StopCalib();
            base.Deactivate();
        }

        public override bool FinishEnabled
        {
            // Only the left page, which comes second, offers Finish.
            get { return ear == EarStates.Left; }
        }

        public override bool Finish()
        {
            // The sound is stopped before the offsets of both ears are written.
            wizard.StopCalib();
            wizard.StoreCalibrationOffsets();
            return true;
        }

        public override void Cancel()
        {
            wizard.StopCalib();
        }
    }
}
