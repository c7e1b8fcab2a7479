/*
 * Holds one audiometric session as a set of typed audiogram collections, plus tone notes, speech
 * notes and tone average values. It is laid out for XML serialization in the aud200 namespace and
 * for the binary serializer without compression. Each property has a ShouldSerialize companion, so
 * empty collections and blank notes stay out of the output. The explicit conversion from a version
 * 100 session walks each collection in parallel with its source. It converts measurement
 * conditions field by field and curve points by their runtime type, writing into existing target
 * elements by index rather than adding any.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;
using A100 = BriteMex.Data.Audiogram.Aud100;

namespace BriteMex.Data.Audiogram.Aud200
{
  [System.Xml.Serialization.XmlType(Namespace = nameSpace)]
  [System.Xml.Serialization.XmlRoot(Namespace = nameSpace)]
  [Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
  public class TAudioSession : ICloneable
  {
    /// <summary>
    /// Referenced by the XmlType and XmlRoot attributes above. Changing it changes the namespace
    /// written for every session and the namespace expected when reading one.
    /// </summary>
    public const string nameSpace = "urn:schemas-jaldera-com:aud200";

    /// <summary>
    /// Every property starts as a newly constructed instance so its getter returns a usable object.
    /// The ShouldSerialize methods and the version 100 conversion dereference these fields without
    /// null checks.
    /// </summary>
    TToneTHRAudiogram18 toneTHRAudiogram = new TToneTHRAudiogram18();
    TToneMCLAudiogram6 toneMCLAudiogram = new TToneMCLAudiogram6();
    TToneUCLAudiogram6 toneUCLAudiogram = new TToneUCLAudiogram6();
    TABLBAudiogram1 aBLBAudiogram = new TABLBAudiogram1();
    TStengerAudiogram1 stengerAudiogram = new TStengerAudiogram1();
    TDLIAudiogram2 dLIAudiogram = new TDLIAudiogram2();
    TDLFAudiogram2 dLFAudiogram = new TDLFAudiogram2();
    TSiSiAudiogram2 siSiAudiogram = new TSiSiAudiogram2();
    TDecayAudiogram2 decayAudiogram = new TDecayAudiogram2();
    TSpeechDLAudiogram12 speechDLAudiogram = new TSpeechDLAudiogram12();
    TSpeechSRTAudiogram12 speechSRTAudiogram = new TSpeechSRTAudiogram12();
    TSpeechMCLAudiogram12 speechMCLAudiogram = new TSpeechMCLAudiogram12();
    TSpeechUCLAudiogram12 speechUCLAudiogram = new TSpeechUCLAudiogram12();

    /// <summary>
    /// Tone and speech notes share one type. Their ShouldSerialize methods judge emptiness only by
    /// the length fields.
    /// </summary>
    TMeasurementNotes toneNotes = new TMeasurementNotes();
    TMeasurementNotes speechNotes = new TMeasurementNotes();
    TToneAvgCalcValues toneAvgCalcValues = new TToneAvgCalcValues();

    #region Constructors
    /// <summary>
    /// Creates a new instance of the TAudioSession class.
    /// </summary>
    public TAudioSession()
    {
    }

    /// <summary>
    /// Creates a new instance of the TAudioSession class.
    /// </summary>
    public TAudioSession(TAudioSession session)
    {
      // Delegates to Helper.CopyElements with TAudioSession as the type to copy. Initialize makes
      // the same call, so both paths copy the same members.
      Helper.CopyElements(this, session, typeof(TAudioSession));
    }
    #endregion

    #region TIS
    [System.ComponentModel.DefaultValue(typeof(TToneTHRAudiogram18), "")]
    /// <summary>
    /// Tone Threshold TIS.
    /// </summary>
    public TToneTHRAudiogram18 ToneTHRAudiogram
    {
      get { return toneTHRAudiogram; }
      // Callers must not assign null here, because ShouldSerializeToneTHRAudiogram reads Count on
      // this field; the same holds for every collection setter below.
      set { toneTHRAudiogram = value; }
    }
    /// <summary>
    /// Follows the ShouldSerialize naming pattern, so serializers that honor it omit
    /// ToneTHRAudiogram when the collection holds no elements. The other twelve collection
    /// properties repeat the same Count &gt; 0 test.
    /// </summary>
    public bool ShouldSerializeToneTHRAudiogram()
    {
      return toneTHRAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TToneMCLAudiogram6), "")]
    /// <summary>
    /// Tone Most Comfortable Level TIS.
    /// </summary>
    public TToneMCLAudiogram6 ToneMCLAudiogram
    {
      get { return toneMCLAudiogram; }
      set { toneMCLAudiogram = value; }
    }
    public bool ShouldSerializeToneMCLAudiogram()
    {
      return toneMCLAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TToneUCLAudiogram6), "")]
    /// <summary>
    /// Tone Uncomfortably Loud Level TIS.
    /// </summary>
    public TToneUCLAudiogram6 ToneUCLAudiogram
    {
      get { return toneUCLAudiogram; }
      set { toneUCLAudiogram = value; }
    }
    public bool ShouldSerializeToneUCLAudiogram()
    {
      return toneUCLAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TABLBAudiogram1), "")]
    /// <summary>
    /// Item data for the ABLB test TIS.
    /// </summary>
    public TABLBAudiogram1 ABLBAudiogram
    {
      get { return aBLBAudiogram; }
      set { aBLBAudiogram = value; }
    }
    public bool ShouldSerializeABLBAudiogram()
    {
      return aBLBAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TStengerAudiogram1), "")]
    /// <summary>
    /// Item data for the Stenger test TIS.
    /// </summary>
    public TStengerAudiogram1 StengerAudiogram
    {
      get { return stengerAudiogram; }
      set { stengerAudiogram = value; }
    }
    public bool ShouldSerializeStengerAudiogram()
    {
      return stengerAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TDLIAudiogram2), "")]
    /// <summary>
    /// Item data for the DLI test TIS.
    /// </summary>
    public TDLIAudiogram2 DLIAudiogram
    {
      get { return dLIAudiogram; }
      set { dLIAudiogram = value; }
    }
    public bool ShouldSerializeDLIAudiogram()
    {
      return dLIAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TDLFAudiogram2), "")]
    /// <summary>
    /// Item data for the DLF test TIS.
    /// </summary>
    public TDLFAudiogram2 DLFAudiogram
    {
      get { return dLFAudiogram; }
      set { dLFAudiogram = value; }
    }
    public bool ShouldSerializeDLFAudiogram()
    {
      return dLFAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TSiSiAudiogram2), "")]
    /// <summary>
    /// Item data for the SiSi test TIS.
    /// </summary>
    public TSiSiAudiogram2 SiSiAudiogram
    {
      get { return siSiAudiogram; }
      set { siSiAudiogram = value; }
    }
    public bool ShouldSerializeSiSiAudiogram()
    {
      return siSiAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TDecayAudiogram2), "")]
    /// <summary>
    /// Item data for the Decay test TIS.
    /// </summary>
    public TDecayAudiogram2 DecayAudiogram
    {
      get { return decayAudiogram; }
      set { decayAudiogram = value; }
    }
    public bool ShouldSerializeDecayAudiogram()
    {
      return decayAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TSpeechDLAudiogram12), "")]
    /// <summary>
    /// Item data for the Speech DL test TIS.
    /// </summary>
    public TSpeechDLAudiogram12 SpeechDLAudiogram
    {
      get { return speechDLAudiogram; }
      set { speechDLAudiogram = value; }
    }
    public bool ShouldSerializeSpeechDLAudiogram()
    {
      // As with the tone collections, a speech collection with Count 0 is left out, while one
      // element is enough to write the whole collection.
      return speechDLAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TSpeechSRTAudiogram12), "")]
    /// <summary>
    /// Item data for the Speech SRT test TIS.
    /// </summary>
    public TSpeechSRTAudiogram12 SpeechSRTAudiogram
    {
      get { return speechSRTAudiogram; }
      set { speechSRTAudiogram = value; }
    }
    public bool ShouldSerializeSpeechSRTAudiogram()
    {
      return speechSRTAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TSpeechMCLAudiogram12), "")]
    /// <summary>
    /// Item data for the Speech MCL test TIS.
    /// </summary>
    public TSpeechMCLAudiogram12 SpeechMCLAudiogram
    {
      get { return speechMCLAudiogram; }
      set { speechMCLAudiogram = value; }
    }
    public bool ShouldSerializeSpeechMCLAudiogram()
    {
      return speechMCLAudiogram.Count > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TSpeechUCLAudiogram12), "")]
    /// <summary>
    /// Item data for the Speech UCL test TIS.
    /// </summary>
    public TSpeechUCLAudiogram12 SpeechUCLAudiogram
    {
      get { return speechUCLAudiogram; }
      set { speechUCLAudiogram = value; }
    }
    public bool ShouldSerializeSpeechUCLAudiogram()
    {
      return speechUCLAudiogram.Count > 0;
    }

    #endregion validTIS

    #region invalidTIS
    [System.ComponentModel.DefaultValue(typeof(TMeasurementNotes), "")]
    /// <summary>
    /// Tone Comments TIS.
    /// </summary>
    public TMeasurementNotes ToneNotes
    {
      get { return toneNotes; }
      set { toneNotes = value; }
    }
    /// <summary>
    /// Emitted as soon as any of the four length fields is positive. The note strings themselves
    /// are not inspected, so a note counts as empty when all four lengths are 0.
    /// </summary>
    public bool ShouldSerializeToneNotes()
    {
      return
        toneNotes.LenMakeModel > 0 ||
        toneNotes.LenSerialNo > 0 ||
        toneNotes.LenTestMethod > 0 ||
        toneNotes.LenTestReliability > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TMeasurementNotes), "")]
    /// <summary>
    /// Speech Comments TIS.
    /// </summary>
    public TMeasurementNotes SpeechNotes
    {
      get { return speechNotes; }
      set { speechNotes = value; }
    }
    /// <summary>
    /// Applies the same length-only rule as ShouldSerializeToneNotes to the speech notes.
    /// </summary>
    public bool ShouldSerializeSpeechNotes()
    {
      return
        speechNotes.LenMakeModel > 0 ||
        speechNotes.LenSerialNo > 0 ||
        speechNotes.LenTestMethod > 0 ||
        speechNotes.LenTestReliability > 0;
    }

    [System.ComponentModel.DefaultValue(typeof(TToneAvgCalcValues), "")]
    public TToneAvgCalcValues ToneAvgCalcValues
    {
      get { return toneAvgCalcValues; }
      set { toneAvgCalcValues = value; }
    }
    /// <summary>
    /// Emitted when any of the two left-ear or two right-ear values is non-zero. When all four are
    /// 0 the element is omitted.
    /// </summary>
    public bool ShouldSerializeToneAvgCalcValues()
    {
      return
        toneAvgCalcValues.LeftEar1 != 0 ||
        toneAvgCalcValues.LeftEar2 != 0 ||
        toneAvgCalcValues.RightEar1 != 0 ||
        toneAvgCalcValues.RightEar2 != 0;
    }
    #endregion invalidTIS

    #region Converter 100 to 200
    /// <summary>
    /// Converts a version 100 TAudioSession object into its equivalent version 200 TAudioSession object.
    /// </summary>
    /// <param name="audioSession100">The version 100 TAudioSession object to convert.</param>
    /// <returns>The version 200 TAudioSession object.</returns>
    public static explicit operator TAudioSession(A100.TAudioSession audioSession100)
    {
      // Starts from a default session. Only the thirteen audiogram collections are filled below,
      // so ToneNotes, SpeechNotes and ToneAvgCalcValues keep their defaults.
      TAudioSession audioSession200 = new TAudioSession();

      // The tone threshold collection is filled from a differently named version 100 type. As with
      // every pair below, only as many target elements as the source holds are written.
      ConvertArray<TToneTHRAudiogram18, A100.TToneTHRAudiogram6>(audioSession200.ToneTHRAudiogram, audioSession100.ToneTHRAudiogram);
      ConvertArray<TToneMCLAudiogram6, A100.TToneMCLAudiogram6>(audioSession200.ToneMCLAudiogram, audioSession100.ToneMCLAudiogram);
      ConvertArray<TToneUCLAudiogram6, A100.TToneUCLAudiogram6>(audioSession200.ToneUCLAudiogram, audioSession100.ToneUCLAudiogram);

      ConvertArray<TABLBAudiogram1, A100.TABLBAudiogram1>(audioSession200.ABLBAudiogram, audioSession100.ABLBAudiogram);
      ConvertArray<TStengerAudiogram1, A100.TStengerAudiogram1>(audioSession200.StengerAudiogram, audioSession100.StengerAudiogram);
      ConvertArray<TDLIAudiogram2, A100.TDLIAudiogram2>(audioSession200.DLIAudiogram, audioSession100.DLIAudiogram);
      ConvertArray<TDLFAudiogram2, A100.TDLFAudiogram2>(audioSession200.DLFAudiogram, audioSession100.DLFAudiogram);
      ConvertArray<TSiSiAudiogram2, A100.TSiSiAudiogram2>(audioSession200.SiSiAudiogram, audioSession100.SiSiAudiogram);
      ConvertArray<TDecayAudiogram2, A100.TDecayAudiogram2>(audioSession200.DecayAudiogram, audioSession100.DecayAudiogram);
      ConvertArray<TSpeechDLAudiogram12, A100.TSpeechDLAudiogram12>(audioSession200.SpeechDLAudiogram, audioSession100.SpeechDLAudiogram);
      ConvertArray<TSpeechSRTAudiogram12, A100.TSpeechSRTAudiogram12>(audioSession200.SpeechSRTAudiogram, audioSession100.SpeechSRTAudiogram);
      ConvertArray<TSpeechMCLAudiogram12, A100.TSpeechMCLAudiogram12>(audioSession200.SpeechMCLAudiogram, audioSession100.SpeechMCLAudiogram);
      ConvertArray<TSpeechUCLAudiogram12, A100.TSpeechUCLAudiogram12>(audioSession200.SpeechUCLAudiogram, audioSession100.SpeechUCLAudiogram);
      return audioSession200;
    }

    /// <summary>
    /// Converts element ii of array100 into element ii of array200. array200 must already hold at
    /// least array100.Count elements, since nothing is added. Target elements beyond that count are
    /// left untouched. Each element must implement the matching IAudiogram interface, or the cast
    /// throws InvalidCastException.
    /// </summary>
    static void ConvertArray<T200, T100>(T200 array200, T100 array100) where T200 : System.Collections.ICollection, System.Collections.IList
      where T100 : System.Collections.ICollection, System.Collections.IList
    {
      for (int ii = 0; ii < array100.Count; ii++)
      {
        ConvertAudiogram((IAudiogram)array200[ii], (A100.IAudiogram)array100[ii]);
      }
    }

    /// <summary>
    /// Converts the measurement conditions before the curve points; both write into objects the
    /// target audiogram already exposes. The version 100 Curve is reached through the
    /// IAudiogramCommon cast.
    /// </summary>
    static void ConvertAudiogram(IAudiogram audiogram200, A100.IAudiogram audiogram100)
    {
      ConvertMeasCond(audiogram200.MeasCond, audiogram100.MeasCond);
      ConvertCurve(audiogram200.Curve, ((IAudiogramCommon)audiogram100).Curve);
    }

    /// <summary>
    /// Mutates the target's existing conditions object in place. It copies every field present in
    /// both versions and sets the fields version 100 lacks: their strings become string.Empty and
    /// their Len fields become 0.
    /// </summary>
    static void ConvertMeasCond(TMeasCond measCond200, A100.TMeasCond measCond100)
    {
      measCond200.AMModSize1 = measCond100.AMModSize1;
      measCond200.AMModSize2 = measCond100.AMModSize2;
      measCond200.AUXParm1 = measCond100.AUXParm1;
      measCond200.AUXParm2 = measCond100.AUXParm2;
      measCond200.AUXParmDescr = string.Empty; //added
      measCond200.Condition1 = measCond100.Condition1;
      measCond200.Condition2 = measCond100.Condition2;
      measCond200.dBWeighting1 = measCond100.dBWeighting1;
      measCond200.dBWeighting2 = measCond100.dBWeighting2;
      measCond200.FMModSize1 = measCond100.FMModSize1;
      measCond200.FMModSize2 = measCond100.FMModSize2;
      measCond200.HIDescr = string.Empty; //added
      measCond200.LenAUXParmDescr = 0; //added
      measCond200.LenHIDescr = 0; //added
      measCond200.LenTransDescr = 0; //added
      measCond200.LenWordListName = 0; //added
      measCond200.OffTime1 = measCond100.OffTime1;
      measCond200.OffTime2 = measCond100.OffTime2;
      measCond200.OnTime1 = measCond100.OnTime1;
      measCond200.OnTime2 = measCond100.OnTime2;
      measCond200.PresentType1 = measCond100.PresentType1;
      measCond200.PresentType2 = measCond100.PresentType2;
      measCond200.PulseDutyCycle1 = measCond100.PulseDutyCycle1;
      measCond200.PulseDutyCycle2 = measCond100.PulseDutyCycle2;
      measCond200.PulseModFreq1 = measCond100.PulseModFreq1;
      measCond200.PulseModFreq2 = measCond100.PulseModFreq2;
      measCond200.SignalOutput1 = measCond100.SignalOutput1;
      measCond200.SignalOutput2 = measCond100.SignalOutput2;
      measCond200.SignalType1 = measCond100.SignalType1;
      measCond200.SignalType2 = measCond100.SignalType2;
      measCond200.SiSiParm1 = measCond100.SiSiParm1;
      measCond200.SiSiParm2 = measCond100.SiSiParm2;
      measCond200.SpeechThresType = TSpeechThresholdType.Invalid; //default to Invalid
      measCond200.TransCalStand1 = measCond100.TransCalStand1;
      measCond200.TransCalStand2 = measCond100.TransCalStand2;
      measCond200.TransDescr = string.Empty; //added
      measCond200.TransType1 = measCond100.TransType1;
      measCond200.TransType2 = measCond100.TransType2;
      measCond200.WarbleModFreq1 = measCond100.WarbleModFreq1;
      measCond200.WarbleModFreq2 = measCond100.WarbleModFreq2;
      measCond200.WarbleModSize1 = measCond100.WarbleModSize1;
      measCond200.WarbleModSize2 = measCond100.WarbleModSize2;
      measCond200.WordListName = string.Empty; //added
    }

    /// <summary>
    /// Pairs curve points by index, like ConvertArray does. curve200 must already contain at least
    /// curve100.Count points.
    /// </summary>
    static void ConvertCurve(ListHelperBase curve200, ListHelperBase curve100)
    {
      for (int ii = 0; ii < curve100.Count; ii++)
      {
        ConvertPointObject(((System.Collections.IList)curve200)[ii], ((System.Collections.IList)curve100)[ii]);
      }
    }

    /// <summary>
    /// Dispatches on the exact runtime type of the version 100 point, so a subclass of one of these
    /// types is not matched and falls through to ArgumentException. The target point is cast to the
    /// same type, and a target of another type throws InvalidCastException.
    /// </summary>
    static void ConvertPointObject(object point200, object point100)
    {

      if (point100.GetType() == typeof(TTonePoint))
      {
        // The cast selects the matching typed ConvertPoint overload at compile time.
        ConvertPoint((TTonePoint)point200, (TTonePoint)point100);
      }
      else if (point100.GetType() == typeof(TDLIPoint))
      {
        ConvertPoint((TDLIPoint)point200, (TDLIPoint)point100);
      }
      else if (point100.GetType() == typeof(TDLFPoint))
      {
        ConvertPoint((TDLFPoint)point200, (TDLFPoint)point100);
      }
      else if (point100.GetType() == typeof(TSiSiPoint))
      {
        ConvertPoint((TSiSiPoint)point200, (TSiSiPoint)point100);
      }
      else if (point100.GetType() == typeof(TDecayPoint))
      {
        ConvertPoint((TDecayPoint)point200, (TDecayPoint)point100);
      }
      else if (point100.GetType() == typeof(TSpeechPoint))
      {
        ConvertPoint((TSpeechPoint)point200, (TSpeechPoint)point100);
      }
      else
      {
        // No catch exists along the conversion path, so this exception aborts the whole session
        // conversion.
        throw new ArgumentException();
      }
    }

    /// <summary>
    /// Copies both frequency/intensity pairs, then replaces a zero second frequency with the -32767
    /// marker. It also replaces a zero second intensity, but only when the second frequency was
    /// zero too. Example: Freq2 0 with Intensity2 0 becomes -32767 and -32767; Freq2 0 with
    /// Intensity2 40 becomes -32767 and 40; Freq2 1000 with Intensity2 0 stays 1000 and 0.
    /// </summary>
    static void ConvertPoint(BasePoint point200,BasePoint point100)
    {
      point200.Freq1 = point100.Freq1;
      point200.Intensity1 = point100.Intensity1;
      point200.Freq2 = point100.Freq2;
      point200.Intensity2 = point100.Intensity2;
      //figure out which points have 0 for 2nd point values in version 100
      // and flag them with the empty values
      if (point100.Freq2 == 0)
      {
        point200.Freq2 = (short)(-32767);
        if (point100.Intensity2 == 0)
        {
          point200.Intensity2 = (short)(-32767);
        }
      }
    }

    /// <summary>
    /// Each typed overload first runs the BasePoint copy; the explicit casts select the base
    /// overload instead of recursing. It then copies the fields specific to its type.
    /// </summary>
    static void ConvertPoint(TTonePoint point200, TTonePoint point100)
    {
      ConvertPoint((BasePoint)point200, (BasePoint)point100);
      point200.Status = point100.Status;
    }

    static void ConvertPoint(TDLIPoint point200,TDLIPoint point100)
    {
      ConvertPoint((BasePoint)point200, (BasePoint)point100);
      point200.ModSize = point100.ModSize;
      point200.Status = point100.Status;
    }
    static void ConvertPoint(TDLFPoint point200, TDLFPoint point100)
    {
      ConvertPoint((BasePoint)point200, (BasePoint)point100);
      point200.ModSize = point100.ModSize;
      point200.Status = point100.Status;
    }

    static void ConvertPoint(TSiSiPoint point200,TSiSiPoint point100)
    {
      ConvertPoint((BasePoint)point200, (BasePoint)point100);
      point200.ModSize = point100.ModSize;
      point200.NOFHits = point100.NOFHits;
      point200.NOFIncrements = point100.NOFIncrements;
    }

    static void ConvertPoint(TDecayPoint point200,TDecayPoint point100)
    {
      ConvertPoint((BasePoint)point200, (BasePoint)point100);
      point200.EndTimeSec = point100.EndTimeSec;
      point200.StartTimeSec = point100.StartTimeSec;
    }

    /// <summary>
    /// Unlike the other overloads, this one skips the BasePoint copy and copies only the two
    /// intensities, ScorePct and Words. Frequencies are not copied, and the -32767 marking is not
    /// applied.
    /// </summary>
    static void ConvertPoint(TSpeechPoint point200,TSpeechPoint point100)
    {
      point200.Intensity1 = point100.Intensity1;
      point200.Intensity2 = point100.Intensity2;
      point200.ScorePct = point100.ScorePct;
      point200.Words = point100.Words;
    }

    #endregion Converter 100 to 200
    #region ICloneable Members

    public virtual object Clone()
    {
      // MemberwiseClone is shallow, so any reference-typed field, such as a collection, is shared
      // between the clone and this session rather than copied.
      return MemberwiseClone();
    }

    /// <summary>
    /// Lets derived classes fill an already constructed instance from another session, using the
    /// same helper call as the copy constructor.
    /// </summary>
    protected void Initialize(TAudioSession initialObject)
    {
      Helper.CopyElements(this, initialObject, typeof(TAudioSession));
    }

    #endregion
  }
}
