/*
 * Holds measurement records that pair measurement conditions with a curve of points, plus a class
 * of notes about the measuring equipment. Every record builds its TMeasCond and curve in field
 * initializers, so a new record has both objects set. The curve's concrete type differs per
 * record, and each record also exposes the curve through IAudiogramCommon as ListHelperBase, so
 * shared code can handle any record alike. Validity of every record rests only on its conditions.
 * TMeasurementNotes pairs each text field with a computed length property kept out of XML output.
 */
namespace BriteMex.Data.Audiogram.Aud200
{
  using System.ComponentModel;
  using NorsaVel.BinarySerializer;
  using System.Xml.Serialization;
  using BriteMex.Data.Audiogram.AudCommon;
  using BriteMex.Data.Common;

  /// <summary>
  /// Shared base for records whose curve is TTonePoint24. TToneTHRAudiogram, TToneMCLAudiogram,
  /// TToneUCLAudiogram and TStengerAudiogram add no members, so they differ from each other only by
  /// their type.
  /// </summary>
  public abstract class BaseAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
  {
    /// <summary>
    /// Eager creation means callers can read MeasCond and Curve at once without null checks.
    /// IsValid dereferences _MeasCond, so assigning null through the setter makes IsValid throw
    /// NullReferenceException.
    /// </summary>
    TMeasCond _MeasCond = new TMeasCond();
    TTonePoint24 _Curve = new TTonePoint24();

    protected BaseAudiogram()
    {
    }

    /// <summary>
    /// DefaultValue is metadata for serializers and designers. It does not initialize anything; the
    /// field initializer above does that.
    /// </summary>
    [DefaultValue(typeof(TMeasCond), "")]
    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    /// <summary>
    /// Read-only view for code typed against IAudiogramCommon. To replace the conditions, a caller
    /// must use the concrete MeasCond setter.
    /// </summary>
    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    [DefaultValue(typeof(TTonePoint24), "")]
    public TTonePoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    /// <summary>
    /// Lets generic code reach the curve without knowing its point type. There is no setter, so
    /// swapping curves needs the typed Curve property.
    /// </summary>
    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    /// <summary>
    /// The curve's contents play no part here. A record with an empty curve is valid whenever its
    /// conditions are.
    /// </summary>
    public bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Carries no state of its own; its type alone tells it apart from its siblings.
  /// </summary>
  public class TToneTHRAudiogram : BaseAudiogram
  {
  }

  public class TToneMCLAudiogram : BaseAudiogram
  {
  }

  public class TToneUCLAudiogram : BaseAudiogram
  {
  }

  /// <summary>
  /// Repeats the base-class pattern but cannot derive from BaseAudiogram, because its curve is
  /// TTonePoint192 rather than TTonePoint24. It also lacks IBaseElement.
  /// </summary>
  public class TABLBAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TTonePoint192 _Curve = new TTonePoint192();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TTonePoint192 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    /// <summary>
    /// Internal, so only code in this assembly can ask for validity. As in the base class, only the
    /// conditions are checked.
    /// </summary>
    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  public class TStengerAudiogram : BaseAudiogram
  {
  }

  /// <summary>
  /// Same conditions-plus-curve pattern with a TDLIPoint24 curve. Validity is again internal and
  /// ignores the curve.
  /// </summary>
  public class TDLIAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TDLIPoint24 _Curve = new TDLIPoint24();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TDLIPoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Same pattern with a TDLFPoint24 curve.
  /// </summary>
  public class TDLFAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TDLFPoint24 _Curve = new TDLFPoint24();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TDLFPoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Same pattern with a TSiSiPoint24 curve.
  /// </summary>
  public class TSiSiAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TSiSiPoint24 _Curve = new TSiSiPoint24();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TSiSiPoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Same pattern with a TDecayPoint50 curve.
  /// </summary>
  public class TDecayAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TDecayPoint50 _Curve = new TDecayPoint50();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TDecayPoint50 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Unlike the other standalone records, this one implements IBaseElement and makes IsValid
  /// public. TSpeechSRTAudiogram below is built the same way with the same curve type.
  /// </summary>
  public class TSpeechDLAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TSpeechPoint24 _Curve = new TSpeechPoint24();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TSpeechPoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    public bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  public class TSpeechSRTAudiogram : IBaseElement, IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TSpeechPoint24 _Curve = new TSpeechPoint24();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TSpeechPoint24 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    public bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Uses a TSpeechPoint1 curve, as TSpeechUCLAudiogram does. Both keep IsValid internal and leave
  /// out IBaseElement.
  /// </summary>
  public class TSpeechMCLAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TSpeechPoint1 _Curve = new TSpeechPoint1();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TSpeechPoint1 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  public class TSpeechUCLAudiogram : IAudiogram, IAudiogramCommon
  {
    TMeasCond _MeasCond = new TMeasCond();
    TSpeechPoint1 _Curve = new TSpeechPoint1();

