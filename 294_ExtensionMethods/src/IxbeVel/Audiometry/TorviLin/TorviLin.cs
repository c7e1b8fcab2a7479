/*
 * Turns one stored audiometry session into a Speech result. The storage class hands each session
 * to a fresh SpeechParser, which reads the session's sentence lists, speech audiograms and notes
 * and collects SpeechTest objects plus device data. Sentence lists must be read first, because
 * each audiogram looks up its matching list by ear, index, aid and test type to attach the
 * sentences and to compute a whole-sentence score. Each audiogram becomes one test whose points
 * carry signal and masking levels, chosen according to which channel is the stimulus. Two schema
 * versions of audiograms and points are handled by overloads that end in one shared point builder.
 */
namespace IxbeVel.Audiometry.TorviLin
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Jalvetro.Framework.DI.Interface.Register;
  using NorsaVel.BinarySerializer;
  using NorsaVel.Utilities;
  using IxbeVel.Audiometry.ActionDeserializer.Interface;
  using IxbeVel.Audiometry.TaldaLia;
  using IxbeVel.Audiometry.TorviLin.Interface;
  using IxbeVel.Audiometry.Interface;
  using IxbeVel.Audiometry.SpeechModel.Interface;
  using IxbeVel.Solnotia.SyraRix.Interface;
  using ValdaVan.Modules.Common.EventProcessing.Interface;
  using ValdaVan.Modules.Common.Logger.Interface;
  using BriteMex.Data.Audiogram.Aud200;
  using BriteMex.Data.Audiogram.Aud200_11;
  using Aud200_11XML = BriteMex.Data.Audiogram.Aud200_11XML;
  using BriteMex.Data.Audiogram.Aud200_12XML;
  using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
  using Aud200_4XML = BriteMex.Data.Audiogram.Aud200_4XML;
  using Aud200_9 = BriteMex.Data.Audiogram.Aud200_9;
  using BriteMex.Data.Audiogram.AudCommon;
  using BriteMex.Data.Common;

  /// <summary>
  /// Registered for ISpeechDataStorage; every constructor service goes straight to the base class,
  /// and this type only adds the conversion of a session into Speech.
  /// </summary>
  [RegisterType( typeof( ISpeechDataStorage ) )]
  public class TorviLin
    : AudiometryDataStorageBase<SpeechId, Speech>, ISpeechDataStorage
  {
    public TorviLin( ISolnotiaAudActionSupplier dataSupplier, IAudiometryActionDeserializer actionDeserializer, IMessenger messenger, ILogger logger )
      : base( messenger, actionDeserializer, dataSupplier, logger )
    {
    }

    /// <summary>
    /// A new parser per call keeps the parser's growing lists from carrying tests or sentence lists
    /// over from one session to the next.
    /// </summary>
    protected override Speech Parse( TAudioSession audSession )
    {
      var parser = new SpeechParser( audSession );
      return parser.ParseSpeech();
    }
  }

  /// <summary>
  /// Holds per-session state that only grows and is never cleared, so an instance suits a single
  /// ParseSpeech call; a second call would append every sentence list and test again.
  /// </summary>
  public class SpeechParser
  {
    private readonly TAudioSession _audSession;
    private readonly List<SpeechTest> _internalTestList;
    /// <summary>
    /// Read-only view over _internalTestList, so tests added later through AddTest show up in it;
    /// Speech receives this view, not a separate copy.
    /// </summary>
    private IEnumerable<SpeechTest> _tests;
    /// <summary>
    /// Stays null unless the session has notes, in which case ParseSpeechNotes sets it.
    /// </summary>
    private AudiometricDevice _device;
    /// <summary>
    /// Filled by ParseSentenseList and searched by GetTestSpeechSentence, so it must be complete
    /// before any audiogram is parsed.
    /// </summary>
    private readonly List<InternalSpeechSentence> _internalSentenceList;

    public SpeechParser( TAudioSession audSession )
    {
      _audSession = audSession;
      _internalTestList = new List<SpeechTest>();
      _tests = new ReadOnlyCollection<SpeechTest>( _internalTestList );
      _internalSentenceList = new List<InternalSpeechSentence>();
    }

    /// <summary>
    /// The order matters: sentence lists are read before any audiogram so the lookups can find
    /// them, and SRT/SDT tests are added ahead of UCL, DL and MCL, which fixes the order of tests
    /// in the result.
    /// </summary>
    public Speech ParseSpeech()
    {
      ParseSentenseList( _audSession.SpeechSentenceLists );
      ParseSrtAndSdtSpeechAudiograms( _audSession.SpeechSRTAudiogram );
      ParseSpeechAudiograms( _audSession.SpeechUCLAudiogram , SpeechTestType.UCL );
      ParseSpeechAudiograms( _audSession.SpeechDLAudiogram , SpeechTestType.DL );
      ParseSpeechAudiograms( _audSession.SpeechMCLAudiogram , SpeechTestType.MCL );
      ParseSpeechNotes( _audSession.SpeechNotes );
      return new Speech( _tests , _device );
    }

    /// <summary>
    /// Each audiogram in the list becomes a test of the type given by the caller, whatever its own
    /// measurement type says; the overload for the 9-schema audiograms below does the same.
    /// </summary>
    private void ParseSpeechAudiograms( VarList<Aud200_11XML.TSpeechAudiogram> SpeechAudiograms , SpeechTestType speechTestType )
    {
      foreach( Aud200_11XML.TSpeechAudiogram audiogram in SpeechAudiograms )
      {
        ParseSpeechAudiogram( speechTestType , audiogram );
      }
    }

    private void ParseSpeechAudiograms( VarList<Aud200_9.TSpeechAudiogram> SpeechAudiograms , SpeechTestType speechTestType )
    {
      foreach( Aud200_9.TSpeechAudiogram audiogram in SpeechAudiograms )
      {
        ParseSpeechAudiogram( speechTestType , audiogram );
      }
    }

    /// <summary>
    /// Only audiograms whose measurement type is SRT or SDT become tests; any other type in this
    /// list is skipped without error.
    /// </summary>
    private void ParseSrtAndSdtSpeechAudiograms( VarList<Aud200_11XML.TSpeechAudiogram> speechAudiograms )
    {
      foreach( Aud200_11XML.TSpeechAudiogram audiogram in speechAudiograms )
      {
        if( audiogram.MeasCond.SpeechMeasurementType == SpeechMeasurementType.TSpeechSRT )
        {
          ParseSpeechAudiogram( SpeechTestType.SRT , audiogram );
          continue;
        }

        if( audiogram.MeasCond.SpeechMeasurementType == SpeechMeasurementType.TSpeechSDT )
        {
          ParseSpeechAudiogram( SpeechTestType.SDT , audiogram );
        }
      }
    }

    private void AddTest( SpeechTest test )
    {
      _internalTestList.Add( test );
    }

    /// <summary>
    /// Builds one test: finds which channel carries the stimulus, derives the conditions from it,
    /// attaches the matching sentence list (or null) and its all-correct score, then turns each
    /// curve point into a SpeechPoint that shares that score.
    /// </summary>
    private void ParseSpeechAudiogram( SpeechTestType speechTestType , Aud200_11XML.TSpeechAudiogram speechAudiogram )
    {
      var speechPoints = new List<SpeechPoint>();
      // Computed once and passed both to the conditions and to every point, so all of them read
      // from the same channel.
      var channel1IsStimulus = ParserHelpers.Channel1IsStimulus( speechAudiogram.MeasCond );
      var conditions = ParseCondition( speechAudiogram.MeasCond , channel1IsStimulus , speechTestType );
      var speechSentence = GetTestSpeechSentence( conditions );
      var allCorrectScore = CalculateAllCorrectScore( speechSentence );
      foreach( Aud200_11XML.TSpeechStatusPoint point in speechAudiogram.Curve )
      {
        speechPoints.Add( ParseSpeechPoint( speechAudiogram.MeasCond , point , channel1IsStimulus , allCorrectScore ) );
      }

      AddTest( new SpeechTest( conditions , speechPoints , speechSentence ) );
    }

    /// <summary>
    /// Returns the first stored sentence list whose ear, index, aid and test type all equal the
    /// test's conditions; an empty store or no match gives null, which CalculateAllCorrectScore
    /// turns into NaN.
    /// </summary>
    private SpeechSentence GetTestSpeechSentence( MeasurementConditions conditions )
    {
      if( _internalSentenceList != null && _internalSentenceList.Count > 0 )
      {
        var tempSpeechSentence = _internalSentenceList.FirstOrDefault( f => (
          f.Ear == conditions.TargetEar &&
          f.Index == conditions.Index &&
          f.Aid == conditions.Aid &&
          f.SpeechTestType == conditions.SpeechTestType ) );
        if( tempSpeechSentence != null )
        {
          // A new SpeechSentence is built from the stored names and entries, so the internal type
          // never leaves the parser.
          return new SpeechSentence( tempSpeechSentence.MaterialName , tempSpeechSentence.WordListName , tempSpeechSentence.SentenseList );
        }
      }

      return null;
    }

    /// <summary>
    /// Same steps as the 11XML overload; its points are of the older type, so they carry no ambient
    /// noise status.
    /// </summary>
    private void ParseSpeechAudiogram( SpeechTestType speechTestType , Aud200_9.TSpeechAudiogram speechAudiogram )
    {
      var speechPoints = new List<SpeechPoint>();
      var channel1IsStimulus = ParserHelpers.Channel1IsStimulus( speechAudiogram.MeasCond );
      var conditions = ParseCondition( speechAudiogram.MeasCond , channel1IsStimulus , speechTestType );
      var speechSentence = GetTestSpeechSentence( conditions );
      var allCorrectScore = CalculateAllCorrectScore( speechSentence );
      foreach( Aud200_4XML.TSpeechStatusPoint point in speechAudiogram.Curve )
      {
        speechPoints.Add( ParseSpeechPoint( speechAudiogram.MeasCond , point , channel1IsStimulus , allCorrectScore ) );
      }

      AddTest( new SpeechTest( conditions , speechPoints , speechSentence ) );
    }

    private SpeechPoint ParseSpeechPoint(
      Aud200_9.TSpeechMeasCond measCond ,
      Aud200_4XML.TSpeechStatusPoint speechPoint ,
      bool channel1IsStimulus ,
      double allCorrectScore )
    {
      // The older point type has no ambient noise status, so null is passed on to
      // CreateAmbientNoise.
      return ParseSpeechPoint( measCond , speechPoint , null , channel1IsStimulus , allCorrectScore );
    }

    private SpeechPoint ParseSpeechPoint(
      Aud200_9.TSpeechMeasCond measCond ,
      Aud200_11XML.TSpeechStatusPoint speechPoint ,
      bool channel1IsStimulus ,
      double allCorrectScore )
    {
      return ParseSpeechPoint( measCond , speechPoint , speechPoint.AmbientNoiseStatus , channel1IsStimulus , allCorrectScore );
    }

    /// <summary>
    /// Shared builder for both point types. A special signal is set only when channel 1 plays one
    /// of the four VariSpeechNoise signal types and channel 2 is Silence or RandomNoise; otherwise
    /// it stays null. Signal intensity uses the stimulus channel's weighting and masking intensity
    /// the other channel's, so swapping the stimulus channel swaps both weightings.
    /// </summary>
    private SpeechPoint ParseSpeechPoint(
      Aud200_9.TSpeechMeasCond measCond ,
      Aud200_4XML.TSpeechStatusPoint speechPoint ,
      TAmbientNoiseStatus ambientNoiseStatus ,
      bool channel1IsStimulus ,
      double allCorrectScore )
    {
      SpecialSignals? specialSignal = null;
      if( measCond.SignalType1Ext == TSignalType.VariSpeechNoise ||
          measCond.SignalType1Ext == TSignalType.VariSpeechNoiseHL ||
          measCond.SignalType1Ext == TSignalType.VariSpeechNoiseSPL ||
          measCond.SignalType1Ext == TSignalType.VariSpeechNoiseOff )
      {
        if( measCond.SignalType2Ext == TSignalType.Silence )
        {
          specialSignal = SpecialSignals.Silence;
        }

        if( measCond.SignalType2Ext == TSignalType.RandomNoise )
        {
          specialSignal = SpecialSignals.RandomNoise;
        }
      }

      return new SpeechPoint(
        GetSignalIntensity( speechPoint , channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2 , channel1IsStimulus ) ,
        GetMaskingIntensity( speechPoint , channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1 , channel1IsStimulus ) ,
        GetSpeechPointResponse( speechPoint.Status ) ,
        ParserHelpers.ParsePct100( speechPoint.ScorePct ) ,
        (int) speechPoint.Words ,
        specialSignal ,
        ParserHelpers.CreateAmbientNoise( ambientNoiseStatus ) ,
        allCorrectScore );
    }

    /// <summary>
    /// Only the three listed statuses map to a specific response; every other status becomes
    /// NotSet.
    /// </summary>
    private Response GetSpeechPointResponse( TPointStatus speechPointStatus )
    {
      switch( speechPointStatus )
      {
        case TPointStatus.nrcNoResponse:
          return Response.NoResponse;
        case TPointStatus.nrcTooUncomfortable:
          return Response.TooUncomfortable;
        case TPointStatus.nrcProblem:
          return Response.Problem;
        default:
          return Response.NotSet;
      }
    }

    /// <summary>
    /// Each per-channel field is read from the stimulus channel except maskingEar, which comes from
    /// the other output: with channel 2 as stimulus, the target ear comes from SignalOutput2 and
    /// the masking ear from SignalOutput1.
    /// </summary>
    private MeasurementConditions ParseCondition( Aud200_9.TSpeechMeasCond measCond , bool channel1IsStimulus , SpeechTestType speechTestType )
    {
      var softwareType = ParserHelpers.GetAidedCondition( channel1IsStimulus ? measCond.Condition1 : measCond.Condition2 , measCond.HIDescr );
      var transducer = ParserHelpers.GetTransducer( channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2 , channel1IsStimulus ? measCond.TransType1 : measCond.TransType2 , measCond.Description );
      var targetEar = ParserHelpers.GetEar( channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2 );
      var maskingEar = ParserHelpers.GetEar( channel1IsStimulus ? measCond.SignalOutput2 : measCond.SignalOutput1 );
      var signalNoiseRation = ParseSignalNoiseRation( measCond.SNR );
      var wordListName = measCond.WordListName;
      var stimulusSource = ParseStimulusSource( measCond , channel1IsStimulus );

      return new MeasurementConditions( (int) measCond.Index , targetEar , maskingEar , transducer , softwareType , signalNoiseRation , speechTestType , measCond.Description , stimulusSource , wordListName );
    }

    private StimulusSource ParseStimulusSource( Aud200_9.TSpeechMeasCond measCond , bool channel1IsStimulus )
    {
      // The signal type of the stimulus channel decides the source; RandomNoise,
      // VariSpeechNoiseOff and NoSignal (Silence) all count as silence.
      switch( channel1IsStimulus ? measCond.SignalType1Ext : measCond.SignalType2Ext )
      {
        case TSignalType.Speech:
          return StimulusSource.Speech;
        case TSignalType.VariSpeechNoise:
          return StimulusSource.VariSpeechNoise;
        case TSignalType.VariSpeechNoiseHL:
          return StimulusSource.VariSpeechNoiseHL;
        case TSignalType.RandomNoise:
        case TSignalType.VariSpeechNoiseOff:
        case TSignalType.NoSignal:
          return StimulusSource.Silence;
        // Any other signal type, including VariSpeechNoiseSPL, gives NotSet.
        default:
          return StimulusSource.NotSet;
      }
    }

    /// <summary>
    /// Stores every sentence list with the keys later used for matching. Ear and aid come from
    /// channel 1's output and condition only, and the aid is resolved with an empty string where
    /// audiograms pass HIDescr.
    /// </summary>
    private void ParseSentenseList( VarList<Aud200_9.SpeechSentenceList> speechSentenceList )
    {
      foreach( Aud200_9.SpeechSentenceList sentenceList in speechSentenceList )
      {
        var speechTestType = GetSpeechTestType( sentenceList.SpeechMeasurementType );
        var ear = ParserHelpers.GetEar( sentenceList.SignalOutput1 );
        var aid = ParserHelpers.GetAidedCondition( sentenceList.Condition1 , string.Empty );
        var intensity1 = GetIntensity( sentenceList.Intensity1 );
        var index = sentenceList.Index;
        var speechSentenceData = GetSpeechSentenceData( sentenceList.SentenceDataList );
        var internalSentence = new InternalSpeechSentence( speechTestType , ear , aid , intensity1 , sentenceList.MaterialName , sentenceList.WordListName , index , speechSentenceData );
        _internalSentenceList.Add( internalSentence );
      }
    }

    /// <summary>
    /// Copies each entry field by field into SpeechSentenceData, keeping the source order.
    /// </summary>
    private List<SpeechSentenceData> GetSpeechSentenceData( VarList<Aud200_9.SpeechSentenceData> speechSentenceDataList )
    {
      var speechSentenceData = new List<SpeechSentenceData>();
      foreach( Aud200_9.SpeechSentenceData tempSpeechSentenceData in speechSentenceDataList )
      {
        speechSentenceData.Add( new SpeechSentenceData(
                                  tempSpeechSentenceData.HasBeenPresented ,
                                  tempSpeechSentenceData.AreItemsIdentified ,
                                  tempSpeechSentenceData.IsScoredAsAUnit ,
                                  tempSpeechSentenceData.Sentence ,
                                  tempSpeechSentenceData.ScoreCount ,
                                  tempSpeechSentenceData.TotalCount ) );
      }

      return speechSentenceData;
    }

    // Special rule for Speech for this.
    // nDbHLTo_10000 : "Sentence intensity re: 0dB HL. (16-bit signed; value = actual * 10)"
    // Note that, contrary to standard behavior, wDoubleNaN is a valid intensity in this context
    private double GetIntensity( short intensity )
    {
      if( intensity == short.MinValue + 1 )
      {
        return double.NaN;
      }

      return intensity / 10.0;
    }

    /// <summary>
    /// Discrimination in noise is filed as DL; RESERVED2 and any unknown type fall back to SDT, so
    /// such sentence lists can still match SDT tests.
    /// </summary>
    private SpeechTestType GetSpeechTestType( SpeechMeasurementType speechMeasurementType )
    {
      switch( speechMeasurementType )
      {
        case SpeechMeasurementType.TSpeechMCL:
          return SpeechTestType.MCL;
        case SpeechMeasurementType.TSpeechSRT:
          return SpeechTestType.SRT;
        case SpeechMeasurementType.TSpeechSDT:
          return SpeechTestType.SDT;
        case SpeechMeasurementType.TSpeechUCL:
          return SpeechTestType.UCL;
        case SpeechMeasurementType.TSpeechDiscriminationInNoise:
          return SpeechTestType.DL;
        case SpeechMeasurementType.TSpeechMeasurementTypeRESERVED2:
        default:
          return SpeechTestType.SDT;
      }
    }

    private double ParseSignalNoiseRation( short snr )
    {
      return NoahConvert.ToDouble( snr );
    }
    /// <summary>
    /// Without notes _device stays null; with notes, a calibration date that fails IsValid is
    /// stored as null rather than passed through.
    /// </summary>
    private void ParseSpeechNotes( TMeasurementNotes toneNotes )
    {
      if( toneNotes != null )
      {
        DateTime? tempTimeOfLastCalibration;
        if( !toneNotes.DateOfLastCalibration.IsValid() )
        {
          tempTimeOfLastCalibration = null;
        }
        else
        {
          tempTimeOfLastCalibration = toneNotes.DateOfLastCalibration.DateAndTime;
        }

        _device = new AudiometricDevice( toneNotes.MakeModel , toneNotes.SerialNo , tempTimeOfLastCalibration );
      }
    }

    /// <summary>
    /// Passes both channel intensities and the stimulus flag, leaving ParserHelpers to take the
    /// masking level from the non-stimulus channel.
    /// </summary>
    public static Intensity GetMaskingIntensity( TSpeechPoint point , TdBWeighting weighting , bool channel1IsStimulus )
    {
      return ParserHelpers.GetMaskingIntensity( point.Intensity1 , point.Intensity2 , weighting , channel1IsStimulus );
    }

    /// <summary>
    /// Counterpart of GetMaskingIntensity: the same inputs go to ParserHelpers.GetIntensity, which
    /// picks the stimulus channel's level.
    /// </summary>
    public static Intensity GetSignalIntensity( TSpeechPoint point , TdBWeighting weighting , bool channel1IsStimulus )
    {
      return ParserHelpers.GetIntensity( point.Intensity1 , point.Intensity2 , weighting , channel1IsStimulus );
    }

    /// <summary>
    /// Counts only presented sentences; a presented one is fully correct when its total is positive
    /// and its score equals that total. Example: 4 presented, 3 with ScoreCount equal to TotalCount
    /// gives 3 / 4 * 100 = 75.0, rounded to one decimal. No sentence list, nothing presented, or no
    /// fully correct sentence all give NaN.
    /// </summary>
    private double CalculateAllCorrectScore( SpeechSentence speechSentence )
    {
      var nOfCorrectSentenences = 0.0;
      var nOfpresentedSentenences = 0.0;
      if( speechSentence != null )
      {
        speechSentence.SentenseList.ToList().ForEach( a =>
                                                      {
                                                        if( a.HasBeenPresented )
                                                        {
                                                          if( a.TotalCount > 0 && a.ScoreCount > 0 && a.TotalCount == a.ScoreCount )
                                                          {
                                                            nOfCorrectSentenences++;
                                                          }

                                                          nOfpresentedSentenences++;
                                                        }
                                                      } );

        if( nOfCorrectSentenences > 0 && nOfpresentedSentenences > 0 )
        {
          return System.Math.Round( ( nOfCorrectSentenences / nOfpresentedSentenences ) * 100 , 1 );
        }
      }

      return double.NaN;
    }

    /// <summary>
    /// A sentence list as read from the session, kept inside the parser; lookups match on Ear,
    /// Index, Aid and SpeechTestType, and only the names and entries reach the result.
    /// </summary>
    internal class InternalSpeechSentence
    {
      public SpeechTestType SpeechTestType { get; set; }
      public Ears Ear { get; set; }
      public Aid Aid { get; set; }
      public double Intensity1 { get; set; }
      public int Index { get; set; }
      public string MaterialName { get; set; }
      public string WordListName { get; set; }
      public IEnumerable<SpeechSentenceData> SentenseList { get; set; }

      public InternalSpeechSentence(
        SpeechTestType speechTestType ,
        Ears ear ,
        Aid aid ,
        double intensity1 ,
        string materialName ,
        string wordListName ,
        int index ,
        IEnumerable<SpeechSentenceData> sentenseList )
      {
        SpeechTestType = speechTestType;
        Ear = ear;
        Aid = aid;
        Intensity1 = intensity1;
        MaterialName = materialName;
        WordListName = wordListName;
        Index = index;
        SentenseList = sentenseList;
      }
    }
  }
}
