/*
 * Builds MeasurementSettings fixtures for unit tests. GetMs sets the tone point's two frequencies
 * to 2000 and 1000, then passes its MeasCond to UpdateMeasCond. That method overwrites a fixed set
 * of condition fields with constant values.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
  public static class MeasurementSettingsUnitTestFactory
  {
    public static MeasurementSettings GetMs(SpeechMeasurementType? smt)
    {
      MeasurementSettings ms = new MeasurementSettings(true) ;
      ms.TonePoint.Freq1 = 2000;
      ms.TonePoint.Freq2 = 1000;
      UpdateMeasCond(ms.MeasCond, smt);
      return ms;
    }

    /// <summary>
    /// This can also be called alone on an existing MeasCond, and any field it does not assign
    /// keeps its previous value.
    /// </summary>
    public static void UpdateMeasCond(MeasCond mc, SpeechMeasurementType? smt)
    {
      mc.UseMultiSpeaker = false;
      mc.SignalType1 = TSignalType.stMask;
      mc.SignalType2 = TSignalType.stNone | TSignalType.stSAM;
      mc.SignalOutput1 = TSignalOutput.soLeft;
      mc.SignalOutput2 = TSignalOutput.soLouder;
      mc.TestMode = AudiometerTestMode.Speciale;
      mc.TransType1 = TTransType.ttHeadphone;
      mc.TransType2 = TTransType.ttHeadphone;
      mc.Condition1 = THICondition.hiCondSinister;
      mc.SpeechMeasurementSnrMode = SnrMode.SNR_Speech_Noise;
      mc.Ch1IsAllwaysStimulus = false;
      mc.Index = 0;
      // A null smt leaves SpeechMeasurementType untouched, so it keeps whatever the constructor or
      // earlier code set.
      if (smt != null) mc.SpeechMeasurementType = smt.Value;
    }
  }
}
