using System;
using BriteMex.GuiTools;

namespace BriteMex.Drivers.AuricalHit
{
	/// <summary>
	/// The explicit values fix the numbering used in the HID report.
	/// </summary>
	public enum HidReportState 
	{
		ErrorState = -1, IdleState = 0, FWupgradeState = 1, HITmeasurementState = 2, 
		SoundcardState = 3,	CalibrationState = 4,
		TestDebugState = 5
	}

	public enum DeviceStatus
	{
		Started, Done, Aborted, Failed,
		// names the HIT logic (442) uses: a started test, a finished one (the next may start), an
		// aborted one (the sequence stops), a failed one
		NoTest = Started, RunningATest = Done, TestIsDone = Aborted, TestFailed = Failed
	};

	public enum CouplerMicrophone
	{
		/// <summary>
		/// Auto is -1 and None is 0; callers must not treat a zero value as automatic selection.
		/// </summary>
		Auto = -1, None = 0, HighPlug = 1, LowPlug = 2, ExternalPlug = 3
	}

	// Interfaces

	public interface IAuricalHitBoxForPmm<out TPortOptions> : 
		ISharedDevice, 
		IDevice<TPortOptions>, IDisposable, 
		IAuricalHitCalibrationInfo,
		IAuricalHitFirmware,
		IAuricalHitFirmwareInfo, 
		IFwUpgradeServiceInterface,
		IAuricalHitStatus,
		IAuricalHitFftSpectra,
		IAuricalHitSoundCard
	{
		/// <summary>
		/// The reference mic gain defaults to Plus18dB unless stated.
		/// </summary>
		void EnterSoundcardUsage(bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep, MicrophoneGainStep setRefMicGainStep = MicrophoneGainStep.Plus18dB);
		void ExitSoundcardUsage();

		void EnableOrDisableFftDataLogging (bool enable);		// Internal debug use, MAY NOT BE USED IN PMM!!
	}
}
