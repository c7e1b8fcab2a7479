/*
 * Builds the loudness scaling test modality for the service and picks which control panel to hand
 * out for the currently selected audiometer. The constructor creates the test modality and relays
 * its Command events through OnCommand. GetControlPanelForHandOut reuses the cached
 * BaseControlpanel while the device name still matches. Otherwise it disposes the panel and builds
 * a new one, raising OnControlPanelChanged after each rebuild. Update calls from the process go to
 * both the base class and the test modality, and audiogram updates also reach the shared
 * LoudnessScalingDataHandler.
 */
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Properties;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling;
using BriteMex.Plugin.Aud.UI.WpfControls.LoudnessScaling;

namespace BriteMex.Plugin.Aud.UI
{
    internal class LoudnessScalingModalityUI : TestModalityUIBase<LoudnessScalingTestModality, MenuLoudnessScaling>
    {
        public LoudnessScalingModalityUI(AudService service)
            : base(service)
        {
            TestModality = new LoudnessScalingTestModality(service.Configuration,
                                                           service.Audiometer);
            TestModality.Command += TestModality_Command;

        }

        /// <summary>
        /// Passes commands raised by the test modality on through the base OnCommand, so listeners
        /// of this UI object receive them.
        /// </summary>
        private void TestModality_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            // The device name for the licensed loudness scaling feature decides two things:
            // whether the cached panel is stale and which panel type to build.
            string newSelectedAudiometer = MyService.GetDeviceName(License.ControledFeatures.LoudnessScaling);
            // Disposing the old panel and setting it to null here makes the null check below
            // rebuild it for the new device.
            if (ShouldWeDisposeOldControlPanel(newSelectedAudiometer))
            {
                BaseControlpanel.Dispose();
                BaseControlpanel = null;
            }
            if (BaseControlpanel == null)
            {
                // A null result counts as false: only an explicit true enables the device-specific
                // panels, and anything else uses the empty panel.
                bool? isLoudnessScalingEnabled =
                    MyService.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.LoudnessScaling);

                if (isLoudnessScalingEnabled.HasValue && isLoudnessScalingEnabled.GetValueOrDefault())
                {
                    // Each listed device name maps to one of three panels: the empty panel,
                    // LoudnessScalingControlPanelT1 or LoudnessScalingControlPanelT2. A name that
                    // matches no case leaves BaseControlpanel null, so null is returned and the
                    // rebuild is tried again on the next call.
                    switch (newSelectedAudiometer)
                    {
                        case "Xeta":
                        case "Itera":
                        case "Manual":
                        case "NoDevice":
                        case "Jaltatec Madsen A450":
                            BaseControlpanel = GetEmptyControlPanel(MyService);
                            break;
                        case "Alligator":
                        case "Astera":
                        {
                            // The panel gets the configuration and a help keyword derived from the
                            // audiometer capability and TM.LoudnessScaling. Its connection state
                            // mirrors the audiometer at the moment it is built.
                            LoudnessScalingControlPanelT1 lsP1 =
                                new LoudnessScalingControlPanelT1();
                            lsP1.SetConfiguration(MyService.Configuration);
                            lsP1.SetHelp(EnumUtil.GetTmHelpKeyword(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer, TM.LoudnessScaling));
                            BaseControlpanel = lsP1;
                            BaseControlpanel.ConnectionState = MyService.Audiometer.Connected
                                                                   ? ConnectionState.Connected
                                                                   : ConnectionState.NotConnected;
                            break;
                        }
                        case "Aurical":
                        case "AURICAL Aud":
                        case "Sparc":
                        {
                            // Same setup as the T1 panel, for the second group of device names.
                            LoudnessScalingControlPanelT2 lsP2 =
                                new LoudnessScalingControlPanelT2();
                            lsP2.SetConfiguration(MyService.Configuration);
                            lsP2.SetHelp(EnumUtil.GetTmHelpKeyword(MyService.Configuration.RuntimeState.DeviceCapabilities.Audiometer, TM.LoudnessScaling));
                            BaseControlpanel = lsP2;
                            BaseControlpanel.ConnectionState = MyService.Audiometer.Connected
                                                                   ? ConnectionState.Connected
                                                                   : ConnectionState.NotConnected;
                            break;
                        }
                    }
                }
                else
                {
                    BaseControlpanel = GetEmptyControlPanel(MyService);
                }
                // Raised once per rebuild, including when the empty panel is chosen, but not when
                // the cached panel is reused.
                OnControlPanelChanged();
            }
            return BaseControlpanel;
        }

        /// <summary>
        /// Returns true only when a panel exists and its DeviceName differs from the new selection
        /// under DeviceNameUtil.Equals.
        /// </summary>
        private bool ShouldWeDisposeOldControlPanel(string newSelectedDevice)
        {
            if (BaseControlpanel == null)
            {
                return false; //there is no controlpanel so there is nothing to dispose!
            }
            return !(DeviceNameUtil.Equals(newSelectedDevice, BaseControlpanel.DeviceName));
        }

        public override IView View
        {
            get
            {
                return TestModality.LoudnessScalingView;
            }
        }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            TestModality.UpdateViews(audiogram);
            // Besides redrawing the modality views, the audiogram refreshes the unusable areas
            // kept by the shared LoudnessScalingDataHandler instance.
            LoudnessScalingDataHandler.Instance.UpdateUnusableAreas(audiogram);
        }
        public override void UpdateControl(BriteMex.Plugin.Aud.IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
        
            // The stimulus description shown by the modality is taken from the left channel of the
            // full measurement settings only.
            string channelDescription = AudiometerPanelProcessBase.GetChannelDescription(measSettings,
                                                                                         Channel.Left);
            TestModality.SetStimulusDescription(channelDescription);
        }

        /// <summary>
        /// The test modality is updated before the base here, the reverse of the order in the
        /// measurement-settings overload.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            TestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        /// <summary>
        /// Returns the base FormView cast to LoudnessScalingTestModality. The direct cast throws if
        /// FormView holds another type.
        /// </summary>
        public LoudnessScalingTestModality LoudnessScalingTestModality
        {
            get
            {
                return (LoudnessScalingTestModality)FormView;
            }
        }
    }
}
