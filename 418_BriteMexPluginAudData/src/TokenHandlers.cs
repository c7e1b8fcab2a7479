/*
 * Turns device tokens and replies, each arriving as a call with integer or string fields, into
 * shared audiometer state, and raises events so listeners can read that state. Live tokens update
 * measCond, tonePoint, speechPoint and sharedMembers. SIG decides which device channel carries the
 * stimulus, and IDB, MOD, INT, TRA and VUD read that choice so that slot 1 always holds the
 * stimulus. TRA keeps its raw arguments so SIG can run it again after a channel change. The Reply
 * methods unpack fixed-size triples into per-ear audiogram curves, sort them into AudCurve,
 * UCLCurve and MCLCurve, and raise GotDataReply.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

#endregion

namespace BriteMex.Plugin.Aud.Data
{
  /// <summary>
  /// Handlers overwrite the same measCond, tonePoint, speechPoint and audiogram objects in place
  /// rather than creating new ones, so a listener that keeps a reference also sees later changes.
  /// </summary>
  public class TokenHandlers
  {
    /// <summary>
    /// One decoded triple from a reply array: stimulus level, masking level and a StatusFlags word.
    /// Both levels are divided by 10 with integer division, which truncates toward zero, so 455
    /// gives 45 and -55 gives -5.
    /// </summary>
    internal class DataPoint
    {
      internal DataPoint(int i1, int i2, int i3)
      {
        stimulusLevel = i1/10;
        maskingLevel = i2/10;
        flags = (StatusFlags) i3;
      }

      public int StimulusLevel
      {
        get { return stimulusLevel; }
      }

      public int MaskingLevel
      {
        get { return maskingLevel; }
      }

      public StatusFlags Flags
      {
        get { return flags; }
      }

      private readonly int stimulusLevel;
      private readonly int maskingLevel;
      private readonly StatusFlags flags;
    }

    /// <summary>
    /// Bit layout of the third int in each triple. Bits 0 and 1 mark which levels are valid, bit 2
    /// selects WN over NBN masking, bits 3-4 are reserved, bit 5 marks no response, and bits 6-7
    /// form a two-bit method field (0, 64, 128 or 192). Bit 8 is warble and bit 9 is pulsing. The
    /// zero-valued members only name the cleared state and cannot be tested with &amp;.
    /// </summary>
    internal enum StatusFlags
    {
      /// <summary>
      /// The data stimulus parameters are valid
      /// </summary>
      StimulsValid           = 1 << 0,

      /// <summary>
      /// The masking parameters are valid
      /// </summary>
      MaskingValid           = 1 << 1,

      /// <summary>
      /// The mask is NBN
      /// </summary>
      MaskingTypeNBN         = 0,

      /// <summary>
      /// The mask is WN
      /// </summary>
      MaskingTypeWN          = 1 << 2,

      /// <summary>
      /// Reserved bits b3-b4
      /// </summary>
      ReservedBits           = 0x3 << 3,

      /// <summary>
      /// The level fields should be ignored as the patient did not respond to the measurement
      /// </summary>
      NoResponse             = 1 << 5,

      /// <summary>
      /// The measurement was done manually
      /// </summary>
      ManualMeasured         = 0,

      /// <summary>
      /// The measurement was done using automatic screening
      /// </summary>
      AutoScreening          = 1 << 6,

      /// <summary>
      /// The measurement was done using auto threshold
      /// </summary>
      AutoThreshold          = 2 << 6,

      /// <summary>
      /// The measurement was done using auto threshold, and no result was found
      /// </summary>
      AutoThresholdUnknownResult  = 3 << 6,

      /// <summary>
      /// The stimulus frequency is warble (not pure tone)
      /// </summary>
      Warble                 = 1 << 8,
      /// <summary>
      /// The stimulus is Pulsing (interrupted tone)
      /// </summary>
      Pulsing                 = 1 << 9,
    }

    /// <summary>
    /// ACK sets this to 0 and ERR sets it to the received code; no other handler here changes it.
    /// </summary>
    internal int lastErrorID;
    /// <summary>
    /// Localized message built by ERR; ACK leaves it unchanged.
    /// </summary>
    internal string lastErrorStr;
    /// <summary>
    /// Raw arguments of the last TRA call, kept so SIG can call TRA again after the stimulus
    /// channel or speech mode changes.
    /// </summary>
    internal int lastOutput1;
    internal int lastOutput2;
    /// <summary>
    /// measCond and iMeasCond reference the same object; the interface view is used for reads, as
    /// in OnMeasurementDataChanged.
    /// </summary>
    internal readonly MeasCond measCond;
    internal readonly IMeasCond iMeasCond;
    /// <summary>
    /// tonePoint and iTonePoint are one object seen through two types; IDB writes it and STO
    /// changes it temporarily around events.
    /// </summary>
    internal readonly TonePoint tonePoint;
    internal readonly ITonePoint iTonePoint;
    internal readonly SpeechPoint speechPoint;
    internal readonly SisiPoint sisiPoint;
    internal readonly DLIPoint dliPoint;
    internal readonly MldPoint mldPoint;
    internal readonly InterCom interCom;
    internal readonly StreamingCond streamingCond;
    internal readonly UserDefinedFrequencyRange userDefinedFrequencyRange;
    /// <summary>
    /// Per-ear, per-route audiograms created once in the constructor; each reply handler clears and
    /// refills their Curve and MeasCond.
    /// </summary>
    internal readonly ToneAudiogramData ACL;
    internal readonly ToneAudiogramData ACR;
    internal readonly ToneAudiogramData BCL;
    internal readonly ToneAudiogramData BCR;
    internal readonly ToneAudiogramData UCLL;
    internal readonly ToneAudiogramData UCLR;
    internal readonly ToneAudiogramData MCLL;
    internal readonly ToneAudiogramData MCLR;
    internal readonly ToneAudiogramData FFL;
    internal readonly ToneAudiogramData FFR;
    internal readonly ToneAudiogramData FFBin;
    /// <summary>
    /// Rebuilt on each data reply so that it holds only the audiograms that received at least one
    /// valid point.
    /// </summary>
    internal readonly List<ToneAudiogramData> AudCurve;
    internal readonly List<ToneAudiogramData> MCLCurve;
    internal readonly List<ToneAudiogramData> UCLCurve;
    internal readonly SharedMembers sharedMembers;
    /// <summary>
    /// Divisor for IDB levels: a raw 455 becomes 45 in tonePoint.
    /// </summary>
    private const int dbScale = 10;

    /// <summary>
    /// Sets every audiogram and the live measCond to dBHL on both channels and gives the UCL and
    /// MCL audiograms their test mode. The brand starts as Unknown, which makes CLC ignore client
    /// changes until BRN supplies a known brand.
    /// </summary>
    public TokenHandlers()
    {
      sharedMembers = new SharedMembers();
      sharedMembers.brand = Brands.Unknown;
      sharedMembers.channel1Reverse = false;
      sharedMembers.channel2Reverse = false;
      sharedMembers.measurementPlayState = MeasurementState.NotInitialized;

      measCond = new MeasCond();
      iMeasCond = measCond;

      measCond.dBWeighting1 = TdBWeighting.dBHL;
      measCond.dBWeighting2 = TdBWeighting.dBHL;
      measCond.SpeechMeasurementType = SpeechMeasurementType.SRT;

      tonePoint = new TonePoint();
      iTonePoint = tonePoint;
      speechPoint = new SpeechPoint();
      sisiPoint = new SisiPoint();
      dliPoint = new DLIPoint();
      mldPoint = new MldPoint();
      interCom = new InterCom();
      streamingCond = new StreamingCond();
      userDefinedFrequencyRange = new UserDefinedFrequencyRange();

      ACL = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.ACLeft);
      ACL.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      ACL.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      ACR = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.ACRight);
      ACR.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      ACR.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      BCL = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.BCLeft);
      BCL.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      BCL.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      BCR = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.BCRight);
      BCR.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      BCR.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      UCLL = new ToneAudiogramData(ToneMeasurementType.LevelAudiometry, TSignalOutput.ACLeft);
      UCLL.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      UCLL.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      UCLL.MeasCond.TestMode = AudiometerTestMode.UCL;
      UCLR = new ToneAudiogramData(ToneMeasurementType.LevelAudiometry, TSignalOutput.ACRight);
      UCLR.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      UCLR.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      UCLR.MeasCond.TestMode = AudiometerTestMode.UCL;
      MCLL = new ToneAudiogramData(ToneMeasurementType.MaskingLevel, TSignalOutput.ACLeft);
      MCLL.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      MCLL.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      MCLL.MeasCond.TestMode = AudiometerTestMode.MCL;
      MCLR = new ToneAudiogramData(ToneMeasurementType.MaskingLevel, TSignalOutput.ACRight);
      MCLR.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      MCLR.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      MCLR.MeasCond.TestMode = AudiometerTestMode.MCL;
      FFL = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.LeftEarSpeaker);
      FFL.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      FFL.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      FFR = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.RightEarSpeaker);
      FFR.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      FFR.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      FFBin = new ToneAudiogramData(ToneMeasurementType.ThresholdAudiometry, TSignalOutput.BinauralSpeaker);
      FFBin.MeasCond.dBWeighting1 = TdBWeighting.dBHL;
      FFBin.MeasCond.dBWeighting2 = TdBWeighting.dBHL;
      AudCurve = new List<ToneAudiogramData>();
      MCLCurve = new List<ToneAudiogramData>();
      UCLCurve = new List<ToneAudiogramData>();
    }

    /// <summary>
    /// Device channel carrying the stimulus, chosen by SIG. IDB, MOD, TRA, INT and VUD swap their
    /// two arguments when it is Two, so index 1 in measCond, tonePoint and sharedMembers always
    /// means stimulus.
    /// </summary>
    internal Channel StimulusChannel { get; set; }
    /// <summary>
    /// TRA sets this when one source is routed to both ears; while it is set, IDB keeps only the
    /// first level and blanks the second.
    /// </summary>
    private bool OneChannelBinauralOverride { get; set; }

    /// <summary>
    /// The error code is cleared before notifying, so listeners of GotAcknowledgeReply see
    /// lastErrorID 0.
    /// </summary>
    public void ACK()
    {
      lastErrorID = 0;
      OnGotAcknowledgeReply();
    }

    /// <summary>
    /// Builds the message from the DeviceError format and the resource string keyed ERR plus the
    /// code, so code 200 looks up ERR200. The message is always logged as an error, unlike the
    /// verbose-only traces elsewhere, and then GotErrorReply is raised.
    /// </summary>
    public void ERR(int errorCode)
    {
      lastErrorID = errorCode;
      lastErrorStr = string.Format(DeviceErrors.DeviceError, errorCode, DeviceErrors.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, "ERR{0}", errorCode)));
      OdsTrace.Instance.WriteError(lastErrorStr);
      OnGotErrorReply();
    }

    /// <summary>
    /// Sets both channel frequencies to the same value and notifies only when the stimulus
    /// frequency changes. A repeat of the current Freq1 returns without an event, even if Freq2
    /// held something else.
    /// </summary>
    public void FHZ(int frequency)
    {
      if (tonePoint.Freq1 == (short)frequency)
        return;
      tonePoint.Freq1 = (short)frequency;
      tonePoint.Freq2 = (short)frequency;

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Frequency=" + frequency.ToString(CultureInfo.InvariantCulture));
      OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Converts two raw levels into tonePoint intensities divided by dbScale, treating -10 as no
    /// level, which is stored as -32767. For example, level1 455 and level2 -10 on channel One give
    /// Intensity1 45 and Intensity2 -32767.
    /// </summary>
    public void IDB(int level1, int level2)
    {
      // The previous values are captured so the test at the end can skip both the speechPoint copy
      // and the event.
      short oldLevel1 = tonePoint.Intensity1.Value;
      short oldLevel2 = tonePoint.Intensity2.Value;
      // -10 becomes the -10000 sentinel before the range check, so it never counts as out of
      // range.
      if (level1 == -10)
        level1 = -10000;
      if (level2 == -10)
        level2 = -10000;

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Intensity (ch1,ch2) =" + level1.ToString(CultureInfo.InvariantCulture) + ","+ level2.ToString(CultureInfo.InvariantCulture));
      // Levels outside -4500..15000, other than the sentinel, call ERR(200) and raise its error
      // event, but execution continues and the values are still stored below.
      if (((level1 != -10000) && ((level1 > 15000) || (level1 < -4500))) || ((level2 != -10000) && ((level2 > 15000) || (level2 <- 4500))))
        ERR(200);

      // When one source plays to both ears, only level1 is used and masking is blanked, matching
      // the decision TRA made.
      if (OneChannelBinauralOverride)
      {
        tonePoint.Intensity1 = level1 == -10000 ? (short)-32767 : (short)(level1/dbScale);
        tonePoint.Intensity2 = (short)-32767;
      }
      else if (StimulusChannel == Channel.Two)
      {
        // The stimulus arrives on device channel 2, so level2 goes to Intensity1 and level1 goes
        // to Intensity2.
        tonePoint.Intensity1 = level2 == -10000 ? (short)-32767 : (short)(level2/dbScale);
        tonePoint.Intensity2 = level1 == -10000 ? (short)-32767 : (short)(level1/dbScale);
      }
      else
      {
        tonePoint.Intensity1 = level1 == -10000 ? (short)-32767 : (short)(level1/dbScale);
        tonePoint.Intensity2 = level2 == -10000 ? (short)-32767 : (short)(level2/dbScale);
      }

      // Returning here means unchanged levels raise no event and leave speechPoint as it was.
      if ((oldLevel1 == tonePoint.Intensity1) && (oldLevel2 == tonePoint.Intensity2))
        return;

      // speechPoint mirrors the tone intensities so that speech measurements use the same levels.
      speechPoint.Intensity1 = tonePoint.Intensity1;
      speechPoint.Intensity2 = tonePoint.Intensity2;

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Intensity (stimulus,masking) =" + tonePoint.Intensity1.Value.ToString(CultureInfo.InvariantCulture) + "," + tonePoint.Intensity2.Value.ToString(CultureInfo.InvariantCulture));
      OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Membership test against one of the static input-code tables at the end of the class.
    /// </summary>
    private bool isType(int[] types, int type)
    {
      return Array.IndexOf(types, type) >= 0;
    }

    private bool isSpeechInput(int input)
    {
      return isType(speechInputs, input);
    }

    private bool isMicInput(int input)
    {
      return isType(micInputs, input);
    }

    private bool isCdInput(int input)
    {
      return isType(cdInputs, input);
    }

    /// <summary>
    /// Codes 0, 1 and 5-8 count as stimulus; any other code, such as 2, counts as non-stimulus when
    /// the channel is chosen.
    /// </summary>
    private bool isStimulus(int input)
    {
      return isType(stimulusInputs, input);
    }


    // Signal type: 0 = NBN,
    //              1 = PT,
    //              2 = WB,
    //              4 = FT,
    //              30 = in BIN link by automatic measurement method
    public void SIG(int input1, int input2)
    {
      // Maps two raw input codes to signal types and decides which device channel carries the
      // stimulus; in1 and in2 are used only for tracing. The order of the tests matters: the mixed
      // mic+CD case must come first, and the identical-speech case must come before the both-mic
      // or both-CD case, which would otherwise also match it.
      var in1 = (SignalType)input1;
      var in2 = (SignalType)input2;
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Signal type (ch1,ch2) =" + in1 + ", " + in2);

      // Channel One is the default when no rule below picks channel Two.
      var stimulusChannel = Channel.One;
      var one = input1;
      var two = input2;
      bool toneToSpeechReset = false;
      // Code 10 maps to TSignalType.Unknown in both slots, and channel One is kept.
      if (((isMicInput(input1) && isCdInput(input2)) || (isCdInput(input1) && isMicInput(input2))))
      {
        // If a mixed microphone+CD is played at the same time, we are in speech-in-noise (tone->speech) mode
        one = two = 10;
      }
      else if ((isSpeechInput(input1)) && (input1 == input2))
      {
        // If only speech inout on both channels, it is the only way speech can be placed on channel 1
        toneToSpeechReset = true;
        // Forcing a TRA run lets TRA's single-source check see the new signal types, for example
        // MIC 1 on both channels.
        stimulusChannel = Channel.One;
      }
      else if ((isMicInput(input1) && (isMicInput(input2))) || (isCdInput(input1) && isCdInput(input2)))
      {
        // For two different mic inputs or two different CD inputs, the lower code is the stimulus,
        // so input1 8 (MIC 2) with input2 7 (MIC 1) selects channel Two.
        if (input2 < input1)
          stimulusChannel = Channel.Two;
      }
      else if (isStimulus(input2) && isStimulus(input1) == false)
      {
        // Swap channels if stimulus is on channel 2
        stimulusChannel = Channel.Two;
      }

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
      {
        // A stimulus on both channels is only reported in the trace; the logic above still picks a
        // single stimulus channel.
        if (isStimulus(input1) && isStimulus(input2))
          OdsTrace.Instance.WriteInfo("Stimulus channels: Both");
        else if (stimulusChannel == Channel.Two)
          OdsTrace.Instance.WriteInfo("Stimulus channel: 2");
        else
          OdsTrace.Instance.WriteInfo("Stimulus channel: 1");
        
      }

      // From here on, one holds the stimulus code and two holds the masking code.
      if (stimulusChannel == Channel.Two)
      {
        one = input2;
        two = input1;
      }

      // A channel change also triggers the TRA run, because TRA's ear mapping depends on which
      // argument is the stimulus.
      if (stimulusChannel != StimulusChannel)
        toneToSpeechReset = true;

      this.StimulusChannel = stimulusChannel;
      // Reset first so that only CD and MIC codes leave a channel number; every other code keeps
      // -32767.
      measCond.InputChannelNo1 = -32767;
      measCond.InputChannelNo2 = -32767;
      // The code-to-type mapping is the same for both slots: 0 gives PT, 1 WB, 2 NBN, 3 WN, 4 FT,
      // 5-6 CD, 7-8 MIC, 10 Unknown, and every other code NotSelected.
      switch (one)
      {
        case 0: // NBN
          measCond.SignalType1 = TSignalType.PT;
          break;
        case 1: // PT
          measCond.SignalType1 = TSignalType.WB;
          break;
        case 2: // WB
          measCond.SignalType1 = TSignalType.NBN;
          break;
        case 3: // BT
          measCond.SignalType1 = TSignalType.WN;
          break;
        case 4: // FT
          measCond.SignalType1 = TSignalType.FT;
          break;
        case 5: // CD 1
          measCond.SignalType1 = TSignalType.CD;
          measCond.InputChannelNo1 = 1;
          break;
        case 6: // CD 2
          measCond.SignalType1 = TSignalType.CD;
          measCond.InputChannelNo1 = 2;
          break;
        case 7: // MIC 1
          measCond.SignalType1 = TSignalType.MIC;
          measCond.InputChannelNo1 = 1;
          break;
        case 8: // MIC 2
          measCond.SignalType1 = TSignalType.MIC;
          measCond.InputChannelNo1 = 2;
          break;
        case 9: // Speech (internal)
          measCond.SignalType1 = TSignalType.NotSelected;
          break;
        case 10: // Speech
          measCond.SignalType1 = TSignalType.Unknown;
          break;
        case 20: // Spontaneous Otoacoustic Emission Otoacoustic Emissions
        case 21: // Distortion Product Otoacoustic Emission
        case 22: // Transient Evoked Otoacoustic Emission
        case 23: // Stimulus Frequency Otoacoustic Emission
          measCond.SignalType1 = TSignalType.NotSelected;
          break;
        default:
          measCond.SignalType1 = TSignalType.NotSelected;
          break;
      }

      switch (two)
      {
        case 0: // NBN
          measCond.SignalType2 = TSignalType.PT;
          break;
        case 1: // PT
          measCond.SignalType2 = TSignalType.WB;
          break;
        case 2: // WB
          measCond.SignalType2 = TSignalType.NBN;
          break;
        case 3: // BT
          measCond.SignalType2 = TSignalType.WN;
          break;
        case 4: // FT
          measCond.SignalType2 = TSignalType.FT;
          break;
        case 5: // CD 1
          measCond.SignalType2 = TSignalType.CD;
          measCond.InputChannelNo2 = 1;
          break;
        case 6: // CD 2
          measCond.SignalType2 = TSignalType.CD;
          measCond.InputChannelNo2 = 2;
          break;
        case 7: // MIC 1
          measCond.SignalType2 = TSignalType.MIC;
          measCond.InputChannelNo2 = 1;
          break;
        case 8: // MIC 2
          measCond.SignalType2 = TSignalType.MIC;
          measCond.InputChannelNo2 = 2;
          break;
        case 9: // Speech (internal)
          measCond.SignalType2 = TSignalType.NotSelected;
          break;
        case 10: // Speech
          measCond.SignalType2 = TSignalType.Unknown;
          break;
        case 20: // Spontaneous Otoacoustic Emission Otoacoustic Emissions
        case 21: // Distortion Product Otoacoustic Emission
        case 22: // Transient Evoked Otoacoustic Emission
        case 23: // Stimulus Frequency Otoacoustic Emission
          measCond.SignalType2 = TSignalType.NotSelected;
          break;
        default:
          measCond.SignalType2 = TSignalType.NotSelected;
          break;
      }

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
      {
        OdsTrace.Instance.WriteInfo("Signal type stimulus/Stim1: " + measCond.SignalType1 + ", channel " + measCond.InputChannelNo1);
        OdsTrace.Instance.WriteInfo("Signal type masking/Stim2 : " + measCond.SignalType2 + ", channel " + measCond.InputChannelNo2);
      }

      // TRA raises MeasurementSettingsChanged itself, so this branch keeps SIG to one event per
      // call.
      if (toneToSpeechReset)
      {
        if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
          OdsTrace.Instance.WriteInfo("Internal TRA");
        TRA(lastOutput1, lastOutput2);
      }
      else
        OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Maps modulation codes with the same stimulus-first swap as IDB: 0 and 6 give CONT, 1-2 PULS,
    /// 4-5 WARB, 7-8 Mix, and any other code, including 3, gives Unknown. Both rates of a mode
    /// collapse to one type, so a change of rate alone raises no event.
    /// </summary>
    public void MOD(int modulation1, int modulation2)
    {
      var oldPresent1 = measCond.PresentType1;
      var oldPresent2 = measCond.PresentType2;

      int temp1 = StimulusChannel == Channel.Two ? modulation2 : modulation1;
      int temp2 = StimulusChannel == Channel.Two ? modulation1 : modulation2;


      switch (temp1)
      {
        case 0: // CONT
          measCond.PresentType1 = TPresentType.CONT;
          break;
        case 1: // PULS (2.5 Hz)	
        case 2: // PULS (5 Hz)
          measCond.PresentType1 = TPresentType.PULS;
          break;
        case 4: // WARB (2.5Hz)
        case 5: // WARB (5Hz)
          measCond.PresentType1 = TPresentType.WARB;
          break;
        case 6: // CW
          measCond.PresentType1 = TPresentType.CONT;
          break;
        case 7: // MIX 22.5 Hz
        case 8: // MIX 5 Hz
          measCond.PresentType1 = TPresentType.Mix;
          break;
        default:
          measCond.PresentType1 = TPresentType.Unknown;
          break;
      }

      switch (temp2)
      {
        case 0: // CONT
          measCond.PresentType2 = TPresentType.CONT;
          break;
        case 1: // PULS (2.5 Hz)	
        case 2: // PULS (5 Hz)
          measCond.PresentType2 = TPresentType.PULS;
          break;
        case 4: // WARB (2.5Hz)
        case 5: // WARB (5Hz)
          measCond.PresentType2 = TPresentType.WARB;
          break;
        case 6: // CW
          measCond.PresentType2 = TPresentType.CONT;
          break;
        case 7: // MIX 22.5 Hz
        case 8: // MIX 5 Hz
          measCond.PresentType2 = TPresentType.Mix;
          break;
        default:
          measCond.PresentType2 = TPresentType.Unknown;
          break;
      }

      if ((oldPresent1 == measCond.PresentType1) && (oldPresent2 == measCond.PresentType2))
        return;

      OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Stores the transducer code for each route without raising an event. TRA builds its lookup
    /// table from these values and CDA reads ACTransducer, so RTR has to arrive first for those
    /// handlers to use current values.
    /// </summary>
    public void RTR(int transducerAC, int transducerSP, int transducerFF, int transducerBC)
    {
      sharedMembers.ACTransducer = (Transducer)transducerAC;
      sharedMembers.SPTransducer = (Transducer)transducerSP;
      sharedMembers.FFTransducer = (Transducer)transducerFF;
      sharedMembers.BCTransducer = (Transducer)transducerBC;

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Transducers available (AC, SP, FF, BC): " + sharedMembers.ACTransducer + ", " + sharedMembers.SPTransducer + ", " + sharedMembers.FFTransducer + ", " + sharedMembers.BCTransducer);
    }

    /// <summary>
    /// Fills in the transducer type, description and output routing of measCond for one stimulus
    /// and one masking transducer. A side of Right picks the right-ear output, Both picks the
    /// binaural one, and any other side (Left or None) picks the left-ear output. The stimulus
    /// switch rewrites TransDescr and the masking switch appends to it, so HDA200 with B71 masking
    /// gives "HDA-200[B71]".
    /// </summary>
    internal static void SetTransducer(MeasCond measCond, EarStates stimulusSide, EarStates maskingSide, Transducer stimulusTransducer, Transducer maskingTransducer)
    {
      switch (stimulusTransducer)
      {
        case Transducer.NotSelected:
          measCond.TransType1 = TTransType.NotSelected;
          measCond.TransDescr = "-";
          measCond.SignalOutput1 = TSignalOutput.NotSelected;
          break;
        case Transducer.HDA200:
          measCond.TransType1 = TTransType.HDA200;
          measCond.TransDescr = "HDA-200";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.ACRight : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.TDH39:
          measCond.TransType1 = TTransType.TDH39;
          measCond.TransDescr = "TDH-39";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.ACRight : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.EarTone:
          measCond.TransType1 = TTransType.EarTone;
          measCond.TransDescr = "ER-3A";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.RightEarInsert : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralInsert : TSignalOutput.LeftEarInsert));
          break;
        case Transducer.B71:
          measCond.TransType1 = TTransType.B71BC;
          measCond.TransDescr = "B71";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.BCRight : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralBC : TSignalOutput.BCLeft));
          break;
        case Transducer.SPEAKERS:
          // Speakers have no TTransType of their own and are reported as Unknown; only TransDescr
          // and SignalOutput1 tell them apart.
          measCond.TransType1 = TTransType.Unknown;
          measCond.TransDescr = "Speaker";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.RightEarSpeaker : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralSpeaker : TSignalOutput.LeftEarSpeaker));
          break;
        case Transducer.AdditionalACorSP:
          measCond.TransType1 = TTransType.Custom;
          measCond.TransDescr = "Custom";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.ACRight : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.AdditionalBC:
          measCond.TransType1 = TTransType.B72BC;
          measCond.TransDescr = "B72";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.BCRight : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralBC : TSignalOutput.BCLeft));
          break;
        case Transducer.MonoEarTone:
          measCond.TransType1 = TTransType.EarTone;
          measCond.TransDescr = "ER-3A";
          measCond.SignalOutput1 = (stimulusSide == EarStates.Right ? TSignalOutput.RightEarInsert : (stimulusSide == EarStates.Both ? TSignalOutput.BinauralInsert : TSignalOutput.LeftEarInsert));
          break;
        default:
          measCond.TransType1 = TTransType.Unknown;
          measCond.TransDescr = "Unknown";
          measCond.SignalOutput1 = TSignalOutput.NotSelected;
          break;
      }

      // NotSelected masking appends nothing to TransDescr. InsertPhoneSelection is written only
      // for the two insert cases, so every other case keeps the value measCond already held.
      switch (maskingTransducer)
      {
        case Transducer.NotSelected:
          measCond.TransType2 = TTransType.NotSelected;
          measCond.SignalOutput2 = TSignalOutput.NotSelected;
          break;
        case Transducer.HDA200:
          measCond.TransType2 = TTransType.HDA200;
          measCond.TransDescr += "[HDA-200]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.ACRight : (maskingSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.TDH39:
          measCond.TransType2 = TTransType.TDH39;
          measCond.TransDescr += "[TDH-39]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.ACRight : (maskingSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.EarTone:
          measCond.TransType2 = TTransType.EarTone;
          measCond.TransDescr += "[ER-3A]";
          measCond.InsertPhoneSelection = InsertPhoneSelection.Insert;
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.RightEarInsert : (maskingSide == EarStates.Both ? TSignalOutput.BinauralInsert : TSignalOutput.LeftEarInsert));
          break;
        case Transducer.B71:
          measCond.TransType2 = TTransType.B71BC;
          measCond.TransDescr += "[B71]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.BCRight : (maskingSide == EarStates.Both ? TSignalOutput.BinauralBC : TSignalOutput.BCLeft));
          break;
        case Transducer.SPEAKERS:
          measCond.TransType2 = TTransType.Unknown;
          measCond.TransDescr += "[Speaker]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.RightEarSpeaker : (maskingSide == EarStates.Both ? TSignalOutput.BinauralSpeaker : TSignalOutput.LeftEarSpeaker));
          break;
        case Transducer.AdditionalACorSP:
          measCond.TransType2 = TTransType.Custom;
          measCond.TransDescr += "[Custom]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.ACRight : (maskingSide == EarStates.Both ? TSignalOutput.BinauralAC : TSignalOutput.ACLeft));
          break;
        case Transducer.AdditionalBC:
          measCond.TransType2 = TTransType.B72BC;
          measCond.TransDescr += "[B72]";
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.BCRight : (maskingSide == EarStates.Both ? TSignalOutput.BinauralBC : TSignalOutput.BCLeft));
          break;
        case Transducer.MonoEarTone:
          measCond.TransType2 = TTransType.EarTone;
          measCond.TransDescr += "[ER-3A]";
          measCond.InsertPhoneSelection = InsertPhoneSelection.MonoInsert;
          measCond.SignalOutput2 = (maskingSide == EarStates.Right ? TSignalOutput.RightEarInsert : (maskingSide == EarStates.Both ? TSignalOutput.BinauralInsert : TSignalOutput.LeftEarInsert));
          break;
        // Unlike the stimulus default, an unknown masking transducer sets SignalOutput2 to Unknown
        // rather than NotSelected.
        default:
          measCond.TransType2 = TTransType.Unknown;
          measCond.TransDescr += "[Unknown]";
          measCond.SignalOutput2 = TSignalOutput.Unknown;
          break;
      }
    }

    /// <summary>
    /// Resolves two raw output codes into ears and transducers for stimulus and masking, then
    /// always raises MeasurementSettingsChanged. It depends on StimulusChannel and the signal types
    /// set by SIG, and on the transducers stored by RTR.
    /// </summary>
    public void TRA(int signalOutput1, int signalOutput2)
    {
      // These are stored before any processing so SIG can replay the same arguments later.
      lastOutput1 = signalOutput1;
      lastOutput2 = signalOutput2;

      var temp1 = (SignalOutput)signalOutput1;
      var temp2 = (SignalOutput)signalOutput2;
      // Lookup table indexed by the output code after remapping: positions 0, 1 and 7 use the AC
      // transducer, 2 and 8 the BC transducer, 5 and 6 the sum of the SP and FF codes, 3, 4 and 9
      // Unknown, and 10 NotSelected. It is rebuilt on each call, so it reflects the latest RTR.
      var transducers = new[]
        {
          sharedMembers.ACTransducer, sharedMembers.ACTransducer, sharedMembers.BCTransducer, Transducer.Unknown, Transducer.Unknown,
          (Transducer)((int)sharedMembers.SPTransducer + (int)sharedMembers.FFTransducer), (Transducer)((int)sharedMembers.SPTransducer + (int)sharedMembers.FFTransducer), sharedMembers.ACTransducer, sharedMembers.BCTransducer, Transducer.Unknown, Transducer.NotSelected
        };
      
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Transducer (ch1, ch2)=" + temp1 + "," + temp2);

      
      // Remap transducers 10->-1 as we do not have enough bits in the bitmap.
      if (temp2 == SignalOutput.NotSelected)
        temp2 = SignalOutput.NotSelectedRemapped;
      if (temp1 == SignalOutput.NotSelected)
        temp1 = SignalOutput.NotSelectedRemapped;

      // Codes outside -1..10 become Unknown before the table lookup below.
      if ((int)temp1 > 10 || (int)temp1 < -1)
        temp1 = SignalOutput.Unknown;
      if ((int)temp2 > 10 || (int)temp2 < -1)
        temp2 = SignalOutput.Unknown;

      
      var stimulusSide = EarStates.None;
      var maskingSide = EarStates.None;

      // Channel 1 is always the stimulus channel. Swap if needed.
      SignalOutput stimulus;
      SignalOutput masking;
      
      // Stimulus-first swap, the same as in IDB and MOD.
      if (StimulusChannel == Channel.Two)
      {
        stimulus = temp2;
        masking = temp1;
      }
      else
      {
        stimulus = temp1;
        masking = temp2;
      }


      // Only the AC and SP/FF outputs name an ear. A stimulus on one ear defaults masking to the
      // opposite ear, and the masking switch below may override that.
      switch (stimulus)
      {
        case SignalOutput.ACLeft:
          stimulusSide = EarStates.Left;
          maskingSide = EarStates.Right;
          break;
        case SignalOutput.ACRight:
          stimulusSide = EarStates.Right;
          maskingSide = EarStates.Left;
          break;
        case SignalOutput.SPorFFLeft:
          stimulusSide = EarStates.Left;
          maskingSide = EarStates.Right;
          break;
        case SignalOutput.SPorFFRight:
          stimulusSide = EarStates.Right;
          maskingSide = EarStates.Left;
          break;
      }
      
      switch (masking)
      {
        case SignalOutput.ACLeft:
          maskingSide = EarStates.Left;
          break;
        case SignalOutput.ACRight:
          maskingSide = EarStates.Right;
          break;
        case SignalOutput.SPorFFLeft:
          maskingSide = EarStates.Left;
          break;
        case SignalOutput.SPorFFRight:
          maskingSide = EarStates.Right;
          break;
      }
      
      // Use the ear opposite the masking if no stimulus side was found
      if (stimulusSide == EarStates.None)
      {
        // An output not listed above with ACRight masking has no ear of its own, so masking Right
        // gives a Left stimulus. With no ear on either side, the stimulus falls to Left.
        if (maskingSide == EarStates.Left)
          stimulusSide = EarStates.Right;
        else
          stimulusSide = EarStates.Left;
      }

      // Reset on every call so an earlier single-source state does not carry over into IDB.
      OneChannelBinauralOverride = false;
      // The same signal type other than NBN, PT or WB, on the same input number, aimed at two
      // different ears is treated as one source played binaurally. Examples are MIC 1 on both
      // channels, or the mixed mic+CD case where both slots are Unknown with input -32767. Masking
      // is then dropped and both sides become Both.
      if (measCond.SignalType1 == measCond.SignalType2 && measCond.SignalType1 != TSignalType.NBN && measCond.SignalType1 != TSignalType.PT && measCond.SignalType1 != TSignalType.WB
        && measCond.InputChannelNo1 == measCond.InputChannelNo2 && stimulusSide != maskingSide)
      {
        OneChannelBinauralOverride = true;
        masking = SignalOutput.NotSelectedRemapped;
        maskingSide = EarStates.Both;
        stimulusSide = EarStates.Both;
      }

      // The lookup uses the remapped codes; with Both on each side, SetTransducer picks the
      // binaural outputs.
      SetTransducer(measCond, stimulusSide, maskingSide, transducers[(int)stimulus], transducers[(int)masking]);
      // A binaural stimulus output leaves no separate masking output.
      if (MeasCondHelper.IsBinaural(measCond.SignalOutput1.Value))
        measCond.SignalOutput2 = TSignalOutput.NotSelected;


      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
      {
        OdsTrace.Instance.WriteInfo("Signal output1: " + measCond.SignalOutput1);
        OdsTrace.Instance.WriteInfo("Signal output2: " + measCond.SignalOutput2);
        OdsTrace.Instance.WriteInfo("Transducer Type1: " + measCond.TransType1);
        OdsTrace.Instance.WriteInfo("Transducer Type2: " + measCond.TransType2);
      }
      OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Unknown brand codes are normalised to Brands.Unknown, which keeps CLC ignoring client
    /// changes. Brand logging does not depend on the trace level.
    /// </summary>
    public void BRN(int brandId)
    {
      sharedMembers.brand = (Brands)brandId;
      switch (sharedMembers.brand)
      {
        case Brands.Da65:
          sharedMembers.brandStr = "DA65";
          OdsTrace.Instance.WriteInfo("Device brand: DA65");
          break;
        case Brands.Sd28:
          sharedMembers.brandStr = Resources.Audiometer;
          OdsTrace.Instance.WriteInfo("Device brand: SD28/AU300");
          break;
        case Brands.Itera:
          sharedMembers.brandStr = Resources.Audiometer;
          OdsTrace.Instance.WriteInfo("Device brand: Itera/ME65/AE2");
          break;
        case Brands.IteraII:
          sharedMembers.brandStr = "Itera II";
          OdsTrace.Instance.WriteInfo("Device brand: Itera II");
          break;
        case Brands.Xeta:
          sharedMembers.brandStr = "Xeta";
          OdsTrace.Instance.WriteInfo("Device brand: Xeta");
          break;
        default:
          sharedMembers.brand = Brands.Unknown;
          sharedMembers.brandStr = "Unknown";
          OdsTrace.Instance.WriteError("Device brand: Unknown");
          break;
      }
    }

    /// <summary>
    /// Minor is padded to two digits, so 2 and 5 give 2.05.
    /// </summary>
    public void VER(int major, int minor)
    {
      sharedMembers.version = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}", major, minor);
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Device version: " + sharedMembers.version);
    }

    /// <summary>
    /// CDA later writes this value into both transducer records as a string.
    /// </summary>
    public void SER(int serialNumber)
    {
      sharedMembers.serialNo = serialNumber;
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Device SN: " + serialNumber.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Only the value 1 means on; any other value, such as 2, means off. The arguments are swapped
    /// by StimulusChannel, and the event is raised only on a change.
    /// </summary>
    public void INT(int stimulusOn1, int stimulusOn2)
    {
      var stimulus1 = sharedMembers.channel1On;
      var stimulus2 = sharedMembers.channel2On;
      if (StimulusChannel == Channel.Two)
      {
        sharedMembers.channel1On = 1 == stimulusOn2;
        sharedMembers.channel2On = 1 == stimulusOn1;
      }
      else
      {
        sharedMembers.channel1On = 1 == stimulusOn1;
        sharedMembers.channel2On = 1 == stimulusOn2;
      }

      if ((stimulus1 == sharedMembers.channel1On) && (stimulus2 == sharedMembers.channel2On))
        return;
      OnMeasurementSettingsChanged();
    }

    /// <summary>
    /// Reports a store request by raising MeasurementDataChanged with tonePoint temporarily
    /// altered. Type 0 shows the point as erased (Intensity1 -32767), 2 as NoResponse and 3 as
    /// Unoptainable, and the finally blocks restore the live values even if a listener throws. The
    /// result for type 1 depends on the current test.
    /// </summary>
    public void STO(int storeType)
    {
      if (storeType == 0)
      {
        OdsTrace.Instance.WriteInfo("Erase current point");
        var oldIntensity1 = tonePoint.Intensity1.Value;
        tonePoint.Intensity1 = -32767;
        try
        {
          OnMeasurementDataChanged();
        }
        finally
        {
          tonePoint.Intensity1 = oldIntensity1;
        }
      }
      else if (storeType == 1)
      {
        // In MLD the point is stored as AlwaysResponse only for the event. In Normal, BCL, MCL and
        // UCL the Normal status is kept afterwards. In any other test nothing is stored and
        // nothing is logged.
        if (sharedMembers.testId == AudiometerTestMode.MLD)
        {
          OdsTrace.Instance.WriteInfo("Store current point as always response");
          var oldStatus = tonePoint.Status.Value;
          tonePoint.Status = TPointStatus.AlwaysResponse;
          try
          {
            OnMeasurementDataChanged();
          }
          finally
          {
            tonePoint.Status = oldStatus;
          }
        }
        else if ((sharedMembers.testId == AudiometerTestMode.BCL) || (sharedMembers.testId == AudiometerTestMode.Normal) || (sharedMembers.testId == AudiometerTestMode.MCL) || (sharedMembers.testId == AudiometerTestMode.UCL))
        {
          OdsTrace.Instance.WriteInfo("Store current point as normal");
          tonePoint.Status = TPointStatus.Normal;
          OnMeasurementDataChanged();
        }
      }
      else if (storeType == 2)
      {
        OdsTrace.Instance.WriteInfo("Store current point as no response");
        var oldStatus = tonePoint.Status.Value;
        tonePoint.Status = TPointStatus.NoResponse;
        try
        {
          OnMeasurementDataChanged();
        }
        finally
        {
          tonePoint.Status = oldStatus;
        }
      }
      else if (storeType == 3)
      {
        OdsTrace.Instance.WriteInfo("Store current point as not measurable");
        var oldStatus = tonePoint.Status.Value;
        tonePoint.Status = TPointStatus.Unoptainable;
        try
        {
          OnMeasurementDataChanged();
        }
        finally
        {
          tonePoint.Status = oldStatus;
        }
      }
      else
        OdsTrace.Instance.WriteError("Unknown Store type");
    }

    /// <summary>
    /// Only 1 means the responder is pressed; every other value is passed on as false.
    /// </summary>
    public void PAT(int patientResponderActivated)
    {
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Patient responder =" + patientResponderActivated.ToString(CultureInfo.InvariantCulture));
      OnPatientResponse(patientResponderActivated == 1);
    }

    /// <summary>
    /// Converts raw VU readings to dB relative to 823: 823 gives 0, 8230 gives 10 and 82 gives
    /// about -10. Readings of 0 or less get -500, which avoids taking the log of zero. The channels
    /// are then swapped so that ch1 is the stimulus.
    /// </summary>
    public void VUD(int vu1, int vu2)
    {
      float leftValue = -500;
      float rightValue = -500;
      if (vu1 > 0)
        leftValue = (float)(10 * Math.Log10((double)vu1/823));
      if (vu2 > 0)
        rightValue = (float)(10 * Math.Log10((double)vu2/823));

      float ch1;
      float ch2;
      if (StimulusChannel == Channel.Two)
      {
        ch1 = rightValue;
        ch2 = leftValue;
      }
      else
      {
        ch1 = leftValue;
        ch2 = rightValue;
      }

      OnVuData(ch1, ch2);
    }

    /// <summary>
    /// Builds the last-calibration date and the transducer table. Two-digit years are raised in
    /// steps of 100 until they exceed the current year minus 100, which places them within the
    /// hundred years that end at the current year. A year already in that window, or later, is
    /// kept.
    /// </summary>
    public void CDA(int day, int month, int year)
    {
      var info1Status = TransducerStatus.NotCalibrated;
      while (year <= DateTime.Now.Year - 100)
        year += 100;
      // An impossible date, such as month 13 or day 31 in a 30-day month, falls back to a fixed
      // date and marks the transducer NoTransducer.
      try
      {
        sharedMembers.lastCalibration = new DateTime(year, month, day);
      }
      catch (ArgumentOutOfRangeException)
      {
        sharedMembers.lastCalibration = new DateTime(1900, 01, 01);
        info1Status = TransducerStatus.NoTransducer;
      }
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Last calibration: " + sharedMembers.lastCalibration.ToShortDateString());

      // An AC transducer code of 0 sets the status to OK, overriding both NotCalibrated and the
      // NoTransducer set by a bad date.
      if ((int)sharedMembers.ACTransducer == 0)
        info1Status = TransducerStatus.OK;

      // Cleared first so each call rebuilds the table instead of adding to it.
      sharedMembers.transducerInfo.Clear();

      TTransType transducerType = TTransType.Unknown;
      string tradeMark = "Unknown";
      string tradeModel = "Unknown";
      // Only TDH39, HDA200 and the two insert types are named; any other AC transducer keeps
      // Unknown as its type and names.
      switch (sharedMembers.ACTransducer)
      {
        case Transducer.TDH39:
          transducerType = TTransType.TDH39;
          tradeMark = "TDH39";
          tradeModel = "";
          break;
        case Transducer.HDA200:
          transducerType = TTransType.HDA200;
          tradeMark = "HDA200";
          tradeModel = "";
          break;
        case Transducer.EarTone:
        case Transducer.MonoEarTone:
          transducerType = TTransType.EarTone;
          tradeMark = "Inserts 3A";
          tradeModel = "";
          break;
      }

      // The same description is added under both AirPhone and RightInsert and uses whatever serial
      // SER last stored.
      sharedMembers.transducerInfo.Add(Transducers.AirPhone,
        new TransducerInfo(transducerType, tradeModel, tradeMark, info1Status, 250, 12500, sharedMembers.lastCalibration, false, sharedMembers.serialNo.ToString(), "", 0, 1, 1, 0));

      sharedMembers.transducerInfo.Add(Transducers.RightInsert,
        new TransducerInfo(transducerType, tradeModel, tradeMark, info1Status, 250, 12500, sharedMembers.lastCalibration, false, sharedMembers.serialNo.ToString(), "", 0, 1, 1, 0));
    }

    public void INF(string comment)
    {
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Device info: " + comment);
    }

    public void GAC(string clientId)
    {
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Client added to list: " + clientId);
      // The ID is appended without checking whether it is already present.
      sharedMembers.testedClients.Add(clientId);
    }

    public void CLC(string clientId)
    {
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Client changed: " + clientId);
      // Ignored while the brand is Unknown; otherwise the ID is stored and ClientChanged is
      // raised. ReplyGCC stores an ID without this check or the event.
      if (sharedMembers.brand == Brands.Unknown)
      {
        OdsTrace.Instance.WriteInfo("- Ignored. Brand not initialized");
        return;
      }
      sharedMembers.clientID = clientId;

      OnClientChanged(clientId);
    }

    public void TID(int testId)
    {
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Test changed: " + (AudiometerTestMode)(testId + 1));
      // The raw ID is shifted by one before the cast, so 0 maps to AudiometerTestMode value 1.
      sharedMembers.testId = (AudiometerTestMode)(testId + 1);
      measCond.TestMode = sharedMembers.testId;

      // Normal, BCL and MLD give threshold audiometry, UCL gives level audiometry and MCL gives
      // masking level. Done and any other mode leave the type at 0. The event is raised every
      // time.
      ToneMeasurementType type = 0;
      switch (sharedMembers.testId)
      {
        case AudiometerTestMode.Normal:
          type = ToneMeasurementType.ThresholdAudiometry;
          break;
        case AudiometerTestMode.BCL:
          type = ToneMeasurementType.ThresholdAudiometry;
          break;
        case AudiometerTestMode.MLD:
          type = ToneMeasurementType.ThresholdAudiometry;
          break;
        case AudiometerTestMode.UCL:
          type = ToneMeasurementType.LevelAudiometry;
          break;
        case AudiometerTestMode.MCL:
          type = ToneMeasurementType.MaskingLevel;
          break;
        case AudiometerTestMode.Done:
          break;
        default:
          break;
      }
      measCond.ToneMeasurementType = type;
        
      OnMeasurementSettingsChanged();
    }

    public void MST(int measurementState)
    {
      // Compared with sharedMembers.measurementState, not measurementPlayState; the event is
      // raised only on a change.
      if ((int)sharedMembers.measurementState == measurementState)
        return;

      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Measurement state changed: " + measurementState.ToString(CultureInfo.InvariantCulture));
      sharedMembers.measurementState = (MeasurementState)measurementState;
      OnMeasurementSettingsChanged();
    }

    public void COD(int passCount, int failCount, int totalCount, int percent)
    {
      ISpeechPoint score = speechPoint;
      // Words takes the pass count and Score holds the percentage in hundredths, so 80 becomes
      // 8000.
      speechPoint.Words = (short)passCount;
      speechPoint.Score = (short)(percent * 100);
      sharedMembers.totalWordCount = (short)totalCount;

      // If the pass count does not match the percentage, the percentage is the fail score
      var useFailCounts = (totalCount != 0) && ((passCount * 100 / totalCount) != percent);
      // Pass 20 of 25 with percent 80 matches (2000 / 25 = 80), so Score stays 8000. Percent 20
      // does not match, so it is read as a fail rate and Score becomes 8000. A total of 0 skips
      // the check. The check uses integer division, so pass 1 of 3 matches only percent 33.
      if (useFailCounts)
        speechPoint.Score = (short)((100 - percent) * 100);

      // score views the same speechPoint, so the trace shows the updated Score converted back to a
      // percent.
      if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
        OdsTrace.Instance.WriteInfo("Pass count: " + passCount.ToString(CultureInfo.InvariantCulture) + ", Fail count: " + failCount.ToString(CultureInfo.InvariantCulture) + ", Total count: " + totalCount.ToString(CultureInfo.InvariantCulture) +
          ", Pass Score: " + (score.Score / 100).ToString(CultureInfo.InvariantCulture) + "%, Use fail counts:"+ useFailCounts.ToString(CultureInfo.InvariantCulture));
      OnMeasurementSettingsChanged();
    }

    // This call comes from GCD, and only includes data for one channel (first, one, two???)
    // Because of this we need to assume simple stimulus on one channel, w/ no masking
    // It seems stimulus transducers does not match over here, so we only use the first, and old logic for setting transducer
    public void ReplyGCDOld([ArrayLength(33)] int[] acL, [ArrayLength(33)] int[] bcL, [ArrayLength(33)] int[] acR, [ArrayLength(33)] int[] bcR)
    {
        // Passes the four AC and BC arrays to ReplyGCD with record number 0 and fixed transducer
        // codes.
        ReplyGCD(0, 2, 2, 4, 0, acL, bcL, acR, bcR);
    }

    /// <summary>
    /// Each 33-int array holds 11 triples for the frequencies in freq, in order. The four AC/BC
    /// audiograms are refilled, non-empty ones get their transducers set and are added to AudCurve,
    /// and GotDataReply is raised. The UCL, MCL and FF audiograms are left as they are, but
    /// UCLCurve and MCLCurve are emptied.
    /// </summary>
    public void ReplyGCD(int recordNumber, int acAndUclStimulusTransducer, int acMaskingTransducer, int bcStimulusTransducer, int bcMaskingTransducer, [ArrayLength(33)] int[] acL, [ArrayLength(33)] int[] bcL, [ArrayLength(33)] int[] acR, [ArrayLength(33)] int[] bcR)
    {
      OdsTrace.Instance.WriteInfo("Reply from Get Client Data. Record Number: " + recordNumber.ToString(CultureInfo.InvariantCulture));
      sharedMembers.recordNumber = recordNumber;

      var freq = new short[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
      // audiograms and datas pair by position: the parameters arrive as acL, bcL, acR, bcR but are
      // regrouped here as AC left, AC right, BC left, BC right.
      var audiograms = new[] { ACL, ACR, BCL, BCR };
      var datas = new[] { acL, acR, bcL, bcR };

      for (int i = 0; i < 4; i++)
      {
        var acc = audiograms[i];
        acc.Curve.Clear();
        var tones = acc.Curve;
        var cond = acc.MeasCond;
        // Reset so that a masking type is set only if some point in this array has valid masking.
        cond.SignalType2 = TSignalType.NotSelected;

        for (int j = 0; j < 11; j++)
        {
          // Triple j occupies elements 3j to 3j+2, so j 4 (1000 Hz) uses elements 12, 13 and 14.
          var tmp = new DataPoint(datas[i][j * 3], datas[i][j * 3 + 1], datas[i][j * 3 + 2]);
          // Points without a valid stimulus are skipped, so a triple of zeros adds nothing.
          if ((tmp.Flags & StatusFlags.StimulsValid) != 0)
          {
            var tone = new TonePoint();
            tone.Freq1 = freq[j];
            tone.Intensity1 = (short)tmp.StimulusLevel;

            // Signal and presentation type belong to the whole audiogram, so the last valid point
            // in the array decides them.
            if ((tmp.Flags & StatusFlags.Warble) != 0)
              cond.SignalType1 = TSignalType.WB;
            else
              cond.SignalType1 = TSignalType.PT;

            if ((tmp.Flags & StatusFlags.Pulsing) != 0)
              cond.PresentType1 = TPresentType.PULS;
            else
              cond.PresentType1 = TPresentType.CONT;

            // NoResponse takes priority over the method bits. The AutoScreening test checks bit 6
            // alone, so flags with method 3 << 6 also give AlwaysResponse, while 2 << 6 gives
            // Normal.
            if ((tmp.Flags & StatusFlags.NoResponse) != 0)
              tone.Status = TPointStatus.NoResponse;
            else if ((tmp.Flags & StatusFlags.AutoScreening) != 0)
              tone.Status = TPointStatus.AlwaysResponse;
            else
              tone.Status = TPointStatus.Normal;

            if ((tmp.Flags & StatusFlags.MaskingValid) != 0)
            {
              tone.Freq2 = freq[j];
              tone.Intensity2 = (short)tmp.MaskingLevel;

              if ((tmp.Flags & StatusFlags.MaskingTypeWN) != 0)
                cond.SignalType2 = TSignalType.WN;
              else
                cond.SignalType2 = TSignalType.NBN;
            }
            else
            {
              // -32767 marks an absent frequency and level, the same value IDB stores for no
              // level.
              tone.Freq2 = -32767;
              tone.Intensity2 = -32767;
            }

            // Keyed by stimulus frequency; each frequency appears once per array, and the curve
            // was cleared above.
            tones.Add(tone.Freq1.Value, tone);
          }
        }
      }
      AudCurve.Clear();
      UCLCurve.Clear();
      MCLCurve.Clear();

      // The sides are fixed per audiogram: a left stimulus gets right masking and a right stimulus
      // gets left masking. Audiograms without points stay out of AudCurve.
      if (ACL.Curve.Count > 0)
      {
          SetTransducer(ACL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)acAndUclStimulusTransducer, (Transducer)acMaskingTransducer);
        AudCurve.Add(ACL);
      }

      if (ACR.Curve.Count > 0)
      {
          SetTransducer(ACR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)acAndUclStimulusTransducer, (Transducer)acMaskingTransducer);
        AudCurve.Add(ACR);
      }

      if (BCL.Curve.Count > 0)
      {
          SetTransducer(BCL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)bcStimulusTransducer, (Transducer)bcMaskingTransducer);
        AudCurve.Add(BCL);
      }

      if (BCR.Curve.Count > 0)
      {
          SetTransducer(BCR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)bcStimulusTransducer, (Transducer)bcMaskingTransducer);
        AudCurve.Add(BCR);
      }

      OnGotDataReply();
    }

    public void ReplyGHD216(int acAndUclStimulusTransducer, int acMaskingTransducer, int bcStimulusTransducer, int bcMaskingTransducer, [ArrayLength(51)] int[] acL, [ArrayLength(51)] int[] bcL, [ArrayLength(51)] int[] uclL, [ArrayLength(51)] int[] acR, [ArrayLength(51)] int[] bcR, [ArrayLength(51)] int[] uclR)
    {
        // The MCL and free-field arrays are passed as zero-filled arrays, so their flags lack
        // StimulsValid and those audiograms end up empty. The free-field transducer codes are
        // fixed at 7 and -1.
        ReplyGHD223(acAndUclStimulusTransducer, acMaskingTransducer, bcStimulusTransducer, bcMaskingTransducer, 7, -1, acL, bcL, uclL, new int[51], new int[51], acR, bcR, uclR, new int[51], new int[51]);
    }

    public void ReplyGHD223(int acAndUclStimulusTransducer, int acMaskingTransducer, int bcStimulusTransducer, int bcMaskingTransducer, int ffStimulusTransducer, int ffMaskingTransducer,
      [ArrayLength(51)] int[] acL, [ArrayLength(51)] int[] bcL, [ArrayLength(51)] int[] uclL, [ArrayLength(51)] int[] mclL, [ArrayLength(51)] int[] ffL, [ArrayLength(51)] int[] acR, [ArrayLength(51)] int[] bcR, [ArrayLength(51)] int[] uclR, [ArrayLength(51)] int[] mclR, [ArrayLength(51)] int[] ffR)
    {
      // Zero-filled arrays are passed for both binaural free-field slots, so FFBin gets no points.
      ReplyGHD(acAndUclStimulusTransducer, acMaskingTransducer, bcStimulusTransducer, bcMaskingTransducer, ffStimulusTransducer, ffMaskingTransducer,
        acL, bcL, uclL, mclL, ffL, new int[51], acR, bcR, uclR, mclR, ffR, new int[51]);
    }

    /// <summary>
    /// Decodes the same way as ReplyGCD, but over 17 frequencies (51 ints per array) and 11
    /// audiograms, adding the UCL, MCL and free-field curves.
    /// </summary>
    public void ReplyGHD(int acAndUclStimulusTransducer, int acMaskingTransducer, int bcStimulusTransducer, int bcMaskingTransducer, int ffStimulusTransducer, int ffMaskingTransducer,
      [ArrayLength(51)] int[] acL, [ArrayLength(51)] int[] bcL, [ArrayLength(51)] int[] uclL, [ArrayLength(51)] int[] mclL, [ArrayLength(51)] int[] ffL, [ArrayLength(51)] int[] ffBin, [ArrayLength(51)] int[] acR, [ArrayLength(51)] int[] bcR, [ArrayLength(51)] int[] uclR, [ArrayLength(51)] int[] mclR, [ArrayLength(51)] int[] ffR, [ArrayLength(51)] int[] ffBinDummy)
    {
      OdsTrace.Instance.WriteInfo("Reply from Get Client Data");
      var freq = new short[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000 };
      // audiograms and datas pair by position, regrouping the left-then-right parameter order.
      var audiograms = new[] { ACL, ACR, BCL, BCR, UCLL, UCLR, MCLL, MCLR, FFL, FFR, FFBin };
      var datas = new[] { acL, acR, bcL, bcR, uclL, uclR, mclL, mclR, ffL, ffR, ffBin };

      for (int i = 0; i < 11; i++)
      {
        var cond = audiograms[i].MeasCond;
        var tones = audiograms[i].Curve;
        audiograms[i].Curve.Clear();
        cond.SignalType2 = TSignalType.NotSelected;

        for (int j = 0; j < 17; j++)
        {
          var tmp = new DataPoint(datas[i][j * 3], datas[i][j * 3 + 1], datas[i][j * 3 + 2]);
          if ((tmp.Flags & StatusFlags.StimulsValid) != 0)
          {

            var tone = new TonePoint();
            tone.Freq1 = freq[j];
            tone.Intensity1 = (short)tmp.StimulusLevel;

            if ((tmp.Flags & StatusFlags.Warble) != 0)
              cond.SignalType1 = TSignalType.WB;
            else
              cond.SignalType1 = TSignalType.PT;

            if ((tmp.Flags & StatusFlags.Pulsing) != 0)
              cond.PresentType1 = TPresentType.PULS;
            else
              cond.PresentType1 = TPresentType.CONT;

            if ((tmp.Flags & StatusFlags.NoResponse) != 0)
              tone.Status = TPointStatus.NoResponse;
            else if ((tmp.Flags & StatusFlags.AutoScreening) != 0)
              tone.Status = TPointStatus.AlwaysResponse;
            else
              tone.Status = TPointStatus.Normal;

            if ((tmp.Flags & StatusFlags.MaskingValid) != 0)
            {
              tone.Freq2 = freq[j];
              tone.Intensity2 = (short)tmp.MaskingLevel;

              if ((tmp.Flags & StatusFlags.MaskingTypeWN) != 0)
                cond.SignalType2 = TSignalType.WN;
              else
                cond.SignalType2 = TSignalType.NBN;
            }
            else
            {
              tone.Freq2 = -32767;
              tone.Intensity2 = -32767;
            }

            tones.Add(tone.Freq1.Value, tone);
          }
        }
      }
      AudCurve.Clear();
      MCLCurve.Clear();
      UCLCurve.Clear();

      if (ACL.Curve.Count > 0)
      {
          SetTransducer(ACL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)acAndUclStimulusTransducer, (Transducer)acMaskingTransducer);
        AudCurve.Add(ACL);
      }

      if (ACR.Curve.Count > 0)
      {
          SetTransducer(ACR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)acAndUclStimulusTransducer, (Transducer)acMaskingTransducer);
        AudCurve.Add(ACR);
      }

      if (BCL.Curve.Count > 0)
      {
          SetTransducer(BCL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)bcStimulusTransducer, (Transducer)bcMaskingTransducer);
        AudCurve.Add(BCL);
      }

      if (BCR.Curve.Count > 0)
      {
          SetTransducer(BCR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)bcStimulusTransducer, (Transducer)bcMaskingTransducer);
        AudCurve.Add(BCR);
      }

      // UCL and MCL use the AC stimulus transducer with no masking and go to their own lists; the
      // free-field audiograms join AudCurve.
      if (UCLL.Curve.Count > 0)
      {
          SetTransducer(UCLL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)acAndUclStimulusTransducer, Transducer.NotSelected);
        UCLCurve.Add(UCLL);
      }

      if (UCLR.Curve.Count > 0)
      {
          SetTransducer(UCLR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)acAndUclStimulusTransducer, Transducer.NotSelected);
        UCLCurve.Add(UCLR);
      }

      if (MCLL.Curve.Count > 0)
      {
          SetTransducer(MCLL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)acAndUclStimulusTransducer, Transducer.NotSelected);
        MCLCurve.Add(MCLL);
      }

      if (MCLR.Curve.Count > 0)
      {
          SetTransducer(MCLR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)acAndUclStimulusTransducer, Transducer.NotSelected);
        MCLCurve.Add(MCLR);
      }

      if (FFL.Curve.Count > 0)
      {
          SetTransducer(FFL.MeasCond, EarStates.Left, EarStates.Right, (Transducer)ffStimulusTransducer, (Transducer)ffMaskingTransducer);
        AudCurve.Add(FFL);
      }

      if (FFR.Curve.Count > 0)
      {
          SetTransducer(FFR.MeasCond, EarStates.Right, EarStates.Left, (Transducer)ffStimulusTransducer, (Transducer)ffMaskingTransducer);
        AudCurve.Add(FFR);
      }

      if (FFBin.Curve.Count > 0)
      {
          // The binaural free-field audiogram uses Both on each side, so SetTransducer picks the
          // binaural outputs.
          SetTransducer(FFBin.MeasCond, EarStates.Both, EarStates.Both, (Transducer)ffStimulusTransducer, (Transducer)ffMaskingTransducer);
        AudCurve.Add(FFBin);
      }

      OnGotDataReply();
    }

    public void ReplyBRN(int brandId)
    {
      BRN(brandId);
      OnGotDataReply();
    }

    public void ReplyVER(int version)
    {
      // Splits one number into major and minor parts: 215 gives VER(2, 15), which is shown as
      // 2.15.
      VER(version / 100, version - (version / 100) * 100);
      OnGotDataReply();
    }

    public void ReplySER(int serialNumber)
    {
      SER(serialNumber);
      OnGotDataReply();
    }

    public void ReplyGCC(string clientId)
    {
      // Stores the ID directly, without CLC's brand check and without the ClientChanged event.
      sharedMembers.clientID = clientId;
      OnGotDataReply();
    }

    public void ReplyGCI(string firstName, string lastName)
    {
      sharedMembers.firstName = firstName;
      sharedMembers.lastName = lastName;
      OnGotDataReply();
    }

    /// <summary>
    /// Each On method raises its event only when a handler is attached.
    /// </summary>
    protected void OnGotAcknowledgeReply()
    {
      if (GotAcknowledgeReply != null)
        GotAcknowledgeReply(this, EventArgs.Empty);
    }

    public event EventHandler GotAcknowledgeReply;

    protected void OnGotDataReply()
    {
      if (GotDataReply != null)
        GotDataReply(this, EventArgs.Empty);
    }

    public event EventHandler GotDataReply;

    protected void OnGotErrorReply()
    {
      if (GotErrorReply != null)
        GotErrorReply(this, EventArgs.Empty);
    }

    public event EventHandler GotErrorReply;

    protected void OnMeasurementSettingsChanged()
    {
      if (MeasurementSettingsChanged != null)
        MeasurementSettingsChanged(this, EventArgs.Empty);
    }

    public event EventHandler MeasurementSettingsChanged;

    protected void OnMeasurementDataChanged()
    {
      if (MeasurementDataChanged != null)
      {
        var oldOut = this.iMeasCond.SignalOutput1;
        // Free-field data without masking is reported as BinauralSpeaker: SignalOutput1 is
        // overwritten only for the duration of the handler call and then put back.
        if ((MeasCondHelper.IsFreeField(measCond)) && (!MeasCondHelper.IsMasking(measCond, iTonePoint.Intensity1, iTonePoint.Intensity2)))
        {
          this.measCond.SignalOutput1 = TSignalOutput.BinauralSpeaker;
          MeasurementDataChanged(this, EventArgs.Empty);
          this.measCond.SignalOutput1 = oldOut;
        }
        else
          MeasurementDataChanged(this, EventArgs.Empty);

      }
    }

    public event EventHandler MeasurementDataChanged;

    protected void OnPatientResponse(bool state)
    {
      if (PatientResponse != null)
        PatientResponse(state);
    }

    public event Action<bool> PatientResponse;

    protected void OnClientChanged(string clientId)
    {
      if (ClientChanged != null)
        ClientChanged(clientId);
    }

    public event Action<string> ClientChanged;

    protected void OnVuData(float vuCh1, float vuCh2)
    {
      // The third VuDataEventArgs value is always 0 here.
      if (VuData != null)
        VuData(this, new VuDataEventArgs(vuCh1, vuCh2, 0));
    }

    public event EventHandler<VuDataEventArgs> VuData;

    /// <summary>
    /// Raw input codes used by SIG's helper tests; the numbers match SIG's switch, where 5-6 are CD
    /// and 7-8 are MIC.
    /// </summary>
    private static int[] toneInputs = new[] { 0, 1 };
    private static int[] speechInputs = new[] { 5, 6, 7, 8 };
    private static int[] cdInputs = new[] { 5, 6 };
    private static int[] micInputs = new[] { 7, 8 };
    private static int[] stimulusInputs = new[] { 0, 1, 5, 6, 7, 8 };
  }
}
