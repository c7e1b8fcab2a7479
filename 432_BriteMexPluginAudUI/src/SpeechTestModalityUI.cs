/*
 * Provides the speech audiometry UI for one aided condition. It creates the speech test modality
 * with tone and speech symbol providers and forwards its commands. Before refreshing views, it
 * stamps its aided condition on the audiogram. It also chooses the speech control panel for the
 * configured device. The chosen panel is cached in BaseControlpanel and rebuilt only when
 * ShouldWeDisposeOldControlPanel finds that the device name or the easy-panel setting no longer
 * fits it, and each rebuild raises the control panel changed event.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    public class SpeechTestModalityUI : TestModalityUIBase<SpeechTestModality, MenuSpeech>
    {
        /// <summary>
        /// Fixed at construction; every UpdateTMViews call writes it into the audiogram's speech
        /// data.
        /// </summary>
        private readonly AidedCondition _aided;

        public SpeechTestModalityUI(AudService service, IToneSymbolProvider symbolProvider, AidedCondition aided, ISpeechViewOptions speechViewOptions)  
            : base(service)
        {
            _aided = aided;

            // Speech symbols are built from the generic symbol dictionary, separately from the
            // tone symbol provider passed in.
            var speechSymbolProvider = SpeechSymbolProvider.Create(SymbolProviderGeneric.Instance.SymbolDictionary);

            TestModality = new SpeechTestModality(symbolProvider, speechSymbolProvider, aided, service.Audiometer, service.Configuration);
            TestModality.Command += SpeechView_Command;
            // Every instance sets the modality to the wide frequency range.
            TestModality.FrequencyRange = FrequencyRange.Wide;
        }

        protected override void Dispose(bool disposing)
        {
            // Trace lines bracket the base disposal, one before and one after.
            OdsTrace.Instance.WriteInfo("Disposing SpeechTestModality - BEGIN");
            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo("Disposing SpeechTestModality - END");
        }

        private void SpeechView_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            // This changes the shared audiogram so the views drawn next show this instance's aided
            // condition; instances with different conditions overwrite each other's value whenever
            // each one updates.
            audiogram.Speech.PresentAidedCondition = _aided;

            ((SpeechTestModality)FormView).UpdateViews(audiogram);

            // The control panel may not have been built yet, so it is updated only when present.
            if (BaseControlpanel != null)
            {
                BaseControlpanel.UpdateViews(audiogram);
            }
        }

        public IView SpeechView
        {
            // Both this property and View read through FormView, which must be a
            // SpeechTestModality or the cast throws.
            get { return ((SpeechTestModality)FormView).SpeechView; }
        }

        public override IView View
        {
            get { return SpeechView; }
        }

        public SpeechTestModality SpeechTestModality
        {
            get { return (SpeechTestModality)FormView; }
        }

        public void OpenGraphContextMenu()
        {
            SpeechTestModality.OpenGraphContextMenu();
        }

        public override void UpdateControl(IConfiguration config)
        {
            // The modality's own controls are updated before the base class handles the
            // configuration.
            SpeechTestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        #region GetControlPanel

        /// <summary>
        /// Maps demo names to real ones: "T1 Demo" to "Alligator", "T2 Demo" to "AURICAL Aud", and
        /// "Jaltatec Cyrotia A450 Demo" to "Jaltatec Cyrotia A450". Manual entry or a missing name
        /// forces "Manual". The license is not checked here, unlike the special tests.
        /// </summary>
        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            string deviceName = null;
            if (MyService.Configuration.PluginConfiguration.DeviceOptions != null)
            {
                deviceName = MyService.Configuration.PluginConfiguration.DeviceOptions.DeviceName;
            }

            // Some current device names is not valid device names in the eq table.
            if (deviceName == "T1 Demo")
            {
                deviceName = "Alligator";
            }
            
            if (deviceName == "T2 Demo")
            {
                deviceName = "AURICAL Aud";
            }
            
            if (deviceName == "Jaltatec Cyrotia A450 Demo")
            {
                deviceName = "Jaltatec Cyrotia A450";
            }
            
            // Checked after the demo mapping, so manual entry overrides any configured device; for
            // example "T2 Demo" with ManualEntry on ends as "Manual", not "AURICAL Aud".
            if (MyService.Configuration.GeneralMeasurementSettings.ManualEntry || deviceName == null)
            {
                deviceName = "Manual";
            }

            if (ShouldWeDisposeOldControlPanel(deviceName))
            {
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }

            if (BaseControlpanel == null)
            {
                // A name matching no case leaves BaseControlpanel null; the change event is still
                // raised and null is returned.
                switch (deviceName)
                {
                    case "Xeta":
                    case "Itera":
                    case "Alligator":
                        // Only these three names can get an easy panel, and only while easy panels
                        // are enabled; otherwise the T1 panel is built with the configuration, the
                        // speech help keyword and the connection state at this moment.
                        if (MyService.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable == true)
                        {
                            BaseControlpanel = new EasyControlPanelSpeechAstera(MyService.Configuration, MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected);
                        }
                        else
                        {
                            BaseControlpanel = new WpfControls.ControlPanel.Speech.ControlPanelSpeechT1();
                            BaseControlpanel.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                            var panel = (WpfControls.ControlPanel.Speech.ControlPanelSpeechT1)BaseControlpanel;
                            panel.SetConfiguration(MyService.Configuration);
                            panel.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SpeechAudiometry));
                        }
                        break;
                    case "Aurical":
                    case "AURICAL Aud":
                    case "Sparc":
                        // The T2 panel is set up like the T1 panel; as in every case here, the
                        // connection state is a snapshot taken at creation and is not followed
                        // afterwards.
                        BaseControlpanel = new WpfControls.ControlPanel.Speech.ControlPanelSpeechT2();
                        BaseControlpanel.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                        var panel1 = (WpfControls.ControlPanel.Speech.ControlPanelSpeechT2)BaseControlpanel;
                        panel1.SetConfiguration(MyService.Configuration);
                        panel1.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SpeechAudiometry));
                        break;
                    case "NoDevice":
                        BaseControlpanel = GetEmptyControlPanel(MyService);
                        break;
                    case "Jaltatec Cyrotia A450":
                        // The demo name was mapped to this real name above, so both share this
                        // panel, which step 2 of ShouldWeDisposeOldControlPanel keeps as long as
                        // the name is unchanged.
                        BaseControlpanel = new ControlPanelSpeechDragonfly();
                        var dragonfly = (ControlPanelSpeechDragonfly)BaseControlpanel;
                        dragonfly.SetConfiguration(MyService.Configuration);
                        dragonfly.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                        dragonfly.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SpeechAudiometry));
                        break;
                    case "Manual":
                        // Reached both when ManualEntry is on and when no device name is
                        // configured.
                        var speechManualEntry = new WpfControls.ControlPanel.Speech.ControlPanelSpeechManualEntry();
                        speechManualEntry.ConnectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                        var manual = speechManualEntry;
                        manual.SetConfiguration(MyService.Configuration);
                        BaseControlpanel = manual;
                        speechManualEntry.SetHelp(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.SpeechAudiometry));
                        break;
                }
                OnControlPanelChanged(); // Event that panel has changed
            }

            return BaseControlpanel;
        }

        // Check if device has changed
        private bool ShouldWeDisposeOldControlPanel(string newSelectedDevice)
        {
            //  0. Don't throw away a control panel that isn't even here!
            if (BaseControlpanel == null)
            {
                // With no cached panel there is nothing to dispose, and the caller builds a new
                // one anyway.
                return false;
            }

            // 1. If newSelectedDevice has changed from the name of the present control panel, we should dispose it
            if (newSelectedDevice != BaseControlpanel.DeviceName)
            {
                // The plain string operator is used, so any difference, including letter case,
                // counts as a different device.
                return true;
            }

            // 2. The control panel of this device is always kept when the device name is unchanged
            if (newSelectedDevice == "Jaltatec Cyrotia A450")
            {
                return false;
            }

            // 3. If BaseControlpanel is not of the right kind, we should dispose it
            bool easyPanel = MyService.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable;
            // When the panel's easy mode already matches the setting, the panel is kept.
            if (easyPanel == BaseControlpanel.IsEasyMode)
            {
                return false;
            }

            // Reached only when the panel's mode and the setting differ.
            bool easyPanelExits = DeviceNameUtil.IsEasyPanelAvailable(newSelectedDevice);

            // Example: an Alligator panel built in normal mode, then easy panels enabled; the
            // modes differ, so if DeviceNameUtil reports an easy panel for "Alligator" the method
            // returns true and an easy panel is built, and if not, the normal panel stays. Turning
            // easy panels off always disposes a cached easy panel.
            if (easyPanel == true && easyPanelExits == false)
            {
                // If we try to create an easy panel that doesn't exits. create a non easy panel instead
                return false;
            }

            // The panel is not of the right kind and the right kind is available.
            // Return true to dispose the control panel.
            return true;
        }


        #endregion
    }
}
