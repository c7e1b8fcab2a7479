using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Shared.Vsm.UI.ConfigurationCalibration
{
	/// <summary>
	/// Reference microphone calibration (VSM speech mapping and REM): connect to the device, then
	/// for each ear seal the reference microphone on the 94 dB calibrator and measure, then keep the
	/// new calibrations. The pages go to MicCalibrationWizard.ShowDialog (519), which calls
	/// StopCalibration and CleanUp when the dialog closes, however it was closed.
	/// </summary>
	public class RefMicCalibrationWizard
	{
		private readonly IRefMicCalibration refMicCalibration;
		private readonly IDeviceDisplayInfo deviceDisplayInfo;
		private readonly IPlayerControlBase playerControl;
		private readonly IServiceBase service;
		private bool connected;
		private bool calibrating;

		public RefMicCalibrationWizard(IRefMicCalibration refMicCalibration, IDeviceDisplayInfo deviceDisplayInfo, IPlayerControlBase playerControl, IServiceBase service)
		{
			this.refMicCalibration = refMicCalibration;
			this.deviceDisplayInfo = deviceDisplayInfo;
			this.playerControl = playerControl;
			this.service = service;
		}

		public string HelpNameSpace { get; set; }

		public string HelpKeyWord { get; set; }

		/// <summary>The connect page, one measuring page per ear, and the page that keeps the result.</summary>
		public ControlCollection GetWizardPages()
		{
			ControlCollection pages = new ControlCollection();
			pages.Add(new RefMicConnectPage(this));
			pages.Add(new RefMicMeasurePage(this, EarStates.Left));
			pages.Add(new RefMicMeasurePage(this, EarStates.Right));
			pages.Add(new RefMicResultPage(this));
			return pages;
		}

		internal IRefMicCalibration RefMicCalibration
		{
			get { return refMicCalibration; }
		}

		internal string DeviceName
		{
			get { return deviceDisplayInfo != null ? deviceDisplayInfo.SelectedDeviceTypeDisplayName : string.Empty; }
		}

		/// <summary>
		/// Connects to the device, stopping the player first: the calibrator is the only sound
		/// source while measuring.
		/// </summary>
		internal bool Connect(IWin32Window owner)
		{
			if (connected)
				return true;
			if (playerControl != null)
			{
				if (playerControl.RecordingState != PlayState.Stopped)
					playerControl.Record(PlayState.Stopped);
				if (playerControl.PlayingState != PlayState.Stopped)
					playerControl.Play(PlayState.Stopped);
			}
			connected = refMicCalibration.Connect(owner);
			return connected;
		}

		/// <summary>Starts measuring one ear; any answer but OK names the probe(s) that failed.</summary>
		internal ProbeStatus StartCalibration(EarStates ear)
		{
			StopCalibration();
			ProbeStatus status = refMicCalibration.StartCalibration(ear, false);
			calibrating = status == ProbeStatus.OK;
			return status;
		}

		/// <summary>Stops a running measurement (also called when the dialog closes).</summary>
		public void StopCalibration()
		{
			if (!calibrating)
				return;
			calibrating = false;
			refMicCalibration.StopCalibration();
		}

		/// <summary>
		/// Whether the ear's probe now holds a calibration (not the default values, not unknown).
		/// </summary>
		internal bool IsCalibrated(EarStates ear)
		{
			ProbeCalibrationData data = refMicCalibration.GetProbeCalibration(ear);
			return data != null && data.ProbeStatusExt != ProbeStatusExt.Unknown && data.ProbeStatusExt != ProbeStatusExt.Uncalibrated;
		}

		/// <summary>
		/// Keeps the new calibration of both ears; each is written with the access level the
		/// device gave with it.
		/// </summary>
		internal void SaveCalibration()
		{
			foreach (EarStates ear in new EarStates[] { EarStates.Left, EarStates.Right })
			{
				ProbeCalibrationData data = refMicCalibration.GetProbeCalibration(ear);
				refMicCalibration.SaveProbeCalibration(ear, data != null ? data.Password : 0);
			}
		}

		/// <summary>Stops measuring and disconnects (called when the dialog closes).</summary>
		public void CleanUp()
		{
			StopCalibration();
			if (connected)
			{
				connected = false;
				refMicCalibration.Disconnect();
			}
		}

		internal void AddHelp(WizardPageBase page)
		{
			page.SetHelpKeyword(HelpNameSpace, HelpKeyWord);
		}
	}

	/// <summary>A page of the reference microphone wizard: a headline and a text.</summary>
	internal class WizardPageBase : WizardBase
	{
		protected readonly Label labelHeadline;
		protected readonly Label labelText;

		protected WizardPageBase(string text)
		{
			Size = new Size(500, 340);
			labelHeadline = new Label { Location = new Point(12, 12), Size = new Size(476, 24), Font = new Font(Font, FontStyle.Bold), Text = StringResource.strRefMicCalib };
			labelText = new Label { Location = new Point(12, 48), Size = new Size(476, 80), Text = text };
			Controls.Add(labelHeadline);
			Controls.Add(labelText);
		}

		internal void SetHelpKeyword(string helpNamespace, string helpKeyword)
		{
			SetHelp(Controls, helpNamespace, helpKeyword);
		}
	}

	/// <summary>Connects to the device on Next; a failed connection keeps the page.</summary>
	internal class RefMicConnectPage : WizardPageBase
	{
		private readonly RefMicCalibrationWizard wizard;

		public RefMicConnectPage(RefMicCalibrationWizard wizard)
			: base(StringResource.strMyDeviceIsWithinReach + Environment.NewLine + wizard.DeviceName)
		{
			this.wizard = wizard;
			wizard.AddHelp(this);
		}

		public override bool PreviousEnabled
		{
			get { return false; }
		}

		public override bool Next()
		{
			if (wizard.Connect(FindForm()))
				return true;
			MessageBox.Show(FindForm(), StringResource.strConnectFailed, StringResource.strRefMicCalib, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
	}

	/// <summary>
	/// Measures one ear while shown: the level the reference microphone hears is shown as it comes
	/// in. Next stops the measurement and goes on only when the probe came out calibrated.
	/// </summary>
	internal class RefMicMeasurePage : WizardPageBase
	{
		private readonly RefMicCalibrationWizard wizard;
		private readonly EarStates ear;
		private readonly Label labelState;
		private readonly Label labelLevel;

		public RefMicMeasurePage(RefMicCalibrationWizard wizard, EarStates ear)
			: base((ear == EarStates.Left ? StringResource.strSealLeftRefMicOn94dBCalibrator : StringResource.strSealRightRefMicOn94dBCalibrator)
				+ Environment.NewLine + string.Format(StringResource.strPlaceDeviceAndClickNext, wizard.DeviceName))
		{
			this.wizard = wizard;
			this.ear = ear;
			labelHeadline.Text = StringResource.strRefMicCalib + " - " + (ear == EarStates.Left ? StringResource.strLeft : StringResource.strRight);
			labelState = new Label { Location = new Point(12, 140), Size = new Size(476, 24) };
			labelLevel = new Label { Location = new Point(12, 170), Size = new Size(476, 24) };
			Controls.Add(labelState);
			Controls.Add(labelLevel);
			wizard.AddHelp(this);
		}

		public override void Activate()
		{
			labelLevel.Text = string.Empty;
			wizard.RefMicCalibration.DataReady += new DataReadyEventHandler(refMicCalibration_DataReady);
			ProbeStatus status = wizard.StartCalibration(ear);
			labelState.Text = status == ProbeStatus.OK ? StringResource.strCalibrating : StringResource.strRefMicWizFail;
		}

		public override void Deactivate()
		{
			wizard.RefMicCalibration.DataReady -= new DataReadyEventHandler(refMicCalibration_DataReady);
			wizard.StopCalibration();
		}

		public override void Cancel()
		{
			Deactivate();
		}

		public override bool Next()
		{
			wizard.StopCalibration();
			if (wizard.IsCalibrated(ear))
				return true;
			labelState.Text = StringResource.strCalibFailed;
			return false;
		}

		/// <summary>Comes from the device's thread; the level is shown on the page's own thread.</summary>
		private void refMicCalibration_DataReady(object sender, DataReadyEventArgs e)
		{
			if (IsDisposed || !IsHandleCreated)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new DataReadyEventHandler(refMicCalibration_DataReady), sender, e);
				return;
			}
			BriteMex.Modules.FftCurve.Interface.IFftCurve curve = ear == EarStates.Left ? wizard.RefMicCalibration.AverageCurveLeft : wizard.RefMicCalibration.AverageCurveRight;
			if (curve != null && curve.Valid)
				// Levels are held in tenths of a dB.
				labelLevel.Text = string.Format("{0}: {1:0.0} dB", StringResource.ReferenceLevel, curve.VuValue / 10.0);
		}
	}

	/// <summary>Both ears are calibrated: Finish keeps the new calibrations.</summary>
	internal class RefMicResultPage : WizardPageBase
	{
		private readonly RefMicCalibrationWizard wizard;

		public RefMicResultPage(RefMicCalibrationWizard wizard)
			: base(StringResource.strCalibSuccess)
		{
			this.wizard = wizard;
			wizard.AddHelp(this);
		}

		public override bool NextEnabled
		{
			get { return false; }
		}

		public override bool FinishEnabled
		{
			get { return true; }
		}

		public override bool Finish()
		{
			wizard.SaveCalibration();
			return true;
		}
	}
}