    public TMeasCond MeasCond
    {
      get
      {
        return _MeasCond;
      }
      set
      {
        _MeasCond = value;
      }
    }

    IMeasCond IAudiogramCommon.MeasCond
    {
      get
      {
        return MeasCond;
      }
    }

    public TSpeechPoint1 Curve
    {
      get
      {
        return _Curve;
      }
      set
      {
        _Curve = value;
      }
    }

    ListHelperBase IAudiogramCommon.Curve
    {
      get
      {
        return _Curve;
      }
    }

    internal bool IsValid()
    {
      return _MeasCond.IsValid();
    }
  }

  /// <summary>
  /// Descriptive equipment and test details. Each string is paired with a read-only length, and the
  /// date is written only when it holds data.
  /// </summary>
  public class TMeasurementNotes
  {
    /// <summary>
    /// Strings start as empty rather than null, so the length getters and serializers get "" on a
    /// fresh object.
    /// </summary>
    string _MakeModel = string.Empty;
    string _SerialNo = string.Empty;
    TNOAHDateAndTime _DateOfLastCalibration = new TNOAHDateAndTime();
    string _TestMethod = string.Empty;
    string _TestReliability = string.Empty;

    /// <summary>
    /// The length is computed from the string by StringLengthHelper.GetLength with a limit of 40.
    /// The empty setter lets a deserializer assign the value without error while the computed value
    /// still wins. ShouldSerializeLenMakeModel returns false, so XmlSerializer never writes this
    /// member. ConstantString reserves 41 Unicode characters, one more than that limit.
    /// </summary>
    [DefaultValue((short)0)]
    public short LenMakeModel { get { return StringLengthHelper.GetLength(_MakeModel, 40); } set { } }
    public bool ShouldSerializeLenMakeModel() { return false; }
    [DefaultValue("")]
    [ConstantString(41, System.Runtime.InteropServices.CharSet.Unicode)]
    public string MakeModel { get { return _MakeModel; } set { _MakeModel = value; } }

    /// <summary>
    /// Same computed-length pattern as LenMakeModel, applied to _SerialNo.
    /// </summary>
    [DefaultValue((short)0)]
    public short LenSerialNo { get { return StringLengthHelper.GetLength(_SerialNo, 40); } set { } }
    public bool ShouldSerializeLenSerialNo() { return false; }
    [DefaultValue("")]
    [ConstantString(41, System.Runtime.InteropServices.CharSet.Unicode)]
    public string SerialNo { get { return _SerialNo; } set { _SerialNo = value; } }

    public TNOAHDateAndTime DateOfLastCalibration
    {
      get { return _DateOfLastCalibration; }
      set { _DateOfLastCalibration = value; }
    }
    /// <summary>
    /// The date is omitted only when both of its strings are null or empty. For example, with
    /// NOAHDateAndTime set and NoahTimeDifferential empty, this returns true and the date is
    /// written.
    /// </summary>
    public bool ShouldSerializeDateOfLastCalibration()
    {
      return !(string.IsNullOrEmpty(_DateOfLastCalibration.NOAHDateAndTime) && string.IsNullOrEmpty(_DateOfLastCalibration.NoahTimeDifferential));
    }

    /// <summary>
    /// Same computed-length pattern, applied to _TestMethod.
    /// </summary>
    [DefaultValue((short)0)]
    public short LenTestMethod { get { return StringLengthHelper.GetLength(_TestMethod, 40); } set { } }
    public bool ShouldSerializeLenTestMethod() { return false; }
    [DefaultValue("")]
    [ConstantString(41, System.Runtime.InteropServices.CharSet.Unicode)]
    public string TestMethod { get { return _TestMethod; } set { _TestMethod = value; } }

    /// <summary>
    /// Same computed-length pattern, applied to _TestReliability.
    /// </summary>
    [DefaultValue((short)0)]
    public short LenTestReliability { get { return StringLengthHelper.GetLength(_TestReliability, 40); } set { } }
    public bool ShouldSerializeLenTestReliability() { return false; }
    [DefaultValue("")]
    [ConstantString(41, System.Runtime.InteropServices.CharSet.Unicode)]
    public string TestReliability { get { return _TestReliability; } set { _TestReliability = value; } }
  }
}
