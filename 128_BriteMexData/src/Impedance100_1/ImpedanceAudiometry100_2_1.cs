/*
 * Extends the base impedance definitions with records for tympanometry norm regions, measurement
 * conditions and measurement info. Each record has an IsValid check built on sentinel defaults.
 * Most short fields start at -32767, which IsValid treats as unset, so a newly constructed record
 * reports nothing set until values are written. Validity builds upward: TTympTestExt asks
 * TTyMeasCondExt, which asks TNormRegion, which asks its volume and unit members. The XmlAttribute
 * and DefaultValue pairs let the XML serializer skip any field still equal to its default.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.InteropServices;

using NorsaVel.BinarySerializer;
using NorsaVel.GenericXmlSerializer;

using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Impedance100;

namespace BriteMex.Data.Impedance100_1
{
	public class ImpDefines : Impedance100.ImpDefines
	{
		/// <summary>
		/// Counts defined for this format version. The Impedance100_2 definitions hide some of
		/// these names with other values, for example 24 public extension reflexes instead of 36.
		/// </summary>
		public const int NUM_OF_PUB_EXT_REFLEXES = 36;
		public const int NUM_OF_ETFP_RESULTS = 6;
		public const int CLIENT_NOTE_LEN = 300;
	}

	public class TNormRegion : IBaseElement
	{
		/// <summary>
		/// -32767 marks a pressure bound as unset, and PressureMin and PressureMax use the same
		/// sentinel; IsValid compares against these constants.
		/// </summary>
		public const short PressureMinDefault = -32767;
		public const short PressureMaxDefault = -32767;

		[DefaultValue((short)0)] // Needed for StringBlock
		public short LenName
		{
			get { return (short)name.Length; }
			set { }
		}
		public bool ShouldSerializeLenTransDescr() { return false; } // Prevent this property from being serialized

		[DefaultValue("")]
		[ConstantString(31, CharSet.Unicode)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		private string name = String.Empty;

		[XmlAttribute]
		[DefaultValue(PressureMinDefault)]
		public short PressureMin
		{
			get { return pressureMin; }
			set { pressureMin = value; }
		}
		private short pressureMin = PressureMinDefault;

		[XmlAttribute]
		[DefaultValue(PressureMaxDefault)]
		public short PressureMax
		{
			get { return pressureMax; }
			set { pressureMax = value; }
		}
		private short pressureMax = PressureMaxDefault;

		public TComplVal VolumeMin
		{
			get { return volumeMin; }
			set { volumeMin = value; }
		}
		private TComplVal volumeMin = new TComplVal();

		public TComplVal VolumeMax
		{
			get { return volumeMax; }
			set { volumeMax = value; }
		}
		private TComplVal volumeMax = new TComplVal();

		public TComplUnit ComplUnit
		{
			get { return complUnit; }
			set { complUnit = value; }
		}
		private TComplUnit complUnit = new TComplUnit();

		/// <summary>
		/// Every part must be set: both pressures must differ from the sentinel, and both volume
		/// bounds and the unit must report valid. For example, PressureMin = -300 with PressureMax
		/// still at -32767 returns false.
		/// </summary>
		public bool IsValid()
		{
			return pressureMin != PressureMinDefault && pressureMax != PressureMaxDefault && volumeMax.IsValid() && volumeMin.IsValid() && complUnit.IsValid();
		}
	}

	public class TTyMeasCondExt : IBaseElement
	{
		public TNormRegion NormRegion
		{
			get { return _normRegion; }
			set { _normRegion = value; }
		}
		private TNormRegion _normRegion = new TNormRegion();

		/// <summary>
		/// Valid exactly when the owned norm region is valid.
		/// </summary>
		public bool IsValid()
		{
			return _normRegion.IsValid();
		}
	}

	public class TMeasInfo : IBaseElement
	{
		public const int TestIDDefault = 0;

		public Common.TNOAHDateAndTime TimeStamp
		{
			get { return _timeStamp; }
			set { _timeStamp = value; }
		}
		private Common.TNOAHDateAndTime _timeStamp = new Common.TNOAHDateAndTime();

		[XmlAttribute]
		[DefaultValue(TestIDDefault)]
		public int TestID
		{
			get { return _testID; }
			set { _testID = value; }
		}
		private int _testID;

		public bool IsValid()
		{
			// Two values count as no test: 0, which is the field's initial value and its
			// DefaultValue, and -32767. A TestID of 5 passes; 0 or -32767 fails.
			return _testID != TestIDDefault && _testID != -32767;
		}
	}

	public class TTympTestExt : IBaseElement
	{
		public const short TWDefault = -32767;

		[XmlAttribute]
		[DefaultValue(TWDefault)]
		public short TW
		{
			get { return _tW; }
			set { _tW = value; }
		}
		private short _tW = TWDefault;

		public TTyMeasCondExt MeasCond
		{
			get { return _measCond; }
			set { _measCond = value; }
		}
		private TTyMeasCondExt _measCond = new TTyMeasCondExt();

		public TMeasInfo MeasInfo
		{
			get { return _measInfo; }
			set { _measInfo = value; }
		}
		private TMeasInfo _measInfo = new TMeasInfo();

		/// <summary>
		/// Passes when either W is off its sentinel or the measurement conditions are valid.
		/// MeasInfo takes no part, so a record whose only set value is a TestID reports invalid.
		/// </summary>
		public bool IsValid()
		{
			if (_tW != TWDefault) return true;
			if (_measCond.IsValid()) return true;
			return false;
		}
	}

	public class TImpMeasCondExt : IBaseElement
	{
		public const short PreTimeDefault = -32767;
		public const short StimTimeDefault = -32767;
		public const short PostTimeDefault = -32767;
		public const short StartLevelDefault = -32767;
		public const short MaxLevelDefault = -32767;
		public const short IncrementLevelDefault = -32767;

		[XmlAttribute]
		[DefaultValue(PreTimeDefault)]
		public short PreTime
		{
			get { return preTime; }
			set { preTime = value; }
		}
		private short preTime = PreTimeDefault;

		[XmlAttribute]
		[DefaultValue(StimTimeDefault)]
		public short StimTime
		{
			get { return stimTime; }
			set { stimTime = value; }
		}
		private short stimTime = StimTimeDefault;

		[XmlAttribute]
		[DefaultValue(PostTimeDefault)]
		public short PostTime
		{
			get { return postTime; }
			set { postTime = value; }
		}
		private short postTime = PostTimeDefault;

		public TCompliance ThresholdDetectionLevel
		{
			get { return thresholdDetectionLevel; }
			set { thresholdDetectionLevel = value; }
		}
		private TCompliance thresholdDetectionLevel = new TCompliance();

		[XmlAttribute]
		[DefaultValue(StartLevelDefault)]
		public short StartLevel
		{
			get { return startLevel; }
			set { startLevel = value; }
		}
		private short startLevel = StartLevelDefault;

		[XmlAttribute]
		[DefaultValue(MaxLevelDefault)]
		public short MaxLevel
		{
			get { return maxLevel; }
			set { maxLevel = value; }
		}
		private short maxLevel = MaxLevelDefault;

		[XmlAttribute]
		[DefaultValue(IncrementLevelDefault)]
		public short IncrementLevel
		{
			get { return incrementLevel; }
			set { incrementLevel = value; }
		}
		private short incrementLevel = IncrementLevelDefault;

		/// <summary>
		/// Unlike TNormRegion, one set field is enough. PreTime = 100 with every other field at
		/// -32767 still returns true; only an all-sentinel record with an invalid threshold level
		/// returns false.
		/// </summary>
		public bool IsValid()
		{
			if (preTime != PreTimeDefault) return true;
			if (stimTime != StimTimeDefault) return true;
			if (postTime != PostTimeDefault) return true;
			if (startLevel != StartLevelDefault) return true;
			if (maxLevel != MaxLevelDefault) return true;
			if (incrementLevel != IncrementLevelDefault) return true;
			if (thresholdDetectionLevel.IsValid()) return true;
			return false;
		}
	}
}
