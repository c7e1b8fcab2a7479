/*
 * Backs a sound-card selection wizard. It loads a device configuration from the player, fills
 * combo boxes with render or capture devices, preselects the entry matching the stored choice or
 * the audio preferences, and hands the result back to the player. Each Set* method reads the
 * shared deviceConfiguration to build preferences, calls FillComboBox, and writes the box's
 * selection back into that same configuration. After a successful call, the configuration holds
 * what the box shows. UpdateDeviceConfiguration keeps the devices it replaces so
 * RestoreDeviceConfiguration can put them back. SaveSelectedSoundSetup sends the configuration to
 * the player only when both speaker and headphone are set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Media;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Drivers.DeviceTypes;
using BriteMex.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.SoundUtility;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;

using BriteMex.Diagnostics;



namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationSoundcards
{
    public class ConfigurationSoundcards : IConfigurationSoundcards
    {
        /// <summary>
        /// Wizard pages, built once by GetWizardPages; Save uses the last entry as the owner of its
        /// error dialog.
        /// </summary>
        Control[] controls;
        IPlayerControlBase playerControl;
        IAudioPreferences audioPreferences;
        /// <summary>
        /// The configuration that every Set* method reads from and writes back into, and that Save
        /// passes to the player.
        /// </summary>
        DeviceConfiguration deviceConfiguration;
        private bool singleSpeakerOnly;
        private string helpNameSpace;
		private string helpKeyword;
        /// <summary>
        /// Set by UpdateDeviceConfiguration and cleared by RestoreDeviceConfiguration, so a restore
        /// can happen only once per update.
        /// </summary>
        private bool restoreDeviceConfigurationAvailable;
        /// <summary>
        /// Devices replaced by UpdateDeviceConfiguration; a slot keeps its earlier value when the
        /// matching argument was null.
        /// </summary>
        private DSDevice restoreSpeakerDevice;
        private DSDevice restoreHeadphoneDevice;
        private DSDevice restoreSecondarySpeakerDevice;

        public ConfigurationSoundcards(IPlayerControlBase playerControl, IAudioPreferences audioPreferences, bool singleSpeakerOnly)
        {
            this.playerControl = playerControl;
            this.audioPreferences = audioPreferences;
            this.singleSpeakerOnly = singleSpeakerOnly;            
            // Prefer the player's validated configuration, otherwise start from a new one built on
            // the player's device handler provider, so deviceConfiguration is never null after
            // construction.
            deviceConfiguration = playerControl.GetValidatedDeviceConfiguration();
            if (deviceConfiguration == null)
            {
              deviceConfiguration = new DeviceConfiguration(playerControl.GetDeviceHandlerProvider());
            }   
        }

        public string HelpNameSpace
        {
            get { return helpNameSpace; }
            set { helpNameSpace = value; }
        }

        public string HelpKeyword
        {
            get { return helpKeyword; }
            set { helpKeyword = value; }
        }

        public bool SingleSpeakerOnly
        {
            get { return singleSpeakerOnly; }
        }

        /// <summary>
        /// True only when the player reports at least one render device; a null list counts as
        /// none.
        /// </summary>
        public bool IsDevicesPresent
        {
            get
            {
                System.Collections.Generic.List<DSDevice> renderDeviceList;
                renderDeviceList = playerControl.GetRenderDevices();
                if (renderDeviceList != null && renderDeviceList.Count > 0)
                {
                    return renderDeviceList.Count > 0;
                }
                return false;
            }
        }

        public void SaveSelectedSoundSetup()
        {
            Save();
        }

        private void Save()
        {
            // Both speaker and headphone are required; without them nothing is sent to the player
            // and no message is shown.
            if (deviceConfiguration.SpeakerDevice == null || deviceConfiguration.HeadphoneDevice == null)
            {
                return;
            }
            try
            {
                playerControl.SetupPlayer(deviceConfiguration);
            }
            catch (Exception e)
            {
                // Use the last wizard page as the dialog owner when pages exist, otherwise show
                // the warning without an owner.
                if (controls != null && controls[controls.Length - 1] != null)
                {
					ExceptionHandler.ShowWarningDialog(StringResource.strSavePlayerError + e.Message, controls[controls.Length - 1], MessageBoxButtons.OK);
                }
                else
                {
					ExceptionHandler.ShowWarningDialog(StringResource.strSavePlayerError + e.Message , MessageBoxButtons.OK);
                }
            }   
        }

        public Control[] GetWizardPages()
        {
            // Pages are created on the first call only, and the help namespace and keyword are
            // read then, so set them beforehand.
            if (controls == null)
            {
                controls = new Control[]
                {
                    new SoundSelection(this, HelpNameSpace, HelpKeyword)
                };
            }
            return controls;
        }

        enum SelectionType
        {
            Speaker , Headphone, Microphone
        }

        /// <summary>
        /// Lists the eligible devices, then walks the preferences in order and selects the first
        /// item one of them matches. A preference is first matched by name, then by USB id. Items
        /// display the device's extended friendly name, so names are compared against that text.
        /// </summary>
        private void FillComboBox(ComboBox comboBox, System.Collections.Generic.List<DSDevice> deviceList, 
                                  AudioPreference[] preferences, SelectionType currentType)
        {
            int currentIndex = 0;
            bool isSelected = false;

            comboBox.SuspendLayout();

            comboBox.Items.Clear();
            comboBox.SelectedIndex = -1;
            for (int n = 0; n < deviceList.Count; n++)
            {
                // Hide any device whose friendly name or sub-name is "AURICAL HIT", and any device
                // whose USB PID and VID both equal the AuricalHit sound card's.
                if (deviceList[n].FriendlyName != "AURICAL HIT" &&
                    deviceList[n].DeviceSubName != "AURICAL HIT")
                {
                    if ((deviceList[n].USB_ID.PID != AuricalHitDevice.SoundCardUsbId.PID ||
                         deviceList[n].USB_ID.VID != AuricalHitDevice.SoundCardUsbId.VID))
                    {
                            DSDeviceInfo info = new DSDeviceInfo(deviceList[n]);
                            comboBox.Items.Add(info);
                    }
                }
            }

            // search friendly names and usb_ids
            for (int n = 0; n < preferences.Length; n++)
            {           
                // First pass: the trimmed preference name must equal the trimmed item text, and
                // the device must either have no USB id or the same id as the preference.
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if (preferences[n].FriendlyName != null && preferences[n].FriendlyName.Length > 0 &&
                        preferences[n].FriendlyName.Trim().Equals(comboBox.Items[i].ToString().Trim()))
                    {
                        DSDevice device = ((DSDeviceInfo)comboBox.Items[i]).Device;
                        if (device.USB_ID == USB_ID.Undefined ||
                            device.USB_ID == preferences[n].UsbId)
                        {
                            {
                                currentIndex = i;
                                isSelected = true;
                                break;
                            }
                        }
                    }
                }
                // not yet found, search usb_ids and device types
                if (false == isSelected)
                {
                    // Second pass ignores the name text and needs a defined USB id equal to the
                    // preference's, subject to the type conditions below. It still skips
                    // preferences with an empty name.
                    for (int i = 0; i < comboBox.Items.Count; i++)
                    {
                        if (preferences[n].FriendlyName != null && preferences[n].FriendlyName.Length > 0)
                        {
                            DSDevice device = ((DSDeviceInfo)comboBox.Items[i]).Device;
                            if(device.USB_ID != USB_ID.Undefined &&
                                device.USB_ID == preferences[n].UsbId &&
                                (currentType == SelectionType.Speaker && (device.DsDeviceType == DSDeviceType.Render ||
                                                                          device.DsDeviceType == DSDeviceType.Speaker) ||
                                currentType == SelectionType.Headphone && (device.DsDeviceType == DSDeviceType.Headphone ||
                                                                           device.DsDeviceType == DSDeviceType.Headphone)  ||
                                currentType == SelectionType.Microphone || device.DsDeviceType == DSDeviceType.Microphone ||
                                                                           device.DsDeviceType == DSDeviceType.Capture) )
                            {
                                currentIndex = i;
                                isSelected = true;
                                break;
                            }
                        }
                    }
                }
                // The first preference that matches wins. For example, if preference 0 matches
                // nothing and preference 1 matches item 2, item 2 is selected.
                if (isSelected)
                {
                    break;
                }
            }
            // With no match, the first item (index 0) is selected; only an empty list leaves
            // nothing selected.
            if (comboBox.Items.Count == 0)
            {
                currentIndex = -1;
            }
            comboBox.SelectedIndex = currentIndex;

            comboBox.ResumeLayout(true);
        }

        /// <summary>
        /// Builds a single preference from the configured speaker, or uses the stored speaker
        /// preferences when none is configured. The box's resulting selection becomes the
        /// configured speaker, which is null if the box ends up empty.
        /// </summary>
        public void SetSpeakers(ComboBox comboBox)
        {
            System.Collections.Generic.List<DSDevice> deviceList = playerControl.GetRenderDevices();
            AudioPreference[] preferences = null;

            if (deviceConfiguration != null && deviceConfiguration.SpeakerDevice != null)
            {
                // Look up the configured speaker in the current render list. On a hit, that live
                // device gets the configured channel selection and supplies the name and ids. On a
                // miss, the configured device's own values are used.
                DSDevice dsDevice = DSDev.GetRenderDevice(deviceList, deviceConfiguration.SpeakerDevice);
                if(dsDevice != null)
                {
                    dsDevice.SelectedSpeakerChannels = deviceConfiguration.SpeakerDevice.SelectedSpeakerChannels;
                    preferences = new AudioPreference[] {
										        new AudioPreference(dsDevice.FriendlyNameExtended, 
                                                dsDevice.USB_ID.PID, dsDevice.USB_ID.VID)};
                    
                } 
                else
                {
                    preferences = new AudioPreference[] {
										        new AudioPreference(deviceConfiguration.SpeakerDevice.FriendlyNameExtended, 
                                                    deviceConfiguration.SpeakerDevice.USB_ID.PID, 
                                                    deviceConfiguration.SpeakerDevice.USB_ID.VID)};
                }
            }
            else
            {
                preferences = audioPreferences.SpeakerSoundCard;
            }

            // Without a device list or preferences, both the box and the configuration are left
            // untouched.
            if (deviceList != null && preferences != null)
            {
                FillComboBox(comboBox, deviceList, preferences, SelectionType.Speaker);
                deviceConfiguration.SpeakerDevice = GetDevice(comboBox);
            }
        }

        /// <summary>
        /// Same flow as SetSpeakers, for the secondary speaker; it also falls back to the speaker
        /// preferences.
        /// </summary>
        public void SetSecondarySpeakers(ComboBox comboBox)
        {
            System.Collections.Generic.List<DSDevice> deviceList = playerControl.GetRenderDevices();
            AudioPreference[] preferences = null;

            if (deviceConfiguration != null && deviceConfiguration.SecondarySpeakerDevice != null)
            {
                DSDevice dsDevice = DSDev.GetRenderDevice(deviceList, deviceConfiguration.SecondarySpeakerDevice);
                if(dsDevice != null)
                {
                    dsDevice.SelectedSpeakerChannels = deviceConfiguration.SecondarySpeakerDevice.SelectedSpeakerChannels;
                    preferences = new AudioPreference[] {
											new AudioPreference(dsDevice.FriendlyNameExtended, 
                                                dsDevice.USB_ID.PID, dsDevice.USB_ID.VID)};
                    
                } 
                else
                {
                    preferences = new AudioPreference[] {
											new AudioPreference(deviceConfiguration.SecondarySpeakerDevice.FriendlyNameExtended, 
                                                    deviceConfiguration.SecondarySpeakerDevice.USB_ID.PID, 
                                                    deviceConfiguration.SecondarySpeakerDevice.USB_ID.VID)};
                }
            }
            else
            {
                preferences = audioPreferences.SpeakerSoundCard;
            }

            if (deviceList != null && preferences != null)
            {
                FillComboBox(comboBox, deviceList, preferences, SelectionType.Speaker);
                deviceConfiguration.SecondarySpeakerDevice = GetDevice(comboBox);
            }
        }

        /// <summary>
        /// Returns the device behind the selected item, or null when the sender is not a combo box
        /// or nothing is selected.
        /// </summary>
        private DSDevice GetDevice(object sender)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.SelectedIndex < 0)
                return null;

            return ((DSDeviceInfo)comboBox.SelectedItem).Device;
        }

        /// <summary>
        /// Headphones are chosen from the render devices. The configured headphone supplies the
        /// preference directly, without a lookup in the live list.
        /// </summary>
        public void SetHeadphone(ComboBox comboBox)
        {
            System.Collections.Generic.List<DSDevice> deviceList = playerControl.GetRenderDevices();
            AudioPreference[] preferences = null;

            if (deviceConfiguration != null && deviceConfiguration.HeadphoneDevice != null)
            {
                preferences = new AudioPreference[] {
								        new AudioPreference(deviceConfiguration.HeadphoneDevice.FriendlyNameExtended, 
                                            deviceConfiguration.HeadphoneDevice.USB_ID.PID, 
                                            deviceConfiguration.HeadphoneDevice.USB_ID.VID)};
            }
            else
            {
                preferences = audioPreferences.HeadphoneSoundCard;
            }
            if (deviceList != null && preferences != null)
            {
                FillComboBox(comboBox, deviceList, preferences, SelectionType.Headphone);
                deviceConfiguration.HeadphoneDevice = GetDevice(comboBox);
            }
        }

        /// <summary>
        /// Same flow, but over the player's capture devices and the capture preferences.
        /// </summary>
        public void SetMicrophone(ComboBox comboBox)     
        {
            System.Collections.Generic.List<DSDevice> deviceList = playerControl.GetCaptureDevices();
            AudioPreference[] preferences = null;

            if (deviceConfiguration != null && deviceConfiguration.MicrophoneDevice != null)
            {
                preferences = new AudioPreference[] {
								        new AudioPreference(deviceConfiguration.MicrophoneDevice.FriendlyNameExtended, 
                                            deviceConfiguration.MicrophoneDevice.USB_ID.PID, 
                                            deviceConfiguration.MicrophoneDevice.USB_ID.VID)};
            }
            else
            {
                preferences = audioPreferences.CaptureSoundCard;            
            }

            if (deviceList != null && preferences != null)
            {
                FillComboBox(comboBox, deviceList, preferences, SelectionType.Microphone);
                deviceConfiguration.MicrophoneDevice = GetDevice(comboBox);
            }
        }

        /// <summary>
        /// A null argument leaves its slot unchanged. Speaker, headphone and secondary speaker keep
        /// the value they replace for RestoreDeviceConfiguration; the microphone is replaced
        /// without a saved copy.
        /// </summary>
        public void UpdateDeviceConfiguration(
            DSDevice speakerDevice, DSDevice headphoneDevice, 
            DSDevice microphoneDevice, DSDevice secondarySpeakerDevice)
        {
            if (speakerDevice != null)
            {
                this.restoreSpeakerDevice = this.deviceConfiguration.SpeakerDevice;
                this.deviceConfiguration.SpeakerDevice = speakerDevice;
            }
            if(headphoneDevice != null)
            {
                this.restoreHeadphoneDevice = this.deviceConfiguration.HeadphoneDevice;
                this.deviceConfiguration.HeadphoneDevice = headphoneDevice;
            }
            if(microphoneDevice != null)
            {
                this.deviceConfiguration.MicrophoneDevice = microphoneDevice;
            }
            if (secondarySpeakerDevice != null)
            {
                this.restoreSecondarySpeakerDevice = this.deviceConfiguration.SecondarySpeakerDevice;
                this.deviceConfiguration.SecondarySpeakerDevice = secondarySpeakerDevice;
            }
            // set meaningful speaker config
            if (this.deviceConfiguration.SpeakerDevice != null)
            if (((int)this.deviceConfiguration.SpeakerDevice.SelectedSpeakerChannels & (int)DSSpeakerChannel.RightChannel) == (int)DSSpeakerChannel.RightChannel &&
                ((int)this.deviceConfiguration.SpeakerDevice.SelectedSpeakerChannels & (int)DSSpeakerChannel.LeftChannel) == (int)DSSpeakerChannel.LeftChannel) 
            {
                // Both Left and Right channel bits set means stereo. With no speaker device
                // configured, SingleSpeaker is left as it was.
                this.deviceConfiguration.SingleSpeaker = false;
            }
            else
            {
                // Any other mask means a single speaker; for example, Left alone gives true.
                this.deviceConfiguration.SingleSpeaker = true;
            }
            // Saved devices persist across updates, so a slot not replaced this time restores the
            // value saved by an earlier update.
            restoreDeviceConfigurationAvailable = true;
        }

        public void RestoreDeviceConfiguration()
        {
            // Puts back only the saved devices that are non-null, then disarms until the next
            // update.
            if (restoreDeviceConfigurationAvailable)
            {
                if (this.restoreSpeakerDevice != null)
                {
                    this.deviceConfiguration.SpeakerDevice = this.restoreSpeakerDevice;
                }
                if (this.restoreHeadphoneDevice != null)
                {
                    this.deviceConfiguration.HeadphoneDevice = this.restoreHeadphoneDevice;
                }
                if (this.restoreSecondarySpeakerDevice != null)
                {
                    this.deviceConfiguration.SecondarySpeakerDevice = this.restoreSecondarySpeakerDevice;
                }
                this.restoreDeviceConfigurationAvailable = false;
            }

        }
        /// <summary>
        /// True only when the selected device's name is the default render device and the OS major
        /// version is 5 or lower.
        /// </summary>
        public bool IsSystemDefaultSoundcardSelected(ComboBox comboBox)
        {
            if (comboBox.SelectedItem != null &&
                DSDev.IsDeviceDefaultRender(((DSDeviceInfo)comboBox.SelectedItem).Device.FriendlyName) &&
                Environment.OSVersion.Version.Major <= 5)
            {
                return true;
            }
            return false;
        }

    }
}
