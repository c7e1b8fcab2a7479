/*
 * Models an impedance session as XML-serializable objects (tympanometry, reflex and ETFP tests
 * with their curves) and pairs it with TImpedanceSessionNoah, a binary record that carries the
 * whole session as an XML string. ImpedanceSession.ConvertTyped serializes itself into XmlData and
 * then has ConvertTo.FillFormat100 fill the new record from the session. Going back,
 * TImpedanceSessionNoah.XmlSession parses XmlData once and caches the result until XmlData is
 * assigned again. The two implicit operators wrap these calls, so either form can be used where
 * the other is expected.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using NorsaVel.GenericXmlSerializer;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using System.ComponentModel;
using BriteMex.Data.Common;
using System.Numerics;

namespace BriteMex.Data.Impedance100_3
{
  public class ETFPTest : BaseTest
  {
    public ETFPTest() {}

    [XmlAttribute] public int SweepSpeed { get; set; } // pascal/s

    [XmlAttribute] public SweepDirection SweepDirection { get; set; }

    [XmlAttribute] public double PositivePressure { get; set; } // Pascal
    [XmlAttribute] public double NegativePressure { get; set; } // Pascal

    /// <summary>
    /// ETFPTest's own constructor leaves TubeOpenings and Curve null until they are assigned.
    /// </summary>
    [XmlArray] public List<TubeOpening> TubeOpenings { get; set; }

    [XmlArray] public List<PressureTimePoint> Curve { get; set; }
  }

  public class PressureTimePoint
  {
    /// <summary>
    /// Math.Round uses round-half-to-even by default, so a pressure of 12.25 is stored as 12.2;
    /// only this constructor rounds, while the property setters and the parameterless constructor
    /// used by XmlSerializer keep values unchanged.
    /// </summary>
    public PressureTimePoint(double time, double pressure)
    {
      Time = Math.Round(time, 4);
      Pressure = Math.Round(pressure, 1);
    }
    public PressureTimePoint() {}

    [XmlAttribute] public double Time { get; set; } // s
    [XmlAttribute] public double Pressure { get; set; } // P
  }

  [XmlType(Namespace = "urn:schemas-jaldera-com:impedance100_3")]
  [XmlRoot(Namespace = "urn:schemas-jaldera-com:impedance100_3")]
  public class ImpedanceSession : IFriendlyConverter
  {
    public const string NameSpace = "urn:schemas-jaldera-com:impedance100_3";

    /// <summary>
    /// Starts at 3 for newly built sessions; deserialization replaces it with whatever the XML
    /// carries.
    /// </summary>
    private int xmlDataVersion = 3;

    public int XmlDataVersion
    {
      get { return xmlDataVersion; }
      set { xmlDataVersion = value; }
    }

    /// <summary>
    /// The lists start empty so tests can be added at once; because empty lists are not written, a
    /// session read back still gets these empty lists from this constructor.
    /// </summary>
    public ImpedanceSession()
    {
      TympTests = new List<TympTest>();
      ReflexTests = new List<ReflexTest>();
      ETFPTests = new List<ETFPTest>();
    }

    [XmlAttribute] public DateTime DateOfMeasurement { get; set; }

    [XmlArray] public List<TympTest> TympTests { get; set; }
    [XmlArray] public List<ReflexTest> ReflexTests { get; set; }
    [XmlArray] public List<ETFPTest> ETFPTests { get; set; }

    /// <summary>
    /// XmlSerializer calls ShouldSerializeX methods by name and omits the member when they return
    /// false, so null or empty lists leave no element.
    /// </summary>
    public bool ShouldSerializeTympTests()
    {
      return ShouldSerialize(TympTests);
    }

    public bool ShouldSerializeReflexTests()
    {
      return ShouldSerialize(ReflexTests);
    }

    public bool ShouldSerializeETFPTests()
    {
      return ShouldSerialize(ETFPTests);
    }

    /// <summary>
    /// DateTime.MinValue counts as not set, so an unassigned date writes no attribute.
    /// </summary>
    public bool ShouldSerializeDateOfMeasurement()
    {
      return DateOfMeasurement != DateTime.MinValue;
    }

    /// <summary>
    /// Taking IList lets one check serve all three typed lists.
    /// </summary>
    private static bool ShouldSerialize(System.Collections.IList list)
    {
      return list != null && list.Count > 0;
    }

    public Object Convert()
    {
      return ConvertTyped();
    }

    /// <summary>
    /// The XML captures this session as it is at call time; later changes to this object do not
    /// reach the returned record unless ConvertTyped is called again.
    /// </summary>
    public TImpedanceSessionNoah ConvertTyped()
    {
      var result = new TImpedanceSessionNoah();
      // Store the XML version as a short XML string in the binary file so that we dont have to worry about
      // the endian issues of the platform.
      result.XmlData = GenericXmlSerializer.ObjectToXmlString<ImpedanceSession>(this, null);

      ConvertTo.FillFormat100(this, result);
      return result;
    }

    /// <summary>
    /// Always reads as null and drops any assigned value.
    /// </summary>
    [XmlIgnore]
    public Object PrivateData
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Returns the cached result of XmlSession, so repeated conversions of one record give the same
    /// ImpedanceSession instance, and changes made through one are seen through the other.
    /// </summary>
    public static implicit operator ImpedanceSession(TImpedanceSessionNoah impedanceSessionNoah)
    {
      return impedanceSessionNoah.XmlSession();
    }

    /// <summary>
    /// Each conversion builds a new record and serializes the session again.
    /// </summary>
    public static implicit operator TImpedanceSessionNoah(ImpedanceSession impedanceSessionXML)
    {
      return impedanceSessionXML.ConvertTyped();
    }
  }

  /// <summary>
  /// The same converter is declared for both the left and the right immittance data type with
  /// identical remaining arguments, and the binary form is not compressed.
  /// </summary>
  [Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
  [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.ImmittanceLeft, BriteMex.Data.Common.NoahDataPart.Public, 100, 3, 9660, ContentType = BriteMex.Data.Common.ContentType.Xml)]
  [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.ImmittanceRight, BriteMex.Data.Common.NoahDataPart.Public, 100, 3, 9660, ContentType = BriteMex.Data.Common.ContentType.Xml)]
  public class TImpedanceSessionNoah : BriteMex.Data.Impedance100_1.TImpedanceSession, IFriendlyConverter
  {
    private XmlStartMarker xmlStartMarker = new XmlStartMarker();
    private String _xmlData;
    private ImpedanceSession _converted;

    public TImpedanceSessionNoah()
    {
      // Starting from an empty string keeps XmlData non-null before any session is stored.
      XmlData = "";
    }

    public XmlStartMarker XmlStartMarker
    {
      get { return xmlStartMarker; }
      set { xmlStartMarker = value; }
    }

    /// <summary>
    /// The setter clears the cached session so that the next XmlSession call parses the new string.
    /// </summary>
    [ConstantString(0, System.Runtime.InteropServices.CharSet.Unicode)]
    public string XmlData
    {
      get { return _xmlData; }
      set { _xmlData = value; _converted = null; }
    }

    /// <summary>
    /// Parses lazily on first use and then returns the same object until XmlData changes.
    /// </summary>
    public ImpedanceSession XmlSession()
    {
      if (_converted == null)
      {
        _converted = GenericXmlSerializer.XmlStringToObject<ImpedanceSession>(XmlData, null);
      }
      return _converted;
    }

    [XmlIgnore]
    public Object PrivateData
    {
      get { return null; }
      set { }
    }

    public Object Convert()
    {
      return XmlSession();
    }
  }

  public class TympTest : BaseTest
  {
    public TympTest() {}

    [XmlAttribute] public int ProbeToneFrequency { get; set; } // Hz
    [XmlAttribute] public TympType TympType { get; set; }
    /// <summary>
    /// DefaultValue(false) makes XmlSerializer leave out the attribute when the value is false.
    /// </summary>
    [XmlAttribute, DefaultValue(false)] public bool TympTypeUser { get; set; }
    [XmlAttribute] public double Tw { get; set; }
    [XmlAttribute] public double Ratio { get; set; }
    [XmlAttribute] public double StaticAdmittance { get; set; } // ml
    [XmlAttribute] public double Tpp { get; set; } // da Pa
    [XmlAttribute] public TympRecordMode RecordMode { get; set; }
    /// <summary>
    /// Commented in da Pa/s, while ETFPTest.SweepSpeed is commented in pascal/s.
    /// </summary>
    [XmlAttribute] public int SweepSpeed { get; set; } // da Pa/s
    [XmlAttribute] public SweepDirection SweepDirection { get; set; }
    [XmlAttribute] public bool Included { get; set; }

    [XmlAttribute] public double Ecv { get; set; } // ml

    public Complex Baseline { get; set; }

    [XmlAttribute] public bool HighSpeedWarning { get; set; }
    [XmlAttribute] public bool TppModifiedByUser { get; set; }

    [XmlArray] public List<AdmittancePressurePoint> Curve { get; set; }
  }

  public class ReflexTest : BaseTest
  {
    public ReflexTest() { }

    [XmlAttribute] public int ProbeToneFrequency { get; set; }  // Hz
    [XmlAttribute] public ReflexType ReflexType { get; set; }
    [XmlAttribute] public ReflexSignalType SignalType { get; set; }
    /// <summary>
    /// XmlSerializer writes a NaN double as the text NaN and reads it back the same way, so the
    /// not-available marker survives a round trip.
    /// </summary>
    [XmlAttribute] public double Deflection { get; set; } // NaN if not available
    [XmlAttribute] public double DeflectionPhase { get; set; } // NaN if not available
    [XmlAttribute] public double ReflexCriterion { get; set; } // NaN if not available
    [XmlAttribute] public double Pressure { get; set; } // Pa

    [XmlAttribute] public double StimulusLevel { get; set; }
    [XmlAttribute] public double StimulusStartLevel { get; set; }
    [XmlAttribute] public double StimulusIncrementLevel { get; set; }
    [XmlAttribute] public double StimulusMaxLevel { get; set; }
    [XmlAttribute] public StimulusOutput StimulusOutput { get; set; }
    [XmlAttribute] public double PreTime { get; set; }
    [XmlAttribute] public double StimTime { get; set; }
    [XmlAttribute] public double PostTime { get; set; }
    [XmlAttribute] public double HalfDeflectionTime { get; set; } // NaN if not available
    [XmlAttribute] public ThresholdStatus ThresholdStatus { get; set; }
    [XmlAttribute] public int GroupId { get; set; }

    public Complex Baseline { get; set; }

    [XmlArray] public List<DeflectionTimePoint> Curve { get; set; }
  }
}
