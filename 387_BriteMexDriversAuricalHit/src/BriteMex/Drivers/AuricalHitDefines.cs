using BriteMex.SoundCardIO;
using BriteMex.Utility;

namespace BriteMex.Drivers
{
	/// <summary>
	/// Hit1 is the only demo type.
	/// </summary>
	public enum DemoType
	{
		Hit1
	};
}

namespace BriteMex.Drivers.AuricalHit
{
	/// <summary>
	/// No instance state; the constructor serves no purpose beyond allowing new Constants().
	/// </summary>
	public class Constants
	{
		// Constructor
		public Constants ()
		{
		}

		/// <summary>
		/// Frequencies in Hz in strictly increasing order, from 100 to 10000.
		/// </summary>
		public static readonly int[] CalibrationFrequencies = new int[] { 100, 125, 150, 160, 200, 250, 300, 315, 375, 400, 500, 600, 625, 630, 750, 800, 875, 890, 1000, 1125, 1200, 1250, 1500, 1600, 1655, 1750, 1800, 2000, 2250, 2375, 2400, 2500, 2750, 2800, 3000, 3150, 3200, 3250, 3350, 3600, 3625, 4000, 4250, 4500, 4750, 4800, 5000, 5300, 5500, 5600, 6000, 6300, 6500, 6600, 7000, 7200, 7500, 7600, 8000, 8500, 9000, 9500, 10000 };
	}

	#region Enums

	internal enum CalibrationDetail
	{
		Date, User, FwVersion, SwVersion, RegistrationNumber, PeNote, MicSerialNumber
	};

	public enum CalibrationTest
	{
		TestFront90, TestFront60, TestBack70, TestIoFront1kHz, TestThdFront90, TestNoise,
		TestRefMicCalibration, TestCouplerMicCalibration, TestFftNoise, None,
		// names the HIT calibration UI (154) uses
		FrontPoint90 = TestFront90, FrontPoint60 = TestFront60, BackPoint70 = TestBack70, InOutFrontPoint1kHz = TestIoFront1kHz,
		THD1kHzISPL = TestThdFront90, Noise = TestNoise, BackgroundNoise = TestFftNoise
	};

	public enum EqualizationStatus
	{
		Success, FailedRefMicBroken, FailedUnstable, FailedUnexpected,
		// name the HIT logic (442) uses
		TransducerEqualizationOk = Success,
		// outcomes the REM HIT-Box chirp calibration (481) reports
		ExceedsMaximumLevel = 32768,
		ExceedsMinimumLevel = 32769,
		Timeout = 32770
	};

	public enum HitBoxMicrophone
	{
		/// <summary>
		/// The explicit values fix the numbering against the device.
		/// </summary>
		ReferenceMic = 0, CouplerMic = 1,
		// name the HIT logic (442) uses
		Coupler = CouplerMic
	};

	public enum HitBoxTransducer
	{
		/// <summary>
		/// The explicit values fix the numbering against the device.
		/// </summary>
		FrontSpeaker = 0, BackSpeaker = 1, TeleCoil = 2,
		// names the HIT plug-in (439-442) uses: speaker, back speaker, telecoil pick-up
		S = FrontSpeaker, BsP = BackSpeaker, P = TeleCoil,
		// names the HIT logic (442) uses: the front speaker (HR38), the telecoil
		HR38 = FrontSpeaker, Telecoil = TeleCoil, BtA = TeleCoil,
		// Names the external reporting data provider (316) uses: the speaker; the
		// box has no receiver output (a code from 45056 up)
		Speaker = FrontSpeaker, [System.ComponentModel.Browsable(false)] Receiver = 45056,
		// The REM HIT-Box chirp calibration (481) equalizes the primary speaker through
		// the first transducer and the secondary through the second
		Transducer1 = FrontSpeaker, Transducer2 = BackSpeaker
	};

	/// <summary>
	/// Undefined is what the handler reports while no device is connected.
	/// </summary>
	public enum Battery
	{
		Undefined, NoPresent, Custom, ZA5, ZA10, ZA13, ZA312, ZA675, Me5, Me10, Me13, Me312, Me675, ShortCircuit,
		// name the HIT plug-in (439) uses
		Unknown = Undefined, None = Undefined,
		// names the HIT logic (442) uses: the device's battery states (N/A, N) and the cells the
		// stored data knows (zinc-air, mercury; their rechargeable kinds have no device number)
		UnknownOrDisconnected = Undefined, NotFoundOrOneBattery = NoPresent, BatteryNotDetected = NoPresent,
		TwoBatteries = 100,
		Battery = Custom, Cell5 = Me5, Cell312 = Me312, Cell675 = Me675,
		ZincAir10 = ZA10, ZincAir13 = ZA13, ZincAir675 = ZA675,
		ZincAir10Rechargeable = 101, ZincAir13Rechargeable = 102, ZincAir675Rechargeable = 103,
		Cell312Rechargeable = 104, Cell675Rechargeable = 105,
		// Name the free-style screen (440) passes when the device's battery is not read
		Device = Undefined,
		// Names the external reporting data provider (316) maps, cells the HIT box
		// does not report (codes from 45056 up)
		[System.ComponentModel.Browsable(false)] NiMHAAA = 45056, [System.ComponentModel.Browsable(false)] NiMHAAExtended = 45057, [System.ComponentModel.Browsable(false)] NiMHAA = 45058, [System.ComponentModel.Browsable(false)] AAAlkaline = 45059, [System.ComponentModel.Browsable(false)] AAAlkalineExtended = 45060, [System.ComponentModel.Browsable(false)] AAAabc80H = 45061, [System.ComponentModel.Browsable(false)] AAabc80H = 45062, [System.ComponentModel.Browsable(false)] SonyExcellent = 45063, [System.ComponentModel.Browsable(false)] Rechargable = 45064, [System.ComponentModel.Browsable(false)] HearingInstrumentBattery = 45065, [System.ComponentModel.Browsable(false)] NiMHAAAx = 45066, [System.ComponentModel.Browsable(false)] NiMHAAx = 45067, [System.ComponentModel.Browsable(false)] AAAlkalineaaabc80h = 45068
	};
	#endregion Enums
}
