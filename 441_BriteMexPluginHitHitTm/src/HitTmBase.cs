/*
 * Base for WPF test-module views that hold the test handler's device port only while Active is
 * true. Turning Active on requests the port, and turning it off aborts all tests and then releases
 * the port. While active, the view pushes the real-device or simulator choice into the test
 * handler when it becomes visible or when either device-selection option changes. It also shows
 * the handler's information and error messages as top-most boxes on the UI thread. CheckDevice
 * offers a firmware upgrade when one is needed, then checks the sound card and microphone
 * calibration while the device is connected.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using BriteMex.Diagnostics;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Drivers.AuricalHit.Ui;
using BriteMex.GuiTools;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using BriteMex.Plugin.Hit.WpfControls;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;


namespace BriteMex.Plugin.Hit.HitTm
{
  [System.ComponentModel.TypeDescriptionProvider(typeof(BriteMex.LowLevelUtility.AbstractControlDescriptionProvider<HitTmBase, BriteMex.GuiTools.WpfTmBase>))]
    public abstract class HitTmBase : WpfTmBase
    {
        protected static bool lastConnected;
        /// <summary>
        /// Backing field for Active; it starts false, and only the Active setter changes it.
        /// </summary>
        bool active;

        protected HitTmBase()
        {
          // In the designer the constructor returns early, so no configuration or test-handler
          // events are subscribed.
          if (DesignerProperties.GetIsInDesignMode(this))
          {
              return;
          }
          Config.Instance.PluginConfiguration.OptionsChangedId += pluginConfiguration_OptionsChangedId;
          IsVisibleChanged += HitTmBase_IsVisibleChanged;
          TestHandler.Instance.Information += TestHandler_Information;
          // The field is already false, so the equality guard in the setter skips ActiveChanged
          // here, and nothing is aborted or released at construction.
          Active = false;
        }

        void TestHandler_Information(string information, bool error)
        {
            // Inactive views ignore messages, so only an active module shows a box.
            if (Active == false)
            {
                return;
            }
            // Dispatcher.Invoke runs synchronously, so the raising thread waits on the UI thread
            // until the modal box is closed.
            if (Dispatcher.CheckAccess() == false)
            {
                Dispatcher.Invoke(() => TestHandler_Information(information, error));
                return;
            }
            // The kernel window handle is wrapped as a WinForms Control so it can own the message
            // box.
            Control owner = Control.FromHandle(MyKernelAccess.Instance.GetKernelWindow()
                                                             .Handle);
            // The error flag picks only the title and icon; the text and OK button are the same in
            // both cases.
            if (error == false)
            {
                TopMostMessageBox.Show(owner,
                                       information,
                                       WpfControls.StringResource.Information,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Information,
                                       MessageBoxDefaultButton.Button1);
            }
            else
            {

                TopMostMessageBox.Show(owner,
                                       information,
                                       WpfControls.StringResource.Error,
                                       MessageBoxButtons.OK,
                                       MessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// This runs only from the Active setter, once per real change; an override that skips the
        /// base call will not request or release the port.
        /// </summary>
        protected virtual void ActiveChanged()
        {
            if (Active)
            {
                TestHandler.Instance.DeviceRequestPort();
            }
            else
            {
                // Running tests are aborted before the port is released.
                TestHandler.Instance.AbortAllTests();
                TestHandler.Instance.DeviceReleasePort();
            }
        }

        void HitTmBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
          if (Active)
          {
              updateFromPluginConfiguration();
          }
        }

        void pluginConfiguration_OptionsChangedId(object sender, EventArgsId<PluginConfigurationId> e)
        {
          if (!Active)
          {
              return;
          }
          // Only the two device-selection ids cause an update; every other option change is
          // ignored.
          switch (e.Id)
          {
              case PluginConfigurationId.RealDeviceSelected:
              case PluginConfigurationId.RealDeviceSimulation:
                  updateFromPluginConfiguration();
                  break;
          }
        }

        void updateFromPluginConfiguration()
        {
          // True selects the hearing test system, and false selects the hardware simulator.
          TestHandler.Instance.SelectedDevice = Config.Instance.PluginConfiguration
                                                       .IsRealDeviceSelected
                                                  ? SupportedDevices.AuricalHitHearingTestSystem
                                                  : SupportedDevices.AuricalHitHardwareSimulator;
        }

#region Implementation of ITmBase
        public override bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // Setting the current value again is a no-op, so the port is requested or released
                // once for each transition.
                if (active != value)
                {
                    active = value;
                    ActiveChanged();
                }
            }
        }

        public override EarStates ValidEarStates
        {
            get
            {
                return EarStates.Left | EarStates.Right;
            }
        }

#endregion


        /// <summary>
        /// The firmware check runs whether or not the device is connected; the sound-card and
        /// calibration checks run only while it is connected.
        /// </summary>
        protected void CheckDevice()
        {
          if (TestHandler.Instance.DeviceHandler.FirmwareInfo.FwUpgrNeeded())
          {
            // The wizard gets the device's firmware version, null, and the version on disk.
            FwUpgradeCommonWizard updateWiz = new FwUpgradeCommonWizard((IFwUpgradeServiceInterface)TestHandler.Instance.DeviceHandler.IDevice, new NewFWAvailableCommonEventArgs(TestHandler.Instance.DeviceHandler.FirmwareInfo.FirmwareVersion, null, TestHandler.Instance.DeviceHandler.FirmwareInfo.FirmwareVersionOnDisk), TestHandler.Instance.DeviceHandler.DeviceInfo.Name, true);
            ControlCollection wizPages =  updateWiz.GetWizardPages(false, BriteMex.Utility.HelpNamespaceProvider.HelpNamespace, string.Empty, string.Empty);
            // The wizard is shown modally, owned by the process main window, and CleanUp runs only
            // after the dialog returns.
            GenericWizard.ShowDialog(new WindowWrapper(Process.GetCurrentProcess().MainWindowHandle), wizPages, "", 0, 0);
            updateWiz.CleanUp();
          }
          if (TestHandler.Instance.DeviceHandler.Connected == false)
          {
              return;
          }
         // A failed sound-card check only writes a warning trace and does not stop the calibration
         // check.
         if (SoundCardCheck.HelpNotDefault() == false)
         {
              OdsTrace.Instance.WriteWarning("CheckDevice says: AURICAL HIT is the default soundcard");
         }
         if (TestHandler.Instance.DeviceHandler.Connected == false)
         {
              return;
         }
         CheckCalibration();
        }

        void CheckCalibration()
        {
          var calib = TestHandler.Instance.DeviceHandler.CalibrationInfo;
          // The due date is the reference mic calibration date plus the configured interval; for
          // example, a calibration 400 days ago with a 365-day interval is 35 days overdue and
          // triggers the warning and the wizard.
          var dueDate = calib.DateOfRefMicCalibration.Add(Config.Instance.PluginConfiguration.RefMicCalibrationInterval);
          OdsTrace.Instance.WriteVerbose("CheckDevice says: Ref Mic was calibrated " +  calib.DateOfRefMicCalibration + ". Due time of next calibration: " + dueDate);
          // Both warnings are skipped when the system is operated by JalvetroPe. An expired
          // reference mic also opens its recalibration wizard.
          if (dueDate < DateTime.Now && !TestHandler.IsOperatedByJalvetroPe)
          {
            var errString = string.Format(StringResource.RefMicCalibrationExpired, calib.DateOfRefMicCalibration.ToShortDateString());
            ExceptionHandler.ShowWarningDialog(StringResource.Warning, errString, false);
            BriteMex.Drivers.AuricalHit.Ui.MicCalibration.RefCalibrationWizard.StartWizard(TestHandler.Instance.SelectedDevice, null);
          }
          // The coupler mic uses a fixed two-year interval rather than the configured one, and it
          // only warns without opening a wizard.
          if (calib.DateOfCouplerMicCalibration.Add(CalenderInterval.TwoYears) < DateTime.Now && !TestHandler.IsOperatedByJalvetroPe)
          {
            var errString = string.Format(StringResource.CouplerMicCalibrationExpired, calib.DateOfCouplerMicCalibration.ToShortDateString());
            ExceptionHandler.ShowWarningDialog(StringResource.Warning, errString);
          }
        }
    }
}
