/*
 * Requests the stored admittance calibration for one probe and frequency index. InterpretArgs then
 * turns the reply tokens into typed properties, which hold default values until it runs.
 */
using System.Numerics;

using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using System.Collections.Generic;

namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region EADMITTANCECAL_Command

	public class EADMITTANCECAL_Command : ArgsReplyCommand
	{
		public EADMITTANCECAL_Command(ProbeType probetype, int frequencyIndex)
			: base(
				new List<string> { "EADMITTANCECAL", probetype.ToFwString(), frequencyIndex.ToString() },
				"ADMITTANCECAL", 3, 2000)
		{ }

		#region Interface void InterpretArgs()

		/// <summary>
		/// Needs at least 13 tokens. H0 and Y0 each join two adjacent tokens, 5 and 6 or 7 and 8,
		/// into a Complex, and tokens 0, 1, 3 and 10 are not read.
		/// </summary>
		public override void InterpretArgs()
		{
			SpeakerSensitivity = Args[9].ToDouble();
			CalibrationCoupler = Args[2].ToCalibrationCoupler();
			Frequency = Args[4].ToInt();
			H0 = Args[5].ToComplex(Args[6]);
			Y0 = Args[7].ToComplex(Args[8]);
			CorrectionGain = Args[11].ToDouble();
			CorrectionPhase = Args[12].ToDouble();
		}

		#endregion

		public Complex H0 { get; private set; }
		public Complex Y0 { get; private set; }
		public double CorrectionGain { get; private set; }
		public double CorrectionPhase { get; private set; }

		public CalibrationCoupler CalibrationCoupler { get; private set; }
		public int Frequency { get; private set; }
		public double SpeakerSensitivity { get; private set; }
	}

	#endregion
}
