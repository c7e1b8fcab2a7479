/*
 * Translates device-side measurement enums and raw numeric values into the reporting interface
 * types: transducer kind and model name, ear side, ambient-noise evaluation, aided condition,
 * QuickSIN test type, and level and frequency values. It also decides which of a measurement
 * condition's two channels carries the stimulus, by running the same qualification check on each
 * channel and comparing the results. Every method is a pure mapping over its arguments with no
 * shared state. Several fall back to an Unknown, Other or Undefined value for unlisted inputs.
 * Others report through debug.Fail, return null, or throw.
 */
namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
  using System;
  using ValdaVan.Modules.Common.EnvironmentServices.Interface;
  using BriteMex.Data.Audiogram.AudCommon;
  using BriteMex.Plugin;
  using BriteMex.Plugin.Aud;
  using IxbeVel.Audiometry.Interface;
  using BriteMex.Plugin.Aud.Logic;
  using IMeasCond = BriteMex.Plugin.Aud.IMeasCond;
  using IDebug = ValdaVan.Modules.Common.EnvironmentServices.Interface.IDebug;
  using AmbientNoiseStatus = IxbeVel.Audiometry.Interface.AmbientNoiseStatus;
  using QuickSinTestType = IxbeVel.Audiometry.Interface.QuickSinTestType;

  public static class ParserHelper
  {
    /// <summary>
    /// Air-conduction outputs (earphones and inserts, masked or unmasked) are classified further by
    /// transducer model through GetAirTransducer. Bone and free-field outputs keep the model only
    /// as a name. The name is TTransType.ToString(), so renaming an enum member changes the
    /// reported name.
    /// </summary>
    public static Transducer GetTransducer(TSignalOutput signalOutput, TTransType transducerType)
    {
      switch (signalOutput)
      {
        case TSignalOutput.SignalOutRightEarphone:
        case TSignalOutput.SignalOutLeftEarphone:
        case TSignalOutput.SignalOutMonoEarphone:
        case TSignalOutput.SignalOutRightInsertEarphone:
        case TSignalOutput.SignalOutLeftInsertEarphone:
        case TSignalOutput.SignalOutMonoInsertEarphone:
        case TSignalOutput.SignalOutRightEarphoneUnmasked:
        case TSignalOutput.SignalOutLeftEarphoneUnmasked:
        case TSignalOutput.SignalOutMonoEarphoneUnmasked:
        case TSignalOutput.SignalOutRightInsertEarphoneUnmasked:
        case TSignalOutput.SignalOutLeftInsertEarphoneUnmasked:
        case TSignalOutput.SignalOutMonoInsertEarphoneUnmasked:
          return GetAirTransducer(transducerType);
        case TSignalOutput.SignalOutRightBoneConductor:
        case TSignalOutput.SignalOutLeftBoneConductor:
        case TSignalOutput.SignalOutMonoBoneConductor:
        case TSignalOutput.SignalOutMonoBoneConductorUnmasked:
          return Transducer.BoneTransducer(transducerType.ToString());
        case TSignalOutput.SignalOutRightFreeField:
        case TSignalOutput.SignalOutLeftFreeField:
        case TSignalOutput.SignalOutMidlineFreeField:
        case TSignalOutput.SignalOutMidlineFreeFieldUnmasked:
          return Transducer.SoundFieldTransducer(transducerType.ToString());
        // None, multi-channel and any unlisted output become an unknown transducer, which still
        // carries the model name.
        case TSignalOutput.SignalOutNone:
        case TSignalOutput.SignalOutMultiChannel:
        default:
          return Transducer.UnknownTransducer(transducerType.ToString());
      }
    }

    /// <summary>
    /// Groups outputs the same way as the two-argument overload, but no model is available. Every
    /// name is empty, and an air transducer always gets the Other type.
    /// </summary>
    public static Transducer GetTransducer(TSignalOutput signalOutput)
    {
      switch (signalOutput)
      {
        case TSignalOutput.SignalOutRightEarphone:
        case TSignalOutput.SignalOutLeftEarphone:
        case TSignalOutput.SignalOutMonoEarphone:
        case TSignalOutput.SignalOutRightInsertEarphone:
        case TSignalOutput.SignalOutLeftInsertEarphone:
        case TSignalOutput.SignalOutMonoInsertEarphone:
        case TSignalOutput.SignalOutRightEarphoneUnmasked:
        case TSignalOutput.SignalOutLeftEarphoneUnmasked:
        case TSignalOutput.SignalOutMonoEarphoneUnmasked:
        case TSignalOutput.SignalOutRightInsertEarphoneUnmasked:
        case TSignalOutput.SignalOutLeftInsertEarphoneUnmasked:
        case TSignalOutput.SignalOutMonoInsertEarphoneUnmasked:
          return new AirTransducer(string.Empty, AirTransducer.AirTransducerType.Other);
        case TSignalOutput.SignalOutRightFreeField:
        case TSignalOutput.SignalOutLeftFreeField:
        case TSignalOutput.SignalOutMidlineFreeField:
        case TSignalOutput.SignalOutMidlineFreeFieldUnmasked:
          return new SoundFieldTransducer(string.Empty);
        case TSignalOutput.SignalOutRightBoneConductor:
        case TSignalOutput.SignalOutLeftBoneConductor:
        case TSignalOutput.SignalOutMonoBoneConductor:
        case TSignalOutput.SignalOutMonoBoneConductorUnmasked:
          return new BoneTransducer(string.Empty);
        case TSignalOutput.SignalOutNone:
        case TSignalOutput.SignalOutMultiChannel:
        default:
          return new UnknownTransducer(string.Empty);
      }
    }

    public static AmbientNoiseStatus CreateAmbientNoise(BriteMex.Plugin.Aud.AmbientNoiseStatus ambientNoiseStatus)
    {
      // The source Status value is cast to Status by its numeric value before mapping. Any value
      // outside the four listed cases becomes Undefined. The maximum relative ambient noise level
      // and its frequency are passed through unchanged.
      AmbientNoiseEvaluation noiseEvaluation = CreateAmbientNoiseEvaluation((Status)ambientNoiseStatus.Status);
      return new AmbientNoiseStatus(noiseEvaluation, ambientNoiseStatus.MaximumRelativeAmbientNoiseLevel, ambientNoiseStatus.FrequencyOfMaximumRelativeAmbientNoiseLevel);
    }

    private static AmbientNoiseEvaluation CreateAmbientNoiseEvaluation(Status ambientNoiseEvaluation)
    {
      switch (ambientNoiseEvaluation)
      {
        case Status.Undefined:
          return AmbientNoiseEvaluation.Undefined;
        case Status.Ok:
          return AmbientNoiseEvaluation.Ok;
        case Status.Warning:
          return AmbientNoiseEvaluation.Warning;
        case Status.Error:
          return AmbientNoiseEvaluation.Error;
        default:
          return AmbientNoiseEvaluation.Undefined;
      }
    }

    /// <summary>
    /// Right and left outputs, masked or unmasked, map to their side. Among midline and mono
    /// outputs, the masked ones give Both, and so does the unmasked mono earphone. The unmasked
    /// midline free-field, mono bone conductor and mono insert earphone outputs give Unknown, as do
    /// None and multi-channel.
    /// </summary>
    public static Ears GetEar(TSignalOutput signalOutput)
    {
      switch (signalOutput)
      {
        case TSignalOutput.SignalOutRightBoneConductor:
        case TSignalOutput.SignalOutRightEarphone:
        case TSignalOutput.SignalOutRightFreeField:
        case TSignalOutput.SignalOutRightInsertEarphone:
        case TSignalOutput.SignalOutRightEarphoneUnmasked:
        case TSignalOutput.SignalOutRightInsertEarphoneUnmasked:
          return Ears.Right;
        case TSignalOutput.SignalOutLeftBoneConductor:
        case TSignalOutput.SignalOutLeftEarphone:
        case TSignalOutput.SignalOutLeftFreeField:
        case TSignalOutput.SignalOutLeftInsertEarphone:
        case TSignalOutput.SignalOutLeftEarphoneUnmasked:
        case TSignalOutput.SignalOutLeftInsertEarphoneUnmasked:
          return Ears.Left;
        case TSignalOutput.SignalOutMonoBoneConductor:
        case TSignalOutput.SignalOutMonoEarphone:
        case TSignalOutput.SignalOutMidlineFreeField:
        case TSignalOutput.SignalOutMonoInsertEarphone:
        case TSignalOutput.SignalOutMonoEarphoneUnmasked:
          return Ears.Both;
        case TSignalOutput.SignalOutNone:
        case TSignalOutput.SignalOutMultiChannel:
        case TSignalOutput.SignalOutMidlineFreeFieldUnmasked:
        case TSignalOutput.SignalOutMonoBoneConductorUnmasked:
        case TSignalOutput.SignalOutMonoInsertEarphoneUnmasked:
        default:
          return Ears.Unknown;
      }
    }

    /// <summary>
    /// StateAll returns Unknown without a report. StateNone and unlisted values call debug.Fail
    /// with different messages before they also return Unknown, so callers always get a value.
    /// </summary>
    internal static Ears GetEar(EarStates earStates, IDebug debug)
    {
      switch (earStates)
      {
        case EarStates.StateRight:
          return Ears.Right;
        case EarStates.StateLeft:
          return Ears.Left;
        case EarStates.StateNone:
          debug.Fail("unexpected value of earstate (None)");
          return Ears.Unknown;
        case EarStates.StateBoth:
          return Ears.Both;
        case EarStates.StateAll:
          return Ears.Unknown;
        default:
          debug.Fail("unexpected value of earstate");
          return Ears.Unknown;
      }
    }

    /// <summary>
    /// Sorts the listed models into circumaural, insert and supraural. Every other listed model,
    /// and any value not in the switch, gives Other. The model's ToString() is kept as the
    /// transducer name.
    /// </summary>
    private static Transducer GetAirTransducer(TTransType transducerType)
    {
      AirTransducer.AirTransducerType airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Other;
      switch (transducerType)
      {
        case TTransType.Audiotester:
        case TTransType.PhTDH39:
        case TTransType.DouApLG161D:
          airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Circumaural;
          break;
        case TTransType.Telephonix:
        case TTransType.PD40Left:
        case TTransType.PD40Right:
          airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Insert;
          break;
        case TTransType.PhDD45:
        case TTransType.UNKNOWN7LBArray:
          airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Supraural;
          break;
        case TTransType.Unknown:
        case TTransType.KH:
        case TTransType.TelephoneLeft:
        case TTransType.TelephoneRight:
        case TTransType.Telephone:
        case TTransType.UNUSED4:
        case TTransType.PSE35LB:
        case TTransType.PSE35RB:
        case TTransType.PSE35SF:
        case TTransType.PH324AmpLeft:
        case TTransType.PH324AmpRight:
        case TTransType.PH324Amp:
        case TTransType.IER211LInsert:
        case TTransType.IER211RInsert:
        case TTransType.IER211Insert:
          airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Other;
          break;
        default:
          airTransducerType = IxbeVel.Audiometry.Interface.AirTransducer.AirTransducerType.Other;
          break;
      }
      return new AirTransducer(transducerType.ToString(), airTransducerType);
    }

    /// <summary>
    /// Only HIAssistedBelt and HIAssistedReceiver produce an Aid, built with 1 and 2. HINormal, the
    /// other two belt conditions and any unlisted condition all return null, so callers must handle
    /// null.
    /// </summary>
    public static Aid GetAidedCondition(THICondition condition, string hearingAidDescription)
    {
      switch (condition)
      {
        case THICondition.HINormal:
        case THICondition.HIAssistedBeltMicroCochlear:
        case THICondition.HIAssistedBeltOtikon:
          break;
        case THICondition.HIAssistedBelt:
          return new Aid(1);
        case THICondition.HIAssistedReceiver:
          return new Aid(2);
        default:
          return null;
      }
      return null;
    }

    /// <summary>
    /// Channel 1 is treated as the stimulus unless channel 2 qualifies and channel 1 does not.
    /// Example: both qualify gives true, neither qualifies gives true, and only channel 2
    /// qualifying gives false.
    /// </summary>
    internal static bool Channel1IsStimulus(IMeasCond measCond)
    {
      bool isStimulusSignal = IsChannel1StimulusSignal(measCond);

      if (IsChannel2StimulusSignal(measCond) == true && isStimulusSignal == false)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// A channel qualifies only when all three checks pass: its output is not SignalOutNone, its
    /// transducer type is not Unknown, and its signal type is in IsStimulusSignal's set.
    /// </summary>
    internal static bool IsChannel1StimulusSignal(IMeasCond measCond)
    {
      bool isStimulusSignal = IsStimulusSignal(measCond.SignalType1);
      if ((measCond.SignalOutput1 != TSignalOutput.SignalOutNone) &&
          (measCond.TransType1 != TTransType.Unknown) &&
          isStimulusSignal)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Applies the same three checks as the channel 1 version, but to the SignalType2,
    /// SignalOutput2 and TransType2 fields.
    /// </summary>
    private static bool IsChannel2StimulusSignal(IMeasCond measCond)
    {
      bool isStimulusSignal = IsStimulusSignal(measCond.SignalType2);

      if ((measCond.SignalOutput2 != TSignalOutput.SignalOutNone) &&
          (measCond.TransType2 != TTransType.Unknown) &&
          isStimulusSignal)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// TSignalType.Unknown is in the set. A channel with an unknown signal type therefore still
    /// qualifies when its output and transducer are set.
    /// </summary>
    internal static bool IsStimulusSignal(TSignalType signalType)
    {
      return ((signalType == TSignalType.PureTone) || (signalType == TSignalType.Warble3rd) ||
              (signalType == TSignalType.WhiteNoise) || (signalType == TSignalType.LowpassFilteredSpeechNoise) ||
              (signalType == TSignalType.FiltNoise90dbd) || (signalType == TSignalType.Filtnoise14ndbd) ||
              (signalType == TSignalType.FiltSpeech) || (signalType == TSignalType.Warble2nd) ||
              (signalType == TSignalType.WidebandNoise1ms) || (signalType == TSignalType.WidebandNoiseparallel) ||
              (signalType == TSignalType.WidebandNoiseserial) || (signalType == TSignalType.WidebandNoiseAlternating) ||
              (signalType == TSignalType.Unknown));
    }

    /// <summary>
    /// Levels are stored in tenths of a dB. For example, 455 gives 45.5 and -50 gives -5.0. The
    /// value -32767 gives NaN instead of -3276.7.
    /// </summary>
    internal static double GetIntensityInDb(short levelInDb10)
    {
      if (levelInDb10 == -32767)
      {
        return double.NaN;
      }
      else
      {
        return levelInDb10 / 10.0;
      }
    }

    /// <summary>
    /// No scaling is applied, so 1000 gives 1000.0. The value -32767 gives NaN, the same as in
    /// GetIntensityInDb.
    /// </summary>
    internal static double GetValueAsDouble(short frequency)
    {
      if (frequency == -32767)
      {
        return double.NaN;
      }
      else
      {
        return frequency;
      }
    }

    /// <summary>
    /// Unlisted values report through debug.Fail and then fall back to Unaided, so a value is
    /// always returned.
    /// </summary>
    internal static Aided GetAidedCondition(AidedCondition aidedCondition, IDebug debug)
    {
      switch (aidedCondition)
      {
        case AidedCondition.Unaided:
          return Aided.Unaided;
        case AidedCondition.Aided:
          return Aided.Aided;
        case AidedCondition.SoundActivatedAid:
          return Aided.SoundActivatedAid;
        default:
          debug.Fail("Unexpected value for aided");
          return Aided.Unaided;
      }
    }

    /// <summary>
    /// Maps the six listed test types to interface members of the same name. Any other value throws
    /// ArgumentOutOfRangeException, created without a parameter name.
    /// </summary>
    internal static QuickSinTestType Convert(BriteMex.Plugin.Aud.QuickSinTestType inputType)
    {
      switch (inputType)
      {
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrOneToFive_Online:
          return QuickSinTestType.TargetMale_SnrOneToFive_Online;
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrFiveToZero_Online:
          return QuickSinTestType.TargetMale_SnrFiveToZero_Online;
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrZeroToM5_Online:
          return QuickSinTestType.TargetMale_SnrZeroToM5_Online;
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrOneToFive_Offline:
          return QuickSinTestType.TargetMale_SnrOneToFive_Offline;
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrFiveToZero_Offline:
          return QuickSinTestType.TargetMale_SnrFiveToZero_Offline;
        case BriteMex.Plugin.Aud.QuickSinTestType.TargetMale_SnrZeroToM5_Offline:
          return QuickSinTestType.TargetMale_SnrZeroToM5_Offline;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
  }
}
