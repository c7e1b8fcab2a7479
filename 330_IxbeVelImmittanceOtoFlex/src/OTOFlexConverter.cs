/*
 * Translates between the application's immittance enums and the OtoFlex device's codes, each
 * method being a single switch or comparison. Values with no mapping throw
 * ArgumentOutOfRangeException, except that PacketTypeToString falls back to a hex string and
 * TestTypeIsManual returns false. Several mappings are many-to-one, so converting a value there
 * and back does not always restore it.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.OtoFlex
{
	public static class OTOFlexConverter
	{
		public static OtoFlexPumpDirection Convert(SweepDirection sweepDirection)
		{
			switch (sweepDirection)
			{
				case SweepDirection.PositivePressureFirst:
					return OtoFlexPumpDirection.Positive;
				case SweepDirection.NegativePressureFirst:
					return OtoFlexPumpDirection.Negative;
				default:
					throw new ArgumentOutOfRangeException("sweepDirection");
			}
		}

		/// <summary>
		/// Gives the wire type of each object id's value. Action and DeleteMeas are the 48-bit
		/// ones, matching the ids that SetOtoFlexObjectCommand writes with AddInt48ToPayload, and
		/// ids not listed throw.
		/// </summary>
		public static OtoFlexDataType GetExpectedDataType(OtoFlexObjectId otoFlexObjectId)
		{
			switch (otoFlexObjectId)
			{
				case OtoFlexObjectId.RunningState:
				case OtoFlexObjectId.Ear:
				case OtoFlexObjectId.TestType:
				case OtoFlexObjectId.PowerSource:
				case OtoFlexObjectId.Battery:
				case OtoFlexObjectId.MeasIndex:
				case OtoFlexObjectId.Event:
				case OtoFlexObjectId.Leak:
				case OtoFlexObjectId.PumpDirection:
				case OtoFlexObjectId.StartPres:
				case OtoFlexObjectId.SequenceType:
					return OtoFlexDataType.Int24;
				case OtoFlexObjectId.PowerOff:
				case OtoFlexObjectId.CalibrationTest:
					return OtoFlexDataType.UInt24;
				case OtoFlexObjectId.Location:
				case OtoFlexObjectId.PcName:
					return OtoFlexDataType.ZeroTerminatedString21;
				case OtoFlexObjectId.Action:
				case OtoFlexObjectId.DeleteMeas:
					return OtoFlexDataType.UInt48;
				default:
					throw new ArgumentOutOfRangeException("otoFlexObjectId");
			}
		}

		/// <summary>
		/// A byte with no PacketType name is shown as two upper-case hex digits: for example, if
		/// 200 has no name, it yields "0xC8".
		/// </summary>
		public static string PacketTypeToString(byte packetTypeAsByte)
		{
			switch ((PacketType)packetTypeAsByte)
			{
				case PacketType.Ack:
					return "ACK";
				case PacketType.Nack:
					return "NACK";
				case PacketType.Data:
					return "DATA";
				case PacketType.Cmd:
					return "CMD";
				case PacketType.GetOId:
					return "GET";
				case PacketType.SetOId:
					return "SET";
				case PacketType.Event:
					return "EVENT";
				case PacketType.DebugData:
					return "DB_DATA";
				default:
					return String.Format("0x{0:X2}", packetTypeAsByte);
			}
		}

		/// <summary>
		/// Three threshold test types and two decay test types each collapse to one ReflexType, so
		/// the device-side variant is lost here.
		/// </summary>
		public static ReflexType TestTypeToReflexType(OtoFlexTestType otoFlexTestType)
		{
			switch (otoFlexTestType)
			{
				case OtoFlexTestType.ReflexScreening:
					return ReflexType.Screening;
				case OtoFlexTestType.ReflexAutoThresholdSearch:
				case OtoFlexTestType.ReflexSemiAutoThreshold:
				case OtoFlexTestType.ReflexManualThreshold:
					return ReflexType.Threshold;
				case OtoFlexTestType.ReflexAutoDecay:
				case OtoFlexTestType.ReflexManualDecay:
					return ReflexType.Decay;
				case OtoFlexTestType.ReflexMonitoring:
					return ReflexType.Monitoring;
				case OtoFlexTestType.ReflexLatency:
				// Latency has no matching ReflexType, so it is rejected
				// together with unknown values.
				default:
					throw new ArgumentOutOfRangeException("otoFlexTestType");
			}
		}

		public static bool TestTypeIsManual(OtoFlexTestType otoFlexTestType)
		{
			// Only these three test types count as manual, so for example
			// ReflexAutoThresholdSearch returns false.
			if (otoFlexTestType == OtoFlexTestType.ReflexSemiAutoThreshold ||
			    otoFlexTestType == OtoFlexTestType.ReflexManualThreshold ||
			    otoFlexTestType == OtoFlexTestType.TympManual)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Not the inverse of TestTypeToReflexType: ReflexSemiAutoThreshold is never produced, and
		/// Decay ignores manual. For example, ReflexAutoDecay maps to Decay and comes back as
		/// ReflexManualDecay.
		/// </summary>
		public static OtoFlexTestType ReflexTypeToTestType(ReflexType reflexType, bool manual)
		{
			switch (reflexType)
			{
				case ReflexType.Screening:
					return OtoFlexTestType.ReflexScreening;
				case ReflexType.Threshold:
					if (manual)
					{
						return OtoFlexTestType.ReflexManualThreshold;
					}
					return OtoFlexTestType.ReflexAutoThresholdSearch;
				case ReflexType.Decay:
					return OtoFlexTestType.ReflexManualDecay;
				case ReflexType.Monitoring:
					return OtoFlexTestType.ReflexMonitoring;
				default:
					throw new ArgumentOutOfRangeException("reflexType");
			}
		}

		/// <summary>
		/// The analog output code that the settings packet sends for one side; the inverse of
		/// Convert(int): the probe's output (Prim1, or ipsilateral) is 0, the other transducer's (Prim2,
		/// or contralateral) is 1, the same for either side.
		/// </summary>
		public static long Convert(TestModel.Interface.EarSide.EarSide earSide, StimulusOutput stimulusOutput)
		{
			switch (stimulusOutput)
			{
				case StimulusOutput.Prim1:
				case StimulusOutput.Ipsi:
					return 0;
				case StimulusOutput.Prim2:
				case StimulusOutput.Contra:
					return 1;
				default:
					throw new ArgumentOutOfRangeException("stimulusOutput");
			}
		}

		/// <summary>
		/// Accepts only 0 and 1. The other Convert encodes Ipsi and Contra as 0 and 1, so they come
		/// back as Prim1 and Prim2; for example, Contra becomes 1 and then Prim2.
		/// </summary>
		public static StimulusOutput Convert(int stimOutput)
		{
			switch (stimOutput)
			{
				case 0:
					return StimulusOutput.Prim1;
				case 1:
					return StimulusOutput.Prim2;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
