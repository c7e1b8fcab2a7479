/*
 * Holds the results of a hearing-instrument test session, with the means to copy and compare them.
 * HitData gathers lists of frequency, input/output and harmonic-distortion measurements, scalar
 * results that start at -32767, the instrument's identity in HiData and any free-style
 * measurements. Copying is deep for the measurement lists: HitData.Clone builds a new instance and
 * InitializeFrom fills it by cloning each list element. Each element's own Clone follows
 * MemberwiseClone by rebuilding its curve from new point objects. FrequencyMeasurement can also
 * subtract one curve from another to give a difference curve.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using NorsaVel.BinarySerializer;// for ConstantString
using System.Linq;

namespace BriteMex.Plugin.Hit.Logic.Data
{
	/// <summary>
	/// Instrument identity whose two strings start as the ResourceStrings placeholders; they carry
	/// ConstantString lengths of 41 and 21 for the binary serializer.
	/// </summary>
	public class HiData : IPluginMeasurementData, ICloneable
	{
		public HiData()
		{
			TypeName = ResourceStrings.HiTypeName_None;
			SerialNo = ResourceStrings.HiSerialNumber_None;
		}

		/// <summary>
		/// Hearing Instrument type
		/// </summary>
		[ConstantString(41, CharSet.Ansi)]
		public string TypeName { get; set; }

		/// <summary>
		/// Hearing Instrument serial number
		/// </summary>
		[ConstantString(21, CharSet.Ansi)]
		public string SerialNo { get; set; }

		/// <summary>
		/// Builds a placeholder instance, then overwrites it from this one.
		/// </summary>
		public object Clone()
		{
			var hiData = new HiData();
			hiData.InitializeFrom(this);
			return hiData;
		}

		/// <summary>
		/// Copies both strings from source, or resets both to the placeholders when source is null;
		/// a non-null source with a null SerialNo or TypeName throws, since Clone is called on
		/// each.
		/// </summary>
		public void InitializeFrom(HiData source)
		{
			if (source != null)
			{
				SerialNo = (string)source.SerialNo.Clone();
				TypeName = (string)source.TypeName.Clone();
			}
			else
			{
				TypeName = ResourceStrings.HiTypeName_None;
				SerialNo = ResourceStrings.HiSerialNumber_None;
			}
		}

		public bool IsEmpty
		{
			// True only when both strings equal their placeholders, so setting just the serial
			// number makes the identity non-empty; a null SerialNo throws here.
			get { return SerialNo.Equals(ResourceStrings.HiSerialNumber_None) && TypeName.Equals(ResourceStrings.HiTypeName_None); }
		}
	}

	public class HitData : IPluginMeasurementData, ICloneable
	{
		/// <summary>
		/// Accepts either a PluginMeasurementData wrapper, whose Cloneable is unwrapped, or the
		/// data itself cast to ICloneable. The explicit cast throws InvalidCastException when a
		/// non-wrapper argument is not ICloneable. The result is handed to OdsTrace's
		/// CastWithErrorLog for the conversion to HitData.
		/// </summary>
		public static HitData FromPluginMeasurementData(IPluginMeasurementData cwis)
		{
			var core = cwis as PluginMeasurementData;
			ICloneable source = core == null ? (ICloneable)cwis : core.Cloneable;

			return OdsTrace.Instance.CastWithErrorLog<HitData>(source);
		}

		/// <summary>
		/// Every scalar result starts at -32767, the value the DefaultValue attributes below also
		/// name; those attributes are metadata only, so this constructor is what actually sets the
		/// starting values.
		/// </summary>
		public HitData(int moduleId, DateTime dateTime)
		{
			ModuleId = moduleId;
			DateTime = dateTime;
			EditAllowed = false;
			MeasCond = new MeasCond();
			HitStandard = HitStandard.Ansi;
			AttackTime = -32767d;
			ReleaseTime = -32767d;
			TelecoilMasl = null;
			AttackReleaseFrequency = -32767d;
			BatteryCurrent = -32767d;
			BatteryCurrentFrequency = -32767d;
			EquivalentInputNoise = -32767d;
			SpaOfOspl90ForRts = -32767d;
			ReferenceTestGain = -32767d;
			HitBoxSerialNumber = null;
            DirectionalityAdaptation = 0;
			HitBoxCouplerMicSerialNumber = null;
			Battery = Battery.None;
			// default(Coupler) is the enum member whose value is 0, which is not necessarily the
			// Coupler2ccHA1 named by the field's DefaultValue attribute.
			Coupler = default(Coupler);

			// Lists, FreeStyleData and HiData are created here so that IsEmpty and InitializeFrom
			// can use them without null checks.
			FrequencyMeasurements = new List<FrequencyMeasurement>();
			InputOutputMeasurements = new List<InputOutputMeasurement>();
			HarmonicDistortionMeasurements = new List<HarmonicDistortionMeasurement>();
			FreeStyleData = new FreeStyleData();
			HiData = new HiData();
		}

		public bool IsEmpty()
		{
			// The remaining scalars, such as ReferenceTestGain, SpaOfOspl90ForRts and the two
			// frequencies, are not checked, so a record holding only those still counts as empty.
			return FrequencyMeasurements.Count == 0
				&& InputOutputMeasurements.Count == 0
				&& HarmonicDistortionMeasurements.Count == 0
				&& CommonConstants.IsNotANumber(AttackTime)
				&& CommonConstants.IsNotANumber(ReleaseTime)
				&& CommonConstants.IsNotANumber(BatteryCurrent)
				&& CommonConstants.IsNotANumber(EquivalentInputNoise)
				&& TelecoilMasl == null
				&& FreeStyleData.Measurements.Count == 0
				&& HiData.IsEmpty;
		}

		public DateTime DateTime { get; set; }
		public int ModuleId { get; set; }
		public bool EditAllowed { get; set; }
		public HitStandard HitStandard { get; set; }
		public MeasCond MeasCond { get; set; }
		public List<FrequencyMeasurement> FrequencyMeasurements { get; set; }
		public List<InputOutputMeasurement> InputOutputMeasurements { get; set; }
		public List<HarmonicDistortionMeasurement> HarmonicDistortionMeasurements { get; set; }
		public HiData HiData { get; set; }

		/// <summary>
		/// AttackTime
		/// </summary>
		[DefaultValue(-32767)]
		public double AttackTime { get; set; }

		/// <summary>
		/// ReleaseTime in mSec
		/// </summary>
		[DefaultValue(-32767)]
		public double ReleaseTime { get; set; }

		/// <summary>
		/// ReferenceTestGain
		/// </summary>
		[DefaultValue(-32767)]
		public double ReferenceTestGain { get; set; }

		/// <summary>
		/// SpaOfOspl90ForRts
		/// </summary>
		[DefaultValue(-32767)]
		public double SpaOfOspl90ForRts { get; set; }

		/// <summary>
		/// AttackReleaseFrequency
		/// </summary>
		[DefaultValue(-32767)]
		public double AttackReleaseFrequency { get; set; }

		/// <summary>
		/// BatteryCurrent
		/// </summary>
		[DefaultValue(-32767)]
		public double BatteryCurrent { get; set; }

		/// <summary>
		/// BatteryCurrentFrequency
		/// </summary>
		[DefaultValue(-32767)]
		public double BatteryCurrentFrequency { get; set; }

		/// <summary>
		/// EquivalentInputNoise
		/// </summary>
		[DefaultValue(-32767)]
		public double EquivalentInputNoise { get; set; }

		/// <summary>
		/// TelecoilMasl
		/// </summary>
		public InputOutputPoint TelecoilMasl { get; set; }

		/// <summary>
		/// HitBoxSerialNumber
		/// </summary>
		[DefaultValue(null)]
		public int? HitBoxSerialNumber;

		/// <summary>
		/// DirectionalityAdaptation
		/// </summary>
		[DefaultValue(0)]
        public int DirectionalityAdaptation;

		/// <summary>
		/// HitBoxCouplerMicSerialNumber
		/// </summary>
		[DefaultValue(null)]
		public int? HitBoxCouplerMicSerialNumber;

		[DefaultValue(Battery.None)]
		public Battery Battery;

		[DefaultValue(Coupler.Coupler2ccHA1)]
		public Coupler Coupler;

		/// <summary>
		/// Public field rather than property; InitializeFrom replaces it with a deep copy of the
		/// source's.
		/// </summary>
		public FreeStyleData FreeStyleData;

		public object Clone()
		{
			// The constructor supplies fresh lists and a fresh HiData, which InitializeFrom then
			// fills from this instance.
			var hitData = new HitData(ModuleId, DateTime);
			hitData.InitializeFrom(this);
			return hitData;
		}

		/// <summary>
		/// Copies only the identifying fields and leaves measurements untouched; InitializeFrom
		/// starts with it.
		/// </summary>
		public void InitializeIdFrom(HitData source)
		{
			ModuleId = source.ModuleId;
			DateTime = source.DateTime;
			EditAllowed = source.EditAllowed;
		}

		/// <summary>
		/// Overwrites this instance from source: identity first, then scalars, then new lists of
		/// cloned elements, so later edits to either object's lists or curves do not reach the
		/// other. Source must be non-null, with non-null MeasCond, SpaFrequencies, lists and
		/// FreeStyleData, and this instance's HiData must exist.
		/// </summary>
		public void InitializeFrom(HitData source)
		{
			InitializeIdFrom(source);

			// Cloning the double array gives this record its own frequencies, written into the
			// existing MeasCond rather than replacing it.
			MeasCond.SpaFrequencies = (double[])source.MeasCond.SpaFrequencies.Clone();
			HitStandard = source.HitStandard;
			
			AttackTime = source.AttackTime;
			ReleaseTime = source.ReleaseTime;

			AttackReleaseFrequency = source.AttackReleaseFrequency;
			BatteryCurrent = source.BatteryCurrent;
			BatteryCurrentFrequency = source.BatteryCurrentFrequency;
			EquivalentInputNoise = source.EquivalentInputNoise;
			// Assigned directly rather than cloned, unlike the measurement lists.
			TelecoilMasl = source.TelecoilMasl;

			HitBoxSerialNumber = source.HitBoxSerialNumber;
            DirectionalityAdaptation = source.DirectionalityAdaptation;
			HitBoxCouplerMicSerialNumber = source.HitBoxCouplerMicSerialNumber;
			ReferenceTestGain = source.ReferenceTestGain;
			SpaOfOspl90ForRts = source.SpaOfOspl90ForRts;
			Battery = source.Battery;
			Coupler = source.Coupler;

			// A new list replaces the old one, so no list instance is shared with source.
			FrequencyMeasurements = new List<FrequencyMeasurement>();
			foreach (var freqMeasurement in source.FrequencyMeasurements)
			{
				FrequencyMeasurements.Add((FrequencyMeasurement)freqMeasurement.Clone());
			}

			InputOutputMeasurements = new List<InputOutputMeasurement>();
			foreach (var ioMeasurement in source.InputOutputMeasurements)
			{
				InputOutputMeasurements.Add((InputOutputMeasurement)ioMeasurement.Clone());
			}

			HarmonicDistortionMeasurements = new List<HarmonicDistortionMeasurement>();
			foreach (var distMeasurement in source.HarmonicDistortionMeasurements)
			{
				HarmonicDistortionMeasurements.Add((HarmonicDistortionMeasurement)distMeasurement.Clone());
			}

            FreeStyleData = source.FreeStyleData.CloneTyped();
			// Fills the existing HiData in place; a null source.HiData resets it to the
			// placeholders.
			HiData.InitializeFrom(source.HiData);
		}

		/// <summary>
		/// Compares a subset of fields and returns true only if all of them match.
		/// ReferenceTestGain, SpaOfOspl90ForRts, the input/output and distortion lists,
		/// TelecoilMasl, Battery, MeasCond, FreeStyleData and HiData are not compared. A null or
		/// non-HitData argument gives false.
		/// </summary>
		public bool Resembles(object obj)
		{
			var hit2 = obj as HitData;

			if (hit2 == null)
			{
				// Different object type
				return false;
			}

			var freqMeasurements = LinqUtil.AreEqual(FrequencyMeasurements, hit2.FrequencyMeasurements);
			var moduleId = ModuleId == hit2.ModuleId;
			var dateTime = DateTime == hit2.DateTime;
			var editAllowed = EditAllowed == hit2.EditAllowed;
			var hitStandard = HitStandard == hit2.HitStandard;
			// Doubles go through NumberUtil.NanEquality rather than ==.
			var attackTime = NumberUtil.NanEquality(AttackTime, hit2.AttackTime);
			var releaseTime = NumberUtil.NanEquality(ReleaseTime, hit2.ReleaseTime);
			var atkRelFrequency = NumberUtil.NanEquality(AttackReleaseFrequency, hit2.AttackReleaseFrequency);
			var batCurrNum = NumberUtil.NanEquality(BatteryCurrent, hit2.BatteryCurrent);
			var batCurrFrequency = NumberUtil.NanEquality(BatteryCurrentFrequency, hit2.BatteryCurrentFrequency);
			var equivIn = NumberUtil.NanEquality(EquivalentInputNoise, hit2.EquivalentInputNoise);
			// Nullable comparison: two nulls are equal, while null against any number is not.
			var hbSerial = HitBoxSerialNumber == hit2.HitBoxSerialNumber;
			var dAdapt = DirectionalityAdaptation == hit2.DirectionalityAdaptation;
			var cmSerial = HitBoxCouplerMicSerialNumber == hit2.HitBoxCouplerMicSerialNumber;
			var coupler = Coupler == hit2.Coupler;

			return freqMeasurements
					&& moduleId
					&& dateTime
					&& editAllowed
					&& hitStandard
					&& attackTime
					&& releaseTime
					&& atkRelFrequency
					&& batCurrNum
					&& batCurrFrequency
					&& equivIn
					&& hbSerial
					&& dAdapt
					&& cmSerial
					&& coupler;
		}
	}

	/// <summary>
	/// Holds the SPA frequencies, defaulting to 1000, 1600 and 2500; HitData.InitializeFrom copies
	/// the array rather than sharing it.
	/// </summary>
	public class MeasCond
	{
		public MeasCond()
		{
			SpaFrequencies = new double[] {1000, 1600, 2500};
		}

		public double[] SpaFrequencies { get; set; }
	}

	public class FrequencyMeasurement : ICloneable
	{
		/// <summary>
		/// Rejects any HitDataTypes value that IsFrequencyMeasurement does not accept, so
		/// constructing with a non-frequency type fails; the curve starts empty.
		/// </summary>
		public FrequencyMeasurement(EarStates side, HitDataTypes type, double signalLevel)
		{
			if (!type.IsFrequencyMeasurement())
				throw new ArgumentOutOfRangeException("HitDataType=" + type.ToString() + " is not a frequency measurement");

			Side = side;
			HitDataType = type;
			SignalLevel = signalLevel;
			Curve = new List<FrequencyPoint>();
		}

		[DefaultValue(EarStates.Left)]
		public EarStates Side { get; set; }

		[DefaultValue(HitDataTypes.Gain)]
		public HitDataTypes HitDataType { get; set; }

		[DefaultValue(-32767)]
		public double SignalLevel { get; set; }

		public List<FrequencyPoint> Curve { get; set; }

		/// <summary>
		/// Check for measurement data
		/// </summary>
		public bool IsEmpty
		{
			get { return Curve.Count == 0; }
		}

		public object Clone()
		{
			// MemberwiseClone copies Side, HitDataType and SignalLevel but would share Curve, so
			// the curve is rebuilt from new FrequencyPoint objects.
			var freqMeasurement = (FrequencyMeasurement)MemberwiseClone();
			freqMeasurement.Curve = new List<FrequencyPoint>();
			foreach (var fp in Curve)
			{					
				freqMeasurement.Curve.Add(new FrequencyPoint(fp.Freq, fp.Input, fp.Output));
			}
			return freqMeasurement;
		}

		public override bool Equals(object obj)
		{
			var otherMeasurement = obj as FrequencyMeasurement;
			if (otherMeasurement == null)
				return false;

			// SignalLevel is compared with exact double equality, and the curve comparison is left
			// to LinqUtil.AreEqual.
			var baseEquals = Side == otherMeasurement.Side
			&& SignalLevel == otherMeasurement.SignalLevel
			&& HitDataType == otherMeasurement.HitDataType;
			var curveEquals = LinqUtil.AreEqual(Curve, otherMeasurement.Curve);
			
			return baseEquals && curveEquals;
		}

		public override int GetHashCode()
		{
			// Combines point count and rounded level: 3 points at signal level 60 give 3*1000+60 =
			// 3060. Math.Round rounds halves to even by default, so 60.5 becomes 60.
			return Curve.Count * 1000 + (int)Math.Round(SignalLevel);
		}

        /// <summary>
        /// Returns a new measurement whose curve holds, for each frequency present in both, the
        /// average of the two inputs and this output minus the other output. Both must share Side
        /// and exact SignalLevel, the other's frequencies must all appear in this curve, and the
        /// types must match or both pass IsFrontOrBack; otherwise ArgumentException is thrown.
        /// </summary>
        public FrequencyMeasurement Subtract(FrequencyMeasurement otherMeasurement)
        {
            // Make sure the two objects are comparable, and *this* one and only *this* one
            // contains the frequencies we want.
            if (SignalLevel != otherMeasurement.SignalLevel)
            {
                throw new ArgumentException("Subtract says: The two FrequencyMeasurements must have the same SignalLevel");
            }

            if (Side != otherMeasurement.Side)
            {
                throw new ArgumentException("Subtract says: The two FrequencyMeasurements must have the same Side");
            }

            // Except works on distinct frequencies, so a frequency repeated in the other curve
            // passes this check but makes SingleOrDefault below throw InvalidOperationException.
            if (otherMeasurement.Curve.Select(freqPoint => freqPoint.Freq).Except(Curve.Select(freqPoint => freqPoint.Freq)).Any())
            {
                throw new ArgumentException("The frequencies in otherMeasurement must be a subset of the frequencies in this");
            }

            var haveSameDataTypes = (HitDataType == otherMeasurement.HitDataType);
            if (!haveSameDataTypes)
            {
                if (!HitDataType.IsFrontOrBack() || !otherMeasurement.HitDataType.IsFrontOrBack())
                {
                    throw new ArgumentException("Subtract says: The two FrequencyMeasurements must EITHER " +
                        "have the same HitDataType OR both be front-or-back");
                }
            }

            // Matching types keep their type; two differing front-or-back types give
            // PassiveProtectAttenCurves.
            var theDifference = new FrequencyMeasurement(
                Side,
                haveSameDataTypes ? HitDataType : HitDataTypes.PassiveProtectAttenCurves,
                SignalLevel) { Curve = new List<FrequencyPoint>() };

            foreach (var thisPoint in Curve)
            {
                var thisPointCopy = thisPoint;
                var otherPoint = otherMeasurement.Curve.SingleOrDefault(freqPoint => freqPoint.Freq == thisPointCopy.Freq);
                // Points of this curve with no partner in the other are left out of the result.
                // For example, this (1000, 60, 85) and other (1000, 62, 70) give (1000, 61, 15).
                if (otherPoint != null)
                {
					// Taking the average Input level and then the difference in Output level
                    theDifference.Curve.Add(new FrequencyPoint(thisPointCopy.Freq, (thisPointCopy.Input + otherPoint.Input) / 2.0, thisPointCopy.Output - otherPoint.Output));
                }
            }

            return theDifference;
        }
	}

	public class InputOutputMeasurement : ICloneable
	{
		public InputOutputMeasurement(EarStates side, double frequency)
		{
			Side = side;
			SignalFreq = frequency;
			Curve = new List<InputOutputPoint>();
		}

		[DefaultValue(EarStates.Left)]
		public EarStates Side { get; set; }

		[DefaultValue(-32767)]
		public double SignalFreq { get; set; }

		public List<InputOutputPoint> Curve { get; set; }

		public object Clone()
		{
			// As in FrequencyMeasurement.Clone, the copy gets its own list of new InputOutputPoint
			// objects instead of sharing Curve.
			var ioMeasurement = (InputOutputMeasurement)MemberwiseClone();
			ioMeasurement.Curve = new List<InputOutputPoint>();
			foreach (var fp in Curve)
			{
				ioMeasurement.Curve.Add(new InputOutputPoint(fp.Input, fp.Output));
			}
			return ioMeasurement;
		}
	}

	public class HarmonicDistortionMeasurement : ICloneable
	{
		public HarmonicDistortionMeasurement(EarStates side, double signalLevel)
		{
			Side = side;
			SignalLevel = signalLevel;
			Curve = new List<DistortionPoint>();
		}

		[DefaultValue(EarStates.Left)]
		public EarStates Side { get; set; }

		[DefaultValue(-32767)]
		public double SignalLevel { get; set; }

		public List<DistortionPoint> Curve { get; set; }

		public object Clone()
		{
			// The copy gets a new list of DistortionPoint objects built from all six of each
			// point's values.
			var distMeasurement = (HarmonicDistortionMeasurement)MemberwiseClone();
			distMeasurement.Curve = new List<DistortionPoint>();

			foreach (var dp in Curve)
			{
				distMeasurement.Curve.Add(new DistortionPoint(dp.Freq, dp.Input, dp.Output1Harm, dp.Output2Harm, dp.Output3Harm, dp.DistortionPct));
			}

			return distMeasurement;
		}
	}

	public class SingleValueMeasurement
	{
		[DefaultValue(EarStates.Left)]
		public EarStates Side { get; set; }

		public HitDataTypes HitDataType { get; set; }

		[DefaultValue((short)-32767)]
		public double SignalLevel { get; set; }

		[DefaultValue(-32767)]
		public double Frequency { get; set; }

		[DefaultValue(0)]
		public int Duration { get; set; }

		[DefaultValue(-32767)]
		public double Value { get; set; }

		public int MeasurementIndex { get; set; }

		/// <summary>
		/// Takes the first matching branch in this order: battery current in mA, attack or release
		/// time in mS, FOG or OSPL90 reporting Frequency, gain at a frequency, then telecoil types,
		/// and otherwise a dB value at a dB input. Checks use HasFlag, so a combined value goes to
		/// the earliest branch any of its flags reaches. For example, Left, AttackTime, level 55
		/// and value 12 give: Left AttackTime at 55 dB input is : 12 mS.
		/// </summary>
		public string ToString()
		{
			// Computed first because both the FOG/OSPL90 branch and the telecoil branch switch
			// their input unit to mA/m on it.
			var isMagnetic = HitDataType.HasFlag(HitDataTypes.TelecoilMaslInputSweep) || HitDataType.HasFlag(HitDataTypes.TelecoilGain) || HitDataType.HasFlag(HitDataTypes.TelecoilMaslFrequencySweep);

			if (HitDataType.HasFlag(HitDataTypes.EquivalentBatteryCurrent))
				return Side + " " + HitDataType + " at " + SignalLevel + " dB input is : " + Value + " mA";
			if (HitDataType.HasFlag(HitDataTypes.AttackTime) || HitDataType.HasFlag(HitDataTypes.ReleaseTime))
				return Side + " " + HitDataType + " at " + SignalLevel + " dB input is : " + Value + " mS";
			if (HitDataType.HasFlag(HitDataTypes.Fog) || HitDataType.HasFlag(HitDataTypes.Ospl90))
			{
				if (isMagnetic)
					return Side + " " + HitDataType + " at " + SignalLevel + " mA/m input is : " + Frequency + " Hz";
				return Side + " " + HitDataType + " at " + SignalLevel + " dB input is : " + Frequency + " Hz";
			}
			if (HitDataType.HasFlag(HitDataTypes.GainAtFrequency))
				return Side + " " + HitDataType + " at " + Frequency + " Hz is : " + Value + " dB";
			if (isMagnetic)
			{
				if (HitDataType.HasFlag(HitDataTypes.TelecoilMaslValue))
					return Side + " " + HitDataType + " is : " + Value + " mA/m";
				return Side + " " + HitDataType + " at " + SignalLevel + " mA/m input is : " + Value + " dB";
			}
			return Side + " " + HitDataType + " at " + SignalLevel + " dB input is : " + Value + " dB";
		}
	}

    /// <summary>
    /// Keeps a free-style setup and one curve, IoCurve for input/output tests and FrequencyCurve
    /// otherwise; the other curve stays null, so code reading either must allow for that.
    /// </summary>
    public class FreeStyleMeasurement
    {
        public FreeStyleMeasurement()
        {}

        public FreeStyleMeasurement(FreeStyleMeasurement src)
        {
            // The setup is cloned through BaseOptions<MeasurementSettingsId>. The cast throws if
            // Setup is not one, and 'as' leaves Setup null if the clone is not a
            // FreeStyleMeasSetup.
            Setup = ((BaseOptions<Configuration.MeasurementSettingsId>)src.Setup).Clone() as Configuration.FreeStyleMeasSetup;
            ClearCurves();
            // Each curve is copied only if the source has one, so a null curve stays null, and the
            // copied points are new objects.
            if (src.IoCurve != null)
            {
                IoCurve = new List<InputOutputPoint>();
                src.IoCurve.ForEach(point => IoCurve.Add(new InputOutputPoint(point.Input, point.Output)));
            }

            if (src.FrequencyCurve != null)
            {
                FrequencyCurve = new List<FrequencyPoint>();
                src.FrequencyCurve.ForEach(point => FrequencyCurve.Add(new FrequencyPoint(point.Freq, point.Input, point.Output)));
            }

        }

        /// <summary>
        /// Only one curve is created. Input/output tests use IoCurve, and all other tests use
        /// FrequencyCurve.
        /// </summary>
        public FreeStyleMeasurement(FreeStyleMeasStart start)
            : this()
        {
            Setup = ((BaseOptions<Configuration.MeasurementSettingsId>)start.Setup).Clone() as Configuration.FreeStyleMeasSetup;

            // Only the curve matching the test type is created.
            if (start.Setup.HiTestType == HiTestTypes.FreeStyleInputOutput)
            {
                IoCurve = new List<InputOutputPoint>();
            }
            else
            {
                FrequencyCurve = new List<FrequencyPoint>();
            }
        }

        /// <summary>
        /// Empties whichever curves exist without creating a missing one.
        /// </summary>
        public void ClearCurves()
        {
            if (IoCurve != null)
                IoCurve.Clear();
            if (FrequencyCurve != null)
                FrequencyCurve.Clear();
        }

        public Configuration.FreeStyleMeasSetup Setup
        {
            get;
            set;
        }
        
        public List<FrequencyPoint> FrequencyCurve
        {
            get;
            set;
        }

        public List<InputOutputPoint> IoCurve
        {
            get;
            set;
        }

        /// <summary>
        /// A Typed Version of clone
        /// </summary>
        public FreeStyleMeasurement CloneTyped()
        {
            // Deep copy through the copy constructor.
            return new FreeStyleMeasurement(this);
        }
    }

    /// <summary>
    /// List of free-style measurements whose copy constructor clones each entry, so a copy shares
    /// no measurement or curve list with the original.
    /// </summary>
    public class FreeStyleData : ICloneable
    {
        public FreeStyleData()
        {
            Measurements = new List<FreeStyleMeasurement>();
        }

        public FreeStyleData(FreeStyleData other) 
            : this()
        {
            // other and its Measurements must be non-null, and a null entry throws.
            foreach (var item in other.Measurements)
            {
                Measurements.Add(item.CloneTyped());
            }
        }

        public List<FreeStyleMeasurement> Measurements
        {
            get;
            set;
        }

        /// <summary>
        /// A Typed Version of clone
        /// </summary>
        public FreeStyleData CloneTyped()
        {
            return new FreeStyleData(this);
        }

        public object Clone()
        {
            // Satisfies ICloneable with the same deep copy as CloneTyped.
            return CloneTyped();
        }
    }
}
