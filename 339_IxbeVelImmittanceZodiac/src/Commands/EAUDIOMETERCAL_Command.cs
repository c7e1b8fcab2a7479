/*
 * Requests the stored audiometer calibration for a probe or for the contra output, then
 * InterpretArgs reads the coupler and every trailing value token.
 */
using System.Numerics;

using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using System.Collections.Generic;


namespace IxbeVel.Immittance.Zodiac.Commands
{
	#region EAUDIOMETERCAL_Command

	internal class EAUDIOMETERCAL_Command : ArgsReplyCommand
	{
		/// <summary>
		/// This is a public field, unlike the other results, but it is likewise set only by
		/// InterpretArgs.
		/// </summary>
		public CalibrationCoupler CalibrationCoupler;

		public EAUDIOMETERCAL_Command(ProbeType probe, bool contra, bool retspl)
			: base(
				new List<string>
				{
					"EAUDIOMETERCAL",								// command name
					contra ? "2" : probe.ToFwString(),				// Param1
					retspl.ToFwString()								// Param2
				},
				"AUDIOMETERCAL", 5, 2000)
		{ }

		public override void InterpretArgs()
		{
			CalibrationCoupler = Args[3].ToCalibrationCoupler();
			AllValues = new List<double>();
			Values = new Dictionary<ReflexSignalType, double>();
			// From token 4 on, every value goes into AllValues in order. Only values whose
			// position n-4 maps to a reflex signal type other than Invalid also enter Values, so
			// token 4 is position 0.
			for (int n = 4; n < Args.Length; n++)			// Param 5-25
			{
				double val = FwConvert.ToDouble(Args[n]);
				AllValues.Add(val);
				ReflexSignalType type = FwConvertTypes.AudiometerCalIndexToReflexSignal(n - 4);
				if (type != ReflexSignalType.Invalid)
					Values.Add(type, val);
			}
		}

		public Dictionary<ReflexSignalType, double> Values { get; private set; }
		public IList<double> AllValues { get; private set; }
	}

	#endregion
}
