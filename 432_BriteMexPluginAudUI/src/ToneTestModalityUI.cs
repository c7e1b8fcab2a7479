/*
 * Builds the pure tone screen around a ToneTestModality. It re-raises the screen's commands
 * through OnCommand and passes view options, overlays, configuration and audiogram updates down to
 * it. GetControlPanelForHandOut picks one control panel from the configured device name, manual
 * entry and the easy-panel setting. It keeps that panel while these stay the same, disposes and
 * replaces it when they change, and announces each new panel with OnControlPanelChanged.
 */
using System;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Pure tone audiogram screen (ToneProcess). It chooses the control panel by device, by manual
    /// entry and by the easy-panel setting, as the speech screen does.
    /// </summary>
    public class ToneTestModalityUI : TestModalityUIBase<ToneTestModality, MenuTone>
    {
        public ToneTestModalityUI(AudService service, IToneSymbolProvider symbolProvider, ILanguageSpecificSettings languageSpecificSettings,
            IToneViewOptions toneViewOptions, IToneMeasurementSettings toneMeasurementSettings)
            : base(service)
        {
            TestModality = new ToneTestModality(symbolProvider, languageSpecificSettings, service.Audiometer, service.Configuration);
            // Re-raising the screen's commands as this object's commands means listeners subscribe
            // here only.
            TestModality.ToneTmCommand += ToneView_Command;

            // The screen opens with the stored view options; ToneProcess applies later changes.
            TestModality.SplitView = toneViewOptions.SplitView;
            TestModality.MaskingAssistant = toneViewOptions.MaskingAssistant;
            TestModality.FrequencyRange = toneViewOptions.FrequencyRange;
            TestModality.ShowMaskingLevel = toneViewOptions.ShowMaskingLevel;
        }

        protected override void Dispose(bool disposing)
        {
            // The two trace lines bracket base disposal, so a hang or exception inside it shows as
            // a BEGIN without an END.
            OdsTrace.Instance.WriteInfo("Disposing ToneTestModality - BEGIN");
            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo("Disposing ToneTestModality - END");
        }

        private void ToneView_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            ToneTestModality.UpdateViews(audiogram);

            // The control panel may not exist yet, because it is only created on hand-out.
            if (BaseControlpanel != null)
            {
                BaseControlpanel.UpdateViews(audiogram);
            }
        }

        public ToneTestModality ToneTestModality
        {
            // FormView is cast back to ToneTestModality; if it held another type, the cast would
            // throw.
            get { return (ToneTestModality)FormView; }
        }

        public IToneView ToneView
        {
            get { return ToneTestModality.ToneView; }
        }

        public override IView View
        {
            get { return ToneView; }
        }

        /// <summary>
        /// This and the following setters change the live screen after construction, where the
        /// constructor used the stored options.
        /// </summary>
        public BinauralMode BinauralMode
        {
            set { ToneTestModality.BinauralMode = value; }
        }

        public GraphViewMode SplitView
        {
            set { ToneTestModality.SplitView = value; }
        }

        public bool MaskingAssistant
        {
            set { ToneTestModality.MaskingAssistant = value; }
        }

        public FrequencyRange FrequencyRange
        {
            set { ToneTestModality.FrequencyRange = value; }
        }

        public bool ShowMaskingLevel
        {
            set { ToneTestModality.ShowMaskingLevel = value; }
        }

        public void UpdateOverlays(IOverlaySelection overlaySelection)
        {
            ToneTestModality.UpdateOverlaysSelection(overlaySelection);
        }

        public override void UpdateControl(IConfiguration config)
        {
            // The screen takes the configuration before the base class handles it.
            ToneTestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        #region GetControlPanel

        /// <summary>
        /// Maps demo names to real ones as the speech screen does: "T1 Demo" to "Alligator",
        /// "T2 Demo" to "AURICAL Aud", "Jaltatec Cyrotia A450 Demo" to "Jaltatec Cyrotia A450".
        /// Manual entry or a missing name gives "Manual".
        /// </summary>
        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            // Stays null when no device options exist, and the null later selects the manual
            // panel.
            string deviceName = null;
            if (MyService.Configuration.PluginConfiguration.DeviceOptions != null)
            {
                deviceName = MyService.Configuration.PluginConfiguration.DeviceOptions.DeviceName;
            }

            // This and the next two checks replace a demo device name with the matching real
            // device name, so a demo gets the same panel as the device.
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

            // Manual entry overrides any configured device, so even a set device name gets the
            // manual panel while manual entry is on.
            if (MyService.Configuration.GeneralMeasurementSettings.ManualEntry || deviceName == null)
            {
                deviceName = "Manual";
            }

            // A panel is rebuilt when the name it reports differs from the chosen name. A panel
            // whose DeviceName never matches is therefore rebuilt on every call. For the one name
            // checked here, a change in the easy-panel setting also forces a rebuild. For example,
            // turning the setting on disposes the standard panel so the easy one is built next.
            if (BaseControlpanel != null && (deviceName != BaseControlpanel.DeviceName ||
                (deviceName == "Alligator" && MyService.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable != BaseControlpanel.IsEasyMode)))
            {
                // Disposed before the reference is dropped, so its resources are freed before the
                // replacement is made.
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }

            if (BaseControlpanel == null)
            {
                // Connection state and help keyword are read once and given to whichever panel is
                // built.
                var connectionState = MyService.Audiometer.Connected ? ConnectionState.Connected : ConnectionState.Disconnected;
                var helpKeyword = MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer.GetTmHelpKeyword(TM.Tone);
                switch (deviceName)
                {
                    case "Xeta":
                    case "Itera":
                    case "Alligator":
                        // Only this group of names has an easy variant. With the setting off, the
                        // group gets the standard panel.
                        if (MyService.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable == true)
                        {
                            BaseControlpanel = new EasyControlPanelToneAstera(MyService.Configuration, connectionState);
                        }
                        else
                        {
                            var panel = new WpfControls.ControlPanel.Tone.ControlPanelToneT1();
                            panel.ConnectionState = connectionState;
                            panel.SetConfiguration(MyService.Configuration);
                            panel.SetHelp(helpKeyword);
                            BaseControlpanel = panel;
                        }
                        break;
                    case "Aurical":
                    case "AURICAL Aud":
                    case "Sparc":
                        var panel2 = new WpfControls.ControlPanel.Tone.ControlPanelToneT2();
                        panel2.ConnectionState = connectionState;
                        panel2.SetConfiguration(MyService.Configuration);
                        panel2.SetHelp(helpKeyword);
                        BaseControlpanel = panel2;
                        break;
                    case "Jaltatec Cyrotia A450":
                        var dragonfly = new ControlPanelToneDragonfly();
                        dragonfly.SetConfiguration(MyService.Configuration);
                        dragonfly.ConnectionState = connectionState;
                        dragonfly.SetHelp(helpKeyword);
                        BaseControlpanel = dragonfly;
                        break;
                    case "Manual":
                        var manual = new WpfControls.ControlPanel.Tone.ControlPanelToneManualEntry();
                        manual.ConnectionState = connectionState;
                        manual.SetConfiguration(MyService.Configuration);
                        manual.SetHelp(helpKeyword);
                        BaseControlpanel = manual;
                        break;
                    // A name that matches no case, such as an unlisted device name from the
                    // options, gets the empty panel.
                    default:
                        BaseControlpanel = GetEmptyControlPanel(MyService);
                        break;
                }
                // Raised only when a new panel was built, not when the existing one is reused.
                OnControlPanelChanged();
            }

            // Repeated calls return the same instance as long as nothing above forced a rebuild.
            return BaseControlpanel;
        }

        #endregion
    }
}
