/*
 * Adapts the QuickSIN test modality to the audiology service. It builds and caches the control
 * panel that suits the connected device and the feature license, and it chooses how much of the
 * QuickSIN view to refresh. The audiogram-changed handler raises a flag for one update.
 * HowShouldWeUpdateQuickSinView weighs that flag, the license and
 * QuickSINProcess.ActivatingQuickSIN to pick a read-only refresh, a full refresh or none. Settings
 * and configuration updates reach the modality before the base class sees them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.QuickSin;

namespace BriteMex.Plugin.Aud.UI
{
    internal class QuickSINModalityUI : TestModalityUIBase<QuickSINTestModality, MenuQuickSinAndLipRead>
    {
        /// <summary>
        /// True only while Service_AudiogramChanged runs, so an update it triggers counts as one
        /// that must reach the view.
        /// </summary>
        private bool audiogramHasChanged;

        public QuickSINModalityUI(AudService service)
            : base(service)
        {
            TestModality = new QuickSINTestModality(service.Configuration, MyService.Audiometer);
            MyService.AudiogramChanged += Service_AudiogramChanged;
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            string deviceName = GetDeviceName(MyService);
            
            if (deviceName == "Manual")
            {
                deviceName = "NoDevice";
            }
            // These names share one panel and are folded into the name that selects the T2 panel
            // in GetControlPanel_WithLicense.
            if (deviceName == "Aurical" || deviceName == "T2 Demo" || deviceName == "Jaltatec Madsen A450" || deviceName == "Jaltatec Madsen A450 Demo")
            {
                deviceName = "AURICAL Aud";
            }

            // A cached panel is kept only while its device name still matches; otherwise it is
            // disposed and cleared, so the next block builds a replacement.
            if (BaseControlpanel != null && !DeviceNameUtil.Equals(deviceName, BaseControlpanel.DeviceName))
            {
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }

            if (BaseControlpanel == null)
            {
                // A null license result counts as disabled and yields the empty panel.
                bool? featureEnabled = MyService.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.TestModalityQsin);
                BaseControlpanel = featureEnabled.HasValue && featureEnabled.Value
                                       ? GetControlPanel_WithLicense(deviceName)
                                       : GetEmptyControlPanel(MyService);


                // Listeners hear of a panel change only when a new panel was built, not when the
                // cached one is returned.
                OnControlPanelChanged();
            }

            return BaseControlpanel;
        }

        /// <summary>
        /// Builds the panel for a normalized device name and primes it with the current connection
        /// state, the configuration and the QuickSIN help keyword; a name with no case throws
        /// ArgumentException.
        /// </summary>
        private IControlPanel GetControlPanel_WithLicense(string deviceName)
        {
            switch (deviceName)
            {
                    case "T1 Demo":
                    case "Astera":
                    case "Alligator":
                        {
                            var cp = new ControlPanelQuickSinT1 { ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.NotConnected };
                            cp.SetConfiguration(MyService.Configuration);
                            cp.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.QuickSIN));
                            return cp;
                        }
                    case "Aurical":
                    case "AURICAL Aud":
                    case "T2 Demo":
                    case "Jaltatec Madsen A450":
                    case "Jaltatec Madsen A450 Demo":
                        {
                            var cp = new ControlPanelQuickSinT2 { ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.NotConnected };
                            cp.SetConfiguration(MyService.Configuration);
                            cp.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.QuickSIN));
                            return cp;
                        }
                    case "Manual":
                    case "NoDevice":
                        return GetEmptyControlPanel(MyService);
                    default:
                        throw new ArgumentException("QuickSINModalityUI.GetControlPanel_WithLicense says: Unknown device name - " + deviceName);
            }
        }

        private string GetDeviceName(AudService service)
        {
            bool? featureEnabled = service.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.TestModalityQsin);
            return (featureEnabled.HasValue && featureEnabled.Value)
                ? DeviceNameUtil.GetRealDeviceName(service.Audiometer.DeviceInfo.MakeModel) :
                              "Manual";
        }

        public override IView View
        {
            get { return TestModality.QuickSINView; }
        }

        private void Service_AudiogramChanged(object sender, EventArgs e)
        {
            // Raised around the update so HowShouldWeUpdateQuickSinView asks for a full view
            // update, then lowered again.
            audiogramHasChanged = true;
            UpdateTMViews(MyService.Audiogram);
            audiogramHasChanged = false;
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram) {
            UpdateView(audiogram, false);
        }

        /// <summary>
        /// License-only path: when licensed, this always does a full update with the service's
        /// current audiogram.
        /// </summary>
        internal void UpdateView() {
            UpdateView(MyService.Audiogram, true);
        }

        private void UpdateView(IAudioMeasurement audiogram, bool onlyCareAboutLicense) {
            switch (HowShouldWeUpdateQuickSinView(onlyCareAboutLicense)) {
                case AllNothingSomething.All:
                    TestModality.UpdateReadonlyPartOfView(audiogram);
                    break;
                case AllNothingSomething.Nothing:
                    break;
                case AllNothingSomething.Something:
                    TestModality.UpdateView(audiogram);
                    break;
            }
        }

        /// <summary>
        /// An unlicensed or unknown license gives All. Otherwise a license-only request, an
        /// activation in progress or a pending audiogram change gives Something, and anything else
        /// gives Nothing. Example: licensed, with UpdateTMViews called outside activation and no
        /// audiogram event, the result is Nothing and the view is left alone.
        /// </summary>
        private AllNothingSomething HowShouldWeUpdateQuickSinView(bool onlyCareAboutLicense) {
            bool? featureEnabled = MyService.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.TestModalityQsin);
            if (!(featureEnabled.HasValue && featureEnabled.Value))
                return AllNothingSomething.All;
            if (onlyCareAboutLicense)
                return AllNothingSomething.Something;
            if (QuickSINProcess.ActivatingQuickSIN)
                return AllNothingSomething.Something;
            if (!audiogramHasChanged)
                return AllNothingSomething.Nothing;
            return AllNothingSomething.Something;
        }


        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Continuous playback is checked or unchecked only when the delta carries a new value
            // for it.
            if (MeasurementSettingsHelper.NewValueContPlayback(deltaMeasSettings))
            {
                TestModality.Check_Or_Uncheck_ContinuousPlayback(measSettings.MeasCond.ContPlayback);
            }

            base.UpdateControl(measSettings, deltaMeasSettings);
        }

        public override void UpdateControl(IConfiguration config)
        {
            TestModality.UpdateTestType(config.QuickSINMeasurementSettings.SelectedTestType);
            base.UpdateControl(config);
        }

        public QuickSINTestModality QuickSINTestModality
        {
            get { return (QuickSINTestModality)FormView; }
        }

        public override void Activate(bool activate)
        {
            // Only the QuickSIN view receives the flag; the base implementation is not called.
            TestModality.QuickSINView.Activate(activate);
        }
    }
}
