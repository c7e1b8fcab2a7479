/*
 * Connects an audiometer control panel to the command layer and keeps the panel showing the
 * current measurement. Setting ControlPanel moves three event subscriptions from the old panel to
 * the new one. Panel commands go to a lazily built AudiometerControlCommands, while UI and connect
 * events are re-raised with this object as sender. UpdateControl decides from the modality, signal
 * type, test mode and manual entry flag whether the panel may show the settings, then sets test
 * mode text, running state and stimulus; Dispose drops the subscriptions.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// This class has the overall responsibility of ensuring that the control panel contains the proper control.
	/// It switches the control on the control panel depending of the settings on the measuring condition.
	/// </summary>
	public class ControlPanelProcess : IUpdateControl, IDisposable
	{
        private readonly Data.Configuration.IConfiguration _config;
		private readonly TM _activeTm;
        private IControlPanel _controlPanel;
        private AudiometerControlCommands _commandExecuter;
        private IAudioDevice _audiometer;
        public ControlPanelProcess(TM activeTM, Data.Configuration.IConfiguration config)
		{
			_config = config;
			_activeTm = activeTM;
		}

		public IControlPanel ControlPanel
		{
			get { return _controlPanel; }
			set
			{
				if (ReferenceEquals(_controlPanel, value))
				{
					return;
				}

				// Handlers come off the old panel before the new one is attached, so a replaced
				// panel's events no longer reach this object; assigning null only detaches.
				if (_controlPanel != null)
				{
					_controlPanel.Command -= controlPanel_Command;
                    _controlPanel.UICommand -= uiControl_Command;
					_controlPanel.ConnectClicked -= controlPanel_ConnectClicked;
					_controlPanel = null;
				}

				_controlPanel = value;

				if (_controlPanel != null)
				{
					_controlPanel.Command += controlPanel_Command;
                    _controlPanel.UICommand += uiControl_Command;
					_controlPanel.ConnectClicked += controlPanel_ConnectClicked;
				}
            }
        }

	    internal void HandleNotification(NotificationId notificationId)
	    {
            // only the WPF panels (433) handle notifications; IControlPanel does not carry it
            var wpfPanel = ControlPanel as ControlPanelWpf;
            if (wpfPanel != null)
	            wpfPanel.HandleNotification(notificationId);
	    }

        public event EventHandler UICommand;
        private void uiControl_Command(object sender, EventArgs e)
        {
            // UI commands are re-raised with this object as sender, passing the original arguments
            // on.
            if (UICommand != null)
                UICommand(this, e);
        }

        public event EventHandler ConnectClicked;
        private void controlPanel_ConnectClicked(object sender, EventArgs e)
        {
            // Connect clicks are re-raised with this object as sender and empty arguments; the
            // panel's own arguments are not passed on.
            if (ConnectClicked != null)
                ConnectClicked(this, EventArgs.Empty);
        }

        private void controlPanel_Command(object sender, EventArgs<CPCommandDescriptor> e)
        {
            // Any exception from executing a command is shown in a dialog instead of propagating
            // back into the panel's event.
            try
            {
                CommandExecuter.Execute(e.Value);
            }
            catch (Exception ex)
            {
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        internal AudiometerControlCommands CommandExecuter
        {
            // Built on first access with the audiometer held at that moment; setting Audiometer
            // later does not reach an executer that already exists, so Audiometer must be set
            // before the first command.
            get { return _commandExecuter ?? (_commandExecuter = new AudiometerControlCommands(_audiometer, _config, _activeTm)); }
        }

        internal IAudioDevice Audiometer
        {
            get { return _audiometer; }
            set { _audiometer = value; }
        }

        private void SetMeasurementState(MeasurementState measurementState)
        {
            switch (measurementState)
            {
                // Any state other than the three listed leaves the panel flags unchanged.
                default:
                    break;
                // Inactive clears only TestRunning and leaves TestPaused as it was.
                case MeasurementState.Inactive:
                    _controlPanel.TestRunning = false;
                    break;
                case MeasurementState.Pause:
                    _controlPanel.TestRunning = true;
                    _controlPanel.TestPaused = true;
                    break;
                case MeasurementState.Running:
                    _controlPanel.TestPaused = false;
                    _controlPanel.TestRunning = true;
                    break;
            }
        }

        private ControlPanelSupport GetControlPanelSupport(AudiometerTestMode testMode, IMeasCond measCond, bool manualEntry)
        {
            // Checks run in order: manual entry under the DPOAE modality wins over everything,
            // then an invalid signal type, and only then the test mode. For example,
            // ManualThreshold with an invalid signal gives TestmodeNotSupported.
            if (manualEntry && _activeTm == TM.DPOAE)
                return ControlPanelSupport.DPOAENotSupported;

            if (MeasCondHelper.IsValidSignalType(measCond) == false)
            {
                return ControlPanelSupport.TestmodeNotSupported;
            }

            switch (testMode)
            {
                case AudiometerTestMode.ManualThreshold:
                case AudiometerTestMode.Speech:
                case AudiometerTestMode.ToneMcl:
                case AudiometerTestMode.Uncomfortable:
                case AudiometerTestMode.Sisi:
                case AudiometerTestMode.Dli:
                case AudiometerTestMode.Mld:
                case AudiometerTestMode.Ablb:
                    // these test supported by all TM.
                    return ControlPanelSupport.Supported;

                case AudiometerTestMode.Broadband:
                case AudiometerTestMode.NotSupported:
                    return ControlPanelSupport.TestmodeNotSupported;

                case AudiometerTestMode.DPOAE:
                case AudiometerTestMode.DPOAECalibration:
                case AudiometerTestMode.DPOAECalibrationPlatform:
                case AudiometerTestMode.DPOAEInputDetection:
                case AudiometerTestMode.DPOAECalibrationVT:
                case AudiometerTestMode.DPOAEOTPMeasurement:
                    return ControlPanelSupport.Supported;
                default:
                    return ControlPanelSupport.TestmodeNotSupported;
            }
        }

        internal void Play()
        {
            // Only the Astera tinnitus panel can play; for any other panel, or none, Play and Stop
            // do nothing.
            var ep = ControlPanel as ControlPanelTinnitusAstera;
            if (ep != null)
                ep.Play();
        }

        internal void Stop()
        {
            var ep = ControlPanel as ControlPanelTinnitusAstera;
            if (ep != null)
                ep.Stop();
        }

	    #region IUpdateControl Members

		/// <summary>
		/// Passes the configuration on to the control panel.
		/// </summary>
		/// <param name="configParam">The configuration to apply.</param>
		public void UpdateControl(Data.Configuration.IConfiguration configParam)
		{
			// Requires ControlPanel to be set; unlike the other overload it does not check for
			// null first.
			_controlPanel.UpdateControl(configParam);
		}

		/// <summary>
		/// This method ensures that the Control Panel will display exactly the measurement settings given in the parameters.
		/// </summary>
		/// <param name="measSettings">The present measurement settings.</param>
		/// <param name="deltaMeasSettings">If null the control panel does not change delta state.</param>
		public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
		{
			if (_controlPanel == null)
			{
				throw new InvalidOperationException("This method cannot be called before the property ControlPanel has been set");
			}

			// Layout is suspended for the whole update and resumed at the end, so the several
			// panel changes below are laid out together.
			var cp = _controlPanel.GetFormsControl();
			cp.SuspendLayout();

		    var panelSupport = GetControlPanelSupport(measSettings.MeasCond.TestMode, measSettings.MeasCond, AudService.Instance.Configuration.GeneralMeasurementSettings.ManualEntry);

            _controlPanel.SetSupportState(panelSupport);

            // The full settings reach the panel only when EnumUtil maps the support value to true;
            // otherwise the reason goes to the trace log. In both cases the test mode text,
            // measurement state and stimulus below are still updated.
            if (EnumUtil.ControlPanelSupport2Bool_TestRunning(panelSupport))
            {
                _controlPanel.UpdateControl(measSettings, deltaMeasSettings);
            }
            else
            {
                OdsTrace.Instance.WriteInfo(string.Format("ControlPanelProcess.UpdateControl says: Test is not supported. Support Message = {0}. TestMode = {1}. Test Modality = {2}. Manual Entry = {3}.",
                    panelSupport, measSettings.MeasCond.TestMode, _activeTm, AudService.Instance.Configuration.GeneralMeasurementSettings.ManualEntry));
            }

            _controlPanel.TestMode = AudiometerPanelProcessBase.TestString(measSettings.MeasCond.TestMode);
            
			SetMeasurementState( measSettings.State );

			_controlPanel.Stimulus(measSettings);

			cp.ResumeLayout();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			//To avoid to have exceptions caught on the win message queue.
			//When being disposed, all unregister like remove the event handler.
			if (_controlPanel != null)
			{
				// Removes the same three handlers as the ControlPanel setter; with the panel then
				// null, a second Dispose does nothing.
				_controlPanel.Command -= controlPanel_Command;
                _controlPanel.UICommand -= uiControl_Command;
				_controlPanel.ConnectClicked -= controlPanel_ConnectClicked;
				_controlPanel = null;
			}
		}

		#endregion
	}
}
