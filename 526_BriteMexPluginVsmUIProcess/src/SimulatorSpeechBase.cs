/*
 * Guards the simulator speech screens before headphone calibration and checks a sound card
 * licence. CheckSetup tests the player configuration; if it is incomplete, the user is warned and
 * may be sent to the configuration wizard, and the setup is then checked again. Derived classes
 * supply that configuration through playerConfiguration. IsAuricalLicensed rejects the active test
 * modality when a device with fixed USB IDs is configured and the licence feature is off.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;
using BriteMex.Plugin.Vsm.UI.ConfigurationWizards;
using BriteMex.Plugin.Vsm.VsmTypes;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public abstract class SimulatorSpeechBase
    {
        /// <summary>
        /// Read on every setup check, so the derived class decides which configuration is
        /// validated.
        /// </summary>
        protected abstract PlayerConfiguration playerConfiguration { get; }

        protected void SimulatorSpeechBase_MnuToolsCalibrationHeadphones_Click(object sender, EventArgs e)
        {
            // The sender is cast to Control to own the dialogs, and calibration is abandoned when
            // setup is still incomplete after the user was prompted.
            if (!CheckSetup((Control)sender))
                return;

            HeadphoneRefWizard wizard = new HeadphoneRefWizard(LogicSingleton.ServiceInterface, LogicSingleton.ServiceInterface.PlayerControl);
            wizard.HelpNameSpace = LogicSingleton.GetHelpFileNameAndPath();
            wizard.HelpKeyWord = HelpInfo.strHelpKeywordCalibrationHeadPhones;
            HeadphoneCalibrationWizard.ShowDialog((Control)sender, wizard.GetWizardPages(false), wizard);
        }

        protected virtual bool CheckSetup(IWin32Window owner)
        {
            if (!playerConfiguration.IsSetup(false))
            {
                if ((LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SpeakerDevice != null && LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SpeakerDevice.PowerOnRequired)
                    || (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null && LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.HeadphoneDevice.PowerOnRequired))
                {
                    LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strPowerOnRequired"), MessageBoxButtons.OK);

                    // depends on device if equipment is in wrong mode to be controlled (e.g. if audicom switch is set to central control
                    if (!playerConfiguration.IsSetup(false))
                    {
                        LogicSingleton.RequestConfigurationWizard();
                        return playerConfiguration.IsSetup(false);
                    }
                }
                else
                {
                    // Only OK launches the wizard, but with either button the result is the setup
                    // state tested after the dialog.
                    if (LogicSingleton.ShowWarningDialog(OdsResourceManager.Instance.GetString("strNoSoundDeviceDefined") + "\r\n\r\n" + OdsResourceManager.Instance.GetString("strRunWizard"), MessageBoxButtons.OKCancel) == DialogResult.OK)
                        LogicSingleton.RequestConfigurationWizard();

                    return playerConfiguration.IsSetup(false);
                }
            }

            return true;
        }

        protected bool IsAuricalLicensed(TestModality currentTm, TestModality activeTm)
        {
            // Because && binds tighter than ||, the product and vendor IDs must match on the same
            // device, either the headphone device or the speaker device.
            var auricalSoundCardIsUsed = (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.HeadphoneDevice.USB_ID.PID == 26)
                && (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.HeadphoneDevice.USB_ID.VID == 3123)
                || (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SpeakerDevice.USB_ID.PID == 26)
                    && (LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.Devices.SpeakerDevice.USB_ID.VID == 3123);
            var isNotLicensed = LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(ControledFeatures.NoahVocalisQuadroplex) == false;

            // The warning applies only when the checked modality equals the active one; any other
            // modality passes regardless of the licence.
            if (auricalSoundCardIsUsed && isNotLicensed && (currentTm == activeTm)) // active test is running
            {
                ExceptionHandler.ShowWarningDialog(OdsResourceManager.Instance.GetString("AuricalSoundCardIsNotLicensed"), MessageBoxButtons.OK);
                return false;
            }
            return true;            
        }
    }
}
