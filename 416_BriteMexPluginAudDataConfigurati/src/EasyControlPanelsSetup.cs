/*
 * Groups the tone, speech and pediatric easy-panel setups with an enable flag and turns each
 * setup's OptionChanged into OptionsChanged tagged EasyModeControlPanel. The three setups are
 * readonly, and their property setters call Initialize on them instead of replacing them, so the
 * handlers attached in the constructor stay in place.
 */
using System;

using BriteMex.Plugin;




namespace BriteMex.Plugin.Aud.Data.Configuration
{
    #region EasyControlPanelSetup


    public class EasyControlPanelsSetup
    {
        /// <summary>
        /// Easy-mode panels start disabled.
        /// </summary>
        private const bool EnableDefault = false;
        bool _enable;

        readonly EasyControlPanelToneSetup _easyControlPanelToneSetup = new EasyControlPanelToneSetup();
        readonly EasyControlPanelSpeechSetup _easyControlPanelSpeechSetup = new EasyControlPanelSpeechSetup();
        readonly EasyControlPanelPediatricSetup _easyControlPanelPediatricSetup = new EasyControlPanelPediatricSetup();

        public EasyControlPanelsSetup()
        {
            _enable = EnableDefault;

            _easyControlPanelToneSetup.OptionChanged += OnOptionsChanged;
            _easyControlPanelSpeechSetup.OptionChanged += OnOptionsChanged;
            _easyControlPanelPediatricSetup.OptionChanged += OnOptionsChanged;
        }

        public event EventHandler OptionsChanged;
        void OnOptionsChanged(object sender, EventArgs e)
        {
            // The sender is the sub-setup that changed, or this object for Enable; the incoming
            // args are replaced by the EasyModeControlPanel id.
            if (OptionsChanged != null)
                OptionsChanged(sender, new EventArgs<ConfigNotificationID>(ConfigNotificationID.EasyModeControlPanel));
        }

        public bool Enable
        {
            get { return _enable; }
            set
            {
                // The event fires on every assignment, even when the value is unchanged.
                _enable = value;
                OnOptionsChanged(this, new EventArgs());
            }
        }

        public void Initialize(EasyControlPanelsSetup initialObject)
        {
            // Enable is written through the field, so it raises no event; each sub-setup's
            // Initialize raises its own OptionChanged, giving at least three OptionsChanged
            // events.
            _enable = initialObject.Enable;
            _easyControlPanelToneSetup.Initialize(initialObject.ToneSetup);
            _easyControlPanelSpeechSetup.Initialize(initialObject.SpeechSetup);
            _easyControlPanelPediatricSetup.Initialize(initialObject.PediatricSetup);
        }
        public EasyControlPanelToneSetup ToneSetup
        {
            get { return _easyControlPanelToneSetup; }
            set { _easyControlPanelToneSetup.Initialize(value); }
        }
        public EasyControlPanelSpeechSetup SpeechSetup
        {
            get { return _easyControlPanelSpeechSetup; }
            set { _easyControlPanelSpeechSetup.Initialize(value); }
        }
        public EasyControlPanelPediatricSetup PediatricSetup
        {
            get { return _easyControlPanelPediatricSetup; }
            set { _easyControlPanelPediatricSetup.Initialize(value); }
        }
    }
    #endregion
}
