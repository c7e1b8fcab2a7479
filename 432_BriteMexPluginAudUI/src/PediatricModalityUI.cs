/*
 * Connects the pediatric test modality to the audio service: it creates the modality, forwards its
 * Command events, and supplies the control panel handed out for it. The panel is cached and
 * rebuilt only when none exists or when the device name or the easy-mode setting changes.
 * Measurement settings and configuration updates go both to the base UI and to the modality,
 * together with a stimulus description for the active channel.
 */
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud;
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.UI.WpfControls;
using BriteMex.GuiTools;
using BriteMex.License;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.UI
{
    class PediatricModalityUI : TestModalityUIBase<PediatricTestModality, MenuPediatric>
    {
        public PediatricModalityUI(AudService service)
            : base(service)
        {
            TestModality = new PediatricTestModality(service.Configuration, service.Audiometer);
            // Commands raised by the modality are re-raised through OnCommand, so listeners on
            // this UI see them.
            TestModality.Command += TestModality_Command;
        }

        void TestModality_Command(object sender, EventArgs e)
        {
            OnCommand(e);
        }

        protected internal override IControlPanel GetControlPanelForHandOut()
        {
            string newName = MyService.GetDeviceName(ControledFeatures.GENERIC_PEDIATRIC);
            if (BaseControlpanel != null)
            {
                // A cached panel is disposed and dropped when the device name for the pediatric
                // feature differs under DeviceNameUtil.Equals, or when the easy-mode flag no
                // longer matches the panel's mode.
                if (!DeviceNameUtil.Equals(newName, BaseControlpanel.DeviceName) ||
                    MyService.Configuration.PluginConfiguration.EasyControlPanelsSetup.Enable != BaseControlpanel.IsEasyMode)
                {
                    BaseControlpanel.Dispose();
                    BaseControlpanel = null;
                }
            }
                
            if (BaseControlpanel == null)
            {
                
                // GetValueOrDefault turns a null license answer into false, which gives the empty
                // panel.
                if (MyService.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.GENERIC_PEDIATRIC).GetValueOrDefault()) 
                {

                    // the pediatric panel of the WinForms family (155) cannot be built: the easy panel in either setup
                    BaseControlpanel = new EasyControlPanelPediatricAstera(MyService.Configuration, 
                                                          (MyService.Audiometer.Connected) ? ConnectionState.Connected : ConnectionState.Disconnected); 
                   
                }
                else
                {
                    BaseControlpanel = GetEmptyControlPanel(MyService);
                }
                // Raised only when a new panel was built, not when the cached one is returned.
                OnControlPanelChanged();
            }
            return BaseControlpanel;

        }


        public override IView View { get { return TestModality.PediatricView; } }

        public override void UpdateTMViews(IAudioMeasurement audiogram)
        {
            TestModality.UpdateViews(audiogram);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            TestModality.UpdateControl(measSettings, deltaMeasSettings);
            // The description is built for the stimulus channel taken from MeasCond, after the
            // modality has taken the new settings.
            TestModality.SetStimulusDescription(AudiometerPanelProcessBase.GetChannelDescription(
                measSettings, MeasCondHelper.GetStimulusChannel(measSettings.MeasCond)));
        }

        public override void UpdateControl(IConfiguration config)
        {
            // Modality first, then base, the reverse of the settings overload above.
            TestModality.UpdateControl(config);
            base.UpdateControl(config);
        }

        public PediatricTestModality PediatricTestModality
        {
	        get
	        {
	            // Throws InvalidCastException if FormView is not a PediatricTestModality.
	            return (PediatricTestModality)FormView;
	        }
	    }
    }

}
