using NoOtoairDialog = BriteMex.Plugin.Vsm.UI.Process.NoOtoairDialog;
using FittingMode = BriteMex.Plugin.Rem.Types.FittingMode;
using SignalType = IxbeVel.MediaConfiguration.SignalType;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
using Rem200_4 = BriteMex.Data.RemHit.Rem200_4;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using NorsaVel.GenericXmlSerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MediaConfiguration;
using IxbeVel.RequiredMeasurements.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using BriteMex.Drivers;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.RemHit;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
	/// <summary>
	/// Interface implementation towards HI-Resolution RemMeasurements
	/// </summary>
	public partial class RemServiceInterface : ServiceInterfaceEventSync, IService, IDeviceControl, ITubeCalibration, IRefMicCalibration, IDeviceHandling, ITargetRules, IProbeTypeProvider, IConfigurationHandler, IStimulusCorrection, IParkingSensor
	{
		/// <summary>
		/// Updates the MPO Limiting based on the selection made by the user in the advanced settings dialog
		/// </summary>
		/// <param name="measurementEarSelection">The user's selection in the advanced settings dialog</param>
		private void UpdateMPOLimiting(EarStates measurementEarSelection)
		{
			// In IMC mode, eardrum limits come from the IMC command handler; ears without an entry
			// are left unchanged.
			if (ImcMode && ImcCommandHandler.IsMaxLevelAtTheEardrumSet)
			{
				foreach (Ear ear in EarValues)
				{
					if (ImcCommandHandler.MaxLevelAtTheEardrum.ContainsKey(ear))
					{
						this.DeviceManager.SetMaximumLevelAtTheEardrum(ear, ImcCommandHandler.MaxLevelAtTheEardrum[ear], MaxSplAtTm.MinusOne);
					}
				}
			}
			else
			{
				BriteMex.Plugin.Rem.Data.StateStore.AudiogramData audiogramData = ((BriteMex.Plugin.Rem.Data.StateStore.AudiogramData)this.AudiogramData);

				// Ensures any changes of the audiogram data will 
				// take effect without having to press perform Audiometry
				SetCurrentTargetRule(this.FittingDetailsFromConfig.TargetRule);

				// Re-estimate missing audiogram thresholds
				IAudiogramCurveSetPair audiogramCurveSetPair = audiogramData.Main;

				// Missing UCL values are estimated with the applied REUG and adaptive REC-D curves
				// before the threshold curves are read.
				EstimateUCL(audiogramCurveSetPair, GetAppliedReugCurves(), GetAppliedRecdCurves(RecdPurpose.Adaptive, FittingDetailsFromConfig), measurementEarSelection);

				foreach (Ear ear in EarValues)
				{
					// Get the EarState for the ear
					EarStates earState = (ear == Ear.Left ? EarStates.Left : EarStates.Right);

					// Select the WBERA curve if available, else the WBC curve
					ToneAudiogramCurve source = audiogramData.Main[earState][AudiogramCurveType.WBERA];
					// The WBERA curve is used when it has any visible point; otherwise the WBC
					// curve is used.
					ToneAudiogramCurve wb = source.AnyVisiblePoints
						? source
						: (ToneAudiogramCurve) audiogramCurveSetPair[earState][AudiogramCurveType.WBC];
					
					Curve htlCurve = new Curve(CurveType.CurveTypes.Resolution.FFT);
					htlCurve = AidedThreshold.HtlInterpolation(wb, htlCurve, false);
					// A null interpolation stops the whole update, so an ear after the failing one
					// gets no new limit in this call.
					if (htlCurve == null)
					{
						OdsTrace.Instance.WriteVerbose("HtlInterpolation returned a null curve!");
						return;
					}

					new Curve(CurveType.CurveTypes.Resolution.FFT, 0);

					// Each FFT point index is mapped to its frequency, and the point is converted
					// from HL to SPL for that ear.
					for (int i = 0; i < htlCurve.cB.Length; i++)
					{
						htlCurve.cB.FftPoints[i] = HlSplConversion.Instance.HL2SPL(
							CurveType.CurveTypes.R21toFrequency(
								(CurveType.CurveTypes.R21)i),
								htlCurve.cB.FftPoints[i],
								ear);
					}

					System.Diagnostics.Trace.Write(" MPO Limit " + ear + ": [");
					for (int i = 0; i < htlCurve.cB.Length; i++)
					{
						System.Diagnostics.Trace.Write(htlCurve.cB[i] + " ");
					}
					System.Diagnostics.Trace.WriteLine("]");

					// Unlike the IMC path, this path uses the configured MaxSplAtTM mode.
					this.DeviceManager.SetMaximumLevelAtTheEardrum(ear, htlCurve, Configuration.RemMeasurementSettings.MaxSplAtTM);
				}
			}
		}

		/// <summary>
		/// Saves a finished measurement and propagates the measurement state change
		/// </summary>
		private void sendMeasurementStateChanged(MeasurementState newState, PlayStateInfo playStateInfo)
		{
			// A measurement is saved only on a Measuring to NotMeasuring transition that is not
			// noise stimulus only and whose play state asks for saving; in every case the state
			// change is still propagated below.
			if (newState == MeasurementState.NotMeasuring && 
				oldMeasurementState == MeasurementState.Measuring && 
				this.PlayerControl.PlayingState != PlayState.NoiseStimulusOnly && 
				playStateInfo != null && 
				playStateInfo.SaveMeasurement)
			{
				OdsTrace.Instance.WriteVerbose("Save measurement start");

				if (this.runtimeState.CurrentTestModality == TestModality.LiveScan)
				{
					// In LiveScan nothing is saved unless the REC-D curve was measured or the
					// sound comes from external input.
					if (this.DeviceManager.RECDCurveMeasuredSuccessfully || playStateInfo.ButtonConfig.SoundSource == SoundSource.ExternalInput)
					{
						if (playStateInfo.Index == 1)
						{
							// LiveScan, first measurement: 'Tube Test'
							StoreCouplerInfoLocal(playStateInfo.EarStates);

							// Save only in IMC mode
							if (ImcMode)
							{
								SaveMeasurement(playStateInfo);
							}
						}
						else if (playStateInfo.Index == 0)
						{

							// LiveScan, second measurement: 'Fitting Measurement'
							try
							{
								// Events are suppressed while several fitting detail fields
								// change, and released in the finally block even when an update
								// throws, so listeners never stay muted.
								this.configuration.RemMeasurementSettings.FittingDetails.SupressEvents();

								// LiveScan: Always measure fitting with applied REC-D
								this.configuration.RemMeasurementSettings.FittingDetails.AppliedRecd =
									new AppliedRecdType(Rem200_3.TAppliedRecd.Yes);

								// The earpiece update runs before the coupler adapter update; both
								// rewrite DslRecdType, so the coupler adapter has the last word on
								// the 20/40 part.
								UpdateFittingDetailsWithEarpiece(Configuration.RemMeasurementSettings.Earpiece, Configuration);
								UpdateFittingDetailsWithCouplerAdapter(Configuration.RemMeasurementSettings.CouplerAdapter, Configuration);
							}
							finally
							{
								this.configuration.RemMeasurementSettings.FittingDetails.ReleaseEvents();
							}

							// This save runs after the fitting details are adapted so it sees the
							// applied REC-D settings.
							SaveMeasurement(playStateInfo);
						}
					}
				}
				else
				{
					// The speech intelligibility index of the tone, noise, speech and free-stimulus modalities
					// (other-version modalities and records with no counterpart here) is left out: DataHandler.Sii.cs.
					// Saving happens for every non LiveScan modality, whether or not the SII was
					// calculated.
					this.SaveMeasurement(playStateInfo);
				}

				OdsTrace.Instance.WriteInfo("Save measurement end");
			}

			OnMeasurementStateChanged(newState);
		}

		/// <summary>
		/// Updates the FittingDetails with the Coupler adapter selection when applied REC-D
		/// </summary>
		/// <param name="CouplerAdapter">The Coupler adapter to use for the update</param>
		/// <param name="configuration">The configuration that needs updating</param>
		public static void UpdateFittingDetailsWithCouplerAdapter(BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter CouplerAdapter,
			Configuration configuration)
		{
			// Nothing changes unless applied REC-D is Yes.
			if (configuration.RemMeasurementSettings.FittingDetails.AppliedRecd.AppliedRecd == Rem200_3.TAppliedRecd.Yes)
			{
				// Protect against illegal Coupler selection and
				// correction for old bug not updating DslRecdType correctly
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac40 &&
					CouplerAdapter == Rem200_4.TCouplerAdapter.Coupler2cm3)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac20;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac20 &&
					CouplerAdapter == Rem200_4.TCouplerAdapter._IEC60126_4)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac40;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac7040 &&
					CouplerAdapter == Rem200_4.TCouplerAdapter.Coupler2cm3)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac7020;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac7020 &&
					CouplerAdapter == Rem200_4.TCouplerAdapter._IEC60126_4)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac7040;
				}

				// Only valid with AppliedRecd=Yes
				if (CouplerAdapter == Rem200_4.TCouplerAdapter.Coupler2cm3)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl1RECDType = NalNl1RECDType.NalNl1Coupler;
				}

				if (CouplerAdapter == Rem200_4.TCouplerAdapter._IEC60126_4)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl1RECDType = NalNl1RECDType.NalNl1Ear;
				}

				// Only valid with AppliedRecd=Yes
				if (CouplerAdapter == Rem200_4.TCouplerAdapter.Coupler2cm3)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl2Coupler = NalNl2Coupler.NalNl2Coupler;
				}

				if (CouplerAdapter == Rem200_4.TCouplerAdapter._IEC60126_4)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl2Coupler = NalNl2Coupler.NalNl2Ear;
				}

				// Only valid with AppliedRecd=Yes
				if (CouplerAdapter == Rem200_4.TCouplerAdapter.Coupler2cm3)
				{
					configuration.RemMeasurementSettings.FittingDetails.Dsl4RecdType = Dsl4RecdType.CouplerAdapter;
				}

				if (CouplerAdapter == Rem200_4.TCouplerAdapter._IEC60126_4)
				{
					configuration.RemMeasurementSettings.FittingDetails.Dsl4RecdType = Dsl4RecdType.EarAdapter;
				}
			}
		}

		/// <summary>
		/// Updates the FittingDetails with the Earpiece selection when applied REC-D
		/// </summary>
		/// <param name="earpiece">The Earpiece to use for the update</param>
		/// <param name="configuration">The configuration that needs updating</param>
		public static void UpdateFittingDetailsWithEarpiece(BriteMex.Data.RemHit.Rem200_4.TEarpiece earpiece , Configuration configuration)
		{
			if (configuration.RemMeasurementSettings.FittingDetails.AppliedRecd.AppliedRecd == Rem200_3.TAppliedRecd.Yes)
			{
				// Protect against illegal Earpiece selection and
				// correction for old bug not updating DslRecdType correctly
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac40 &&
					earpiece == Rem200_4.TEarpiece.Type2620)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac7040;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac20 &&
					earpiece == Rem200_4.TEarpiece.Type2620)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac7020;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac7040 &&
					earpiece == Rem200_4.TEarpiece.Type4157)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac40;
				}
				if (configuration.RemMeasurementSettings.FittingDetails.DslRecdType == DslRecdType.Ac7020 &&
					earpiece == Rem200_4.TEarpiece.Type4157)
				{
					configuration.RemMeasurementSettings.FittingDetails.DslRecdType = DslRecdType.Ac20;
				}

				if (earpiece == Rem200_4.TEarpiece.Type2620)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl2Earpiece = NalNl2Earpiece.NalNl2EarpieceType2620;
				}

				if (earpiece == Rem200_4.TEarpiece.Type4157)
				{
					configuration.RemMeasurementSettings.FittingDetails.NalNl2Earpiece = NalNl2Earpiece.NalNl2EarpieceType4157;
				}
			}
		}

		/// <summary>
		/// Writes the CouplerInfo to the probe, if RECD was measured and applied
		/// </summary>
		/// <param name="ear">The ear whose probe is written</param>
		public bool WriteCouplerInfoToProbe(Ear ear)
		{
			EarStates earState = ToEarStates(ear);
			Rem200_4.TCouplerAdapter couplerAdapter = CouplerInfo[earState].CouplerAdapter;

			// Check that the REC-D data has really been measured or set manually
			if (RecdLogic.UseCouplerResponseInProbe(CouplerInfo[earState]))
			{
				// The device manager's coupler info is loaded from the local copy before writing,
				// so the probe receives the current values.
				DeviceManager.CouplerInfo[earState, couplerAdapter].InitializeFrom(CouplerInfo[earState]);
				return DeviceManager.WriteCouplerInfoToProbe(earState);
			}
			return true;
		}

		/// <summary>Event Trigger for MeasurementStateChanged event</summary>
		private void OnMeasurementStateChanged(MeasurementState newState)
		{
			if (measurementStateChanged != null)
			{
				measurementStateChanged(newState, oldMeasurementState);
			}

			if (ImcCommandHandler != null)
			{
				ImcCommandHandler.MeasurementStateChanged(newState, oldMeasurementState);
			}

			// The old state is updated only after both listeners have been given the previous
			// state.
			oldMeasurementState = newState;
		}

	    /// <summary>
	    /// Called by PlayerControl when Hitbox connected state has changed
	    /// </summary>
	    private void directOnHitBox_ConnectedChanged(DeviceConnectionState deviceConnectionState)
	    {
	        if (deviceConnectionState == DeviceConnectionState.Connected)
	        {
	            LocalOnHitBoxConnect(this, new EventArgs());
	        }
	        else if (deviceConnectionState == DeviceConnectionState.Disconnected)
	        {
	            LocalOnHitBoxDisconnect(this, new EventArgs());
	        }
	    }
		
		/// <summary>
		/// Sets parameters for OnDisconnected event to HitBox
		/// </summary>
		private void deviceManager_LocalOnHitBoxDisconnectAsync(object sender, EventArgs e)
		{
			_RuntimeState.ConnectionStateHitBox = ConnectionState.Disconnected;
		}

		/// <summary>
		/// Sets parameters for OnConnected event to HitBox
		/// </summary>
		private void deviceManager_LocalOnHitBoxConnectAsync(object sender, EventArgs e)
		{
			// The HIT-Box is checked only when the control panel is connected and the box was not
			// already marked connected, so a repeated connect event does not check it again.
			if (_RuntimeState.ControlPanelConnectionState == ConnectionStates.Connected &&
				_RuntimeState.ConnectionStateHitBox != ConnectionState.Connected)
			{
				DeviceManager.CheckHitBox(IsReadyRequestActive);
			}

			ValidatePlayerConfiguration(true);

			// The state is marked connected last, after the check and the player validation have
			// run.
			_RuntimeState.ConnectionStateHitBox = ConnectionState.Connected;
		}

		/// <summary>
		/// Returns the date and time of last SPL Coupler MIC Calibration
		/// </summary>
		public DateTime CouplerMicCalibrationDate
		{
			get { return DeviceManager.DcHitBox.DateOfRefMicCalibration; }
		}
		
        /// <summary>
		/// Called by the player when a device is disconnected
		/// </summary>
		private void directOnDisconnect(object sender, EventArgs e)
		{
			OdsTrace.Instance.WriteVerbose("DeviceManager.OnDisconnected event");

			// While a configuration connection is in progress, the disconnect only releases the
			// waiting sequence and skips the normal state updates.
			if (configurationConnectionActive)
			{
				// the sequence is controlled by the configuration object
				OnConnectedReceived.Set();
			}
			else
			{
                OdsTrace.Instance.WriteVerbose("DeviceManager.OnDisconnected synchronize to main thread");
				LocalOnDisconnect(sender, e);
				// each device disconnect here synchronizes event to main thread and all device control
				// measurement interlocks, indications and other states are updated for each device disconnect
			}
		}

		/// <summary>
		/// Called AFTER the player handles disconnect
		/// Sets all relevant interlocks and indications
		/// </summary>
		private void deviceManager_OnDisconnected(object sender, EventArgs e)
		{
            OdsTrace.Instance.WriteVerbose("DeviceManager.OnDisconnected synch'd to main thread");

			// The Free-Fit state stays unchanged during a configuration connection.
			if (!configurationConnectionActive)
			{
				_RuntimeState.ConnectionStateFreeFit = ConnectionState.Disconnected;
			}

			if (ImcCommandHandler != null)
			{
				ImcCommandHandler.OnConnectionStateChanged(ConnectionState.Disconnected);
			}
			
			if (RuntimeState.RunningMode == RunningMode.ReverseRemSpl)
			{
				// Send Stop Measurement
				BackgroundNoiseMeasurementByMeansOfRemNotification notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(null, null,BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Disconnected, 9653);
				SendNotification(null, new NotificationEventArgs(notification)); 
			}
	
			// Coupler info is reset after the measuring flag is cleared, so it falls back to the
			// configured values after any disconnect.
			measuring = false;

			// reset current couplerinfo to values from Configuration
			UpdateCouplerInfoUsingConfiguration(EarStates.AllEarStates);

		}


		/// <summary>
		/// Checks status of the persisted speaker calibration
		/// </summary>
		/// <returns>as enumeration kind of calibration status</returns>
		public CalibrationStatus CheckSpeakerCalibration()
		{
			// Check if valid
			if (!Configuration.PersistedConfiguration.SpeakerCalibration.IsCalibrated)
			{
				// An uncalibrated speaker is reported as a fault before its age is looked at.
				return CalibrationStatus.CalibrationFault;
			}

			// Check if outdated
			double interval = Configuration.PersistedConfiguration.RoomCalibrationMaxInterval;

			DateTime timeOfLastCalibration = Configuration.PersistedConfiguration.LastRoomCalibrationTime;

			// An interval outside 1..30 days is treated as 1, which requires a calibration on the
			// same calendar day.
			if (interval < 1 || interval > 30)
			{
				interval = 1;
			}
			DateTime expirationDate = timeOfLastCalibration.AddDays(interval);

			// With a one day interval, the check compares calendar dates rather than elapsed time,
			// so a calibration late yesterday is outdated just after midnight.
			if (interval == 1) // special case - has to be calibrated EVERY day
			{
				if (System.DateTime.Now.Day != timeOfLastCalibration.Day  ||
					System.DateTime.Now.Month != timeOfLastCalibration.Month ||
					System.DateTime.Now.Year != timeOfLastCalibration.Year)
				{
					return CalibrationStatus.Outdated;
				}
			}
			else
			{
				// Longer intervals use elapsed time: a calibration at noon with a 7 day interval
				// expires at noon seven days later.
				if (expirationDate < System.DateTime.Now)
				{
					return CalibrationStatus.Outdated;
				}
			}

			return CalibrationStatus.OK;
		}

		private bool CheckCalibrationDateOK(ProbeStatusExt probeStatusExt, DateTime lastCalibration, int calibrationIntervalInMonths, EarStates ear, ref DateTime expireDate)
		{
			// The out value is always written, so callers see DateTime.MinValue when the probe
			// status is unknown.
			expireDate = DateTime.MinValue;
			// An unknown probe status counts as in date, so no expiry is computed.
			if (probeStatusExt == ProbeStatusExt.StatusUnknown)
			{
				return true; 
			}

			// Splits the interval into whole years and a 0..11 month remainder, e.g. 30 months
			// gives 2 years and 6 months.
			int calIntervalYears = calibrationIntervalInMonths / 12;
			calibrationIntervalInMonths = calibrationIntervalInMonths % 12;

			DateTime expDate = lastCalibration;
			expDate = expDate.AddYears(calIntervalYears);

			// Month overflow is handled by hand: adding 6 months to a November date (11 + 6 = 17 >
			// 12) becomes AddMonths(-6) plus AddYears(1), which lands on the following May.
			if (expDate.Month + calibrationIntervalInMonths <= 12)
			{
				expDate = expDate.AddMonths(calibrationIntervalInMonths);
			}
			else
			{
				expDate = expDate.AddMonths(calibrationIntervalInMonths - 12);
				expDate = expDate.AddYears(1);
			}

			expireDate = expDate;

			// Only a date already in the past fails; an expiry later today still passes.
			if (expireDate < DateTime.Now)
			{
				return false;
			}
			return true;
		}

		private bool CheckCalibrationOK(ProbeStatusExt probeStatusExt)
		{
			// check the calibration validity
			if (probeStatusExt == ProbeStatusExt.StatusUnknown)
			{
				return true; 
			}
			else if (probeStatusExt != ProbeStatusExt.StatusOK)
			{
				return false;
			}

			// status is OK
			return true;
		}

		/// <summary>
		/// Method to set measurement device (Free-Fit/HIT-Box)
		/// </summary>
		/// <param name="measurementDevice">The new measurement device</param>
		public void SetMeasurementDevice(MeasurementDevice measurementDevice)
		{
            OdsTrace.Instance.WriteVerbose(
                string.Format("Change measurement device from {0} to {1}",
                (DeviceManager.MeasurementDevice.ToString()),
                (measurementDevice.ToString())));
			
			// Choosing the current device again returns before calibration validity is reset.
			if (measurementDevice == DeviceManager.MeasurementDevice)
			{
				// Same device, do nothing
				return;
			}
			else
			{
				// Get the available device and connection state
				SetSpectrumCalibrationValid(false, false);
				// Spectrum calibration is invalidated for both flag values before the switch, so
				// the old device's calibration is not reused.
				SetSpectrumCalibrationValid(false, true);
				ConnectionState activeDeviceConnectionState;
				if (measurementDevice == MeasurementDevice.FreeFit)
				{
					// This reads the connection state of the device being left, not the one being
					// selected.
					activeDeviceConnectionState = _RuntimeState.ConnectionStateHitBox;
				}
				else
				{
					activeDeviceConnectionState = _RuntimeState.ConnectionStateFreeFit;
				}

				this.DeviceManager.MeasurementDevice = measurementDevice;

				if (measurementDevice == MeasurementDevice.FreeFit)
				{
					// Free-Fit connects only if the control panel is connected, the previous
					// device had connected or finished downloading, and Free-Fit is not already
					// connected.
					if (RuntimeState.ControlPanelConnectionState == ConnectionStates.Connected &&
						(activeDeviceConnectionState == ConnectionState.DownloadComplete || 
						 activeDeviceConnectionState == ConnectionState.Connected  ) &&
						!this.DeviceManager.IsFreeFitConnected(false))
					{
						CheckConfigurationAndConnectFreeFit(null);
					}
				}
				else // HIT-Box
				{
					if (RuntimeState.ControlPanelConnectionState == ConnectionStates.Connected)
					{
						if (!this.DeviceManager.IsHitBoxConnected())
						{
							ConnectHitBox(ConnectAction.Connect, null);
						}
						else
						{
							RuntimeState.ConnectionStateHitBox = ConnectionState.Connected;
						}
					}
				}
			    _RuntimeState.SendConnectionStateChangedEvent();
			}
		}

		public bool OpenConnectionToDevice(IWin32Window ownerWindow)
		{
			// Returns false only for an invalid configuration; true does not mean a connection was
			// made.
			if (CheckConfiguration(_RuntimeState.CurrentMeasurementDevice, false) != ConfigurationStatus.Valid)
			{
				return false;
			}

			if (_RuntimeState.CurrentMeasurementDevice == MeasurementDevice.FreeFit)
			{
				CheckConfigurationAndConnectFreeFit(ownerWindow);
			}
			else
			{
				ConnectHitBox(ConnectAction.Connect, ownerWindow);
			}
			
			return true;
		}

		/// <summary>
		/// Method to validate and connect to FreeFit
		/// </summary>
		/// <param name="ownerWindow">The parent window.</param>
		/// <returns>
		/// 	<c>true</c> if connected.
		/// 	<c>false</c> if not connected.
		/// </returns>
		public bool CheckConfigurationAndConnectFreeFit(IWin32Window ownerWindow)
		{
			if (CheckConfiguration(MeasurementDevice.FreeFit, false) != ConfigurationStatus.Valid)
			{
				return false;
			}

			// A connection is attempted only from the Disconnected state; any other state returns
			// true at once.
			if (RuntimeState.ConnectionStateFreeFit == ConnectionState.Disconnected)
			{
				try
				{
					ConnectFreeFit(ConnectAction.Connect, ownerWindow);
				}
				catch(Exception exception)
				{
					// Only a missing OTOair is handled here; every other exception is thrown
					// again.
					if(exception is NoOTOairFoundException)
					{
						// When a handler is subscribed, it supplies the answer instead of the
						// local dialog, and the method returns false even after a retry.
						if( this.RequestNoOtoairFoundDialog != null)
						{
							DialogResultEventArgs dialogResultEventArgs = new DialogResultEventArgs(DialogResult.None);
							this.RequestNoOtoairFoundDialog(this, dialogResultEventArgs);
							if(dialogResultEventArgs.dialogResult == DialogResult.Yes || dialogResultEventArgs.dialogResult == DialogResult.No )
							{
								if(dialogResultEventArgs.dialogResult == DialogResult.Yes)
								{
									// Yes lifts the OTOair only restriction before retrying; No
									// retries with the setting unchanged. A retry can open the
									// dialog again.
									this.configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
								}
								this.CheckConfigurationAndConnectFreeFit(ownerWindow);
							}
							return false;
						}

						DialogResult result  = this.ShowNoOtoairFoundDialog();

						if(result == DialogResult.Yes || result == DialogResult.No )
						{
							if(result == DialogResult.Yes)
							{
								this.configuration.PersistedConfiguration.UseOnlyOTOairVolatile = false;
							}
							this.CheckConfigurationAndConnectFreeFit(ownerWindow);
						}
						else
						{
							// On cancel in reverse REM SPL mode, the sound level meter is reported
							// as disconnected, the same as on a device disconnect.
							if (RuntimeState.RunningMode == RunningMode.ReverseRemSpl)
							{
								BackgroundNoiseMeasurementByMeansOfRemNotification notification = new BackgroundNoiseMeasurementByMeansOfRemNotification(null, null,BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum.Disconnected, 9653);
								SendNotification(null, new NotificationEventArgs(notification)); 
							}
							
							return false;
						}
					}
					else
					{
						throw exception;
					}
				}
			}

			return true;
		}



		/// <summary>
		/// Shows a dialog with the possibility to install OTOair and turn of the local firewall
		/// The dialog will only be shown if one or both of the answers are possible
		/// </summary>
		/// <returns>DialogResult.Yes, or Dialogresult.No, any other return value represents a failure </returns>
		public DialogResult ShowNoOtoairFoundDialog()
		{
			NoOtoairDialog msg = new NoOtoairDialog();
			msg.LaunchDeviceSelectionWizard += new EventHandler(noOtoairDialog_LaunchDeviceSelectionWizard);
			
			// The dialog's owner is the process main window, not the owner passed to the connect
			// call.
			IWin32Window mainWindow = new BriteMex.Utility.WindowWrapper(Process.GetCurrentProcess().MainWindowHandle);
			DialogResult result = msg.ShowDialog(mainWindow);

			// Unsubscribing with a new delegate works because delegate equality compares target
			// and method.
			msg.LaunchDeviceSelectionWizard -= new EventHandler(noOtoairDialog_LaunchDeviceSelectionWizard);

			return result;
		}

		private void noOtoairDialog_LaunchDeviceSelectionWizard(object sender, EventArgs e)
		{
			int handle = (int)Process.GetCurrentProcess().MainWindowHandle;
			LaunchConfigurationWizard(handle, FittingMode.MonauralLeft, ConfigurationAction.VerifyConfiguration);
		}
	}
}
