/*
 * Converts the minor hearing test results in an audio measurement into the reporting model's
 * MinorTests object. Those results are Weber at one frequency and across frequencies, Rinne,
 * Stenger for tone and speech, and tone decay. ParseMinorTests is the only entry point: it passes
 * each part of the measurement to its own parser, and each parser maps source enum values to model
 * enum values through a switch. Both Weber parsers read the same WeberAudiogram curve. No state is
 * shared between calls, and each call builds new model objects.
 */
namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
  using System.Collections.Generic;
  using System.Linq;
  using BriteMex.Plugin.Aud.Logic;
  using BriteMex.Data.Audiogram.Aud200_2;
  using BriteMex.Plugin.Aud;

  using MinorTestsModel = MinorTestsModel.Interface;

  internal static class MinorTestsParser
  {
    internal static MinorTestsModel.MinorTests ParseMinorTests(IAudioMeasurement measurementData)
    {
      // The single Weber and the multi Weber both take measurementData.WeberAudiogram: the first
      // keeps only the 500 Hz point, the second converts every point on the curve.
      var minorTests = new MinorTestsModel.MinorTests(
        ParseWeber(measurementData.WeberAudiogram),
        ParseMultiWeber(measurementData.WeberAudiogram),
        ParseRinneTest(measurementData.Rinne),
        ParseStengerTest(measurementData.StengerTone, measurementData.StengerSpeech),
        ParseToneDecay(measurementData.ToneDecay));
      return minorTests;
    }

    private static MinorTestsModel.Weber ParseWeber(WeberAudiogram weberAudiogram)
    {
      // Only the first curve point whose frequency equals exactly 500 is used. If there is no such
      // point, the fallback below returns a Weber at 500 with Normal, so this method never returns
      // null.
      var result = weberAudiogram.Curve.FirstOrDefault(x => x.Freq == 500);
      if (result != null)
      {
        return new MinorTestsModel.Weber(result.Freq, ParseWeberResult(result.Result));
      }
      return new MinorTestsModel.Weber(500, MinorTestsModel.Enums.WeberType.Normal);
    }

    private static MinorTestsModel.Enums.WeberType ParseWeberResult(WeberResult weberResult)
    {
      switch (weberResult)
      {
        case WeberResult.LateralizationToSick:
          return MinorTestsModel.Enums.WeberType.Pathological;
        case WeberResult.NoLateralization:
          return MinorTestsModel.Enums.WeberType.Normal;
        case WeberResult.LateralizationToHealthy:
          return MinorTestsModel.Enums.WeberType.Physiological;
        case WeberResult.NoResult:
          return MinorTestsModel.Enums.WeberType.None;
        case WeberResult.NoResultAtFinalLevel:
          return MinorTestsModel.Enums.WeberType.NotEvaluable;
        // Unlisted values fall back to Normal, the same as NoLateralization, instead of throwing.
        default:
          return MinorTestsModel.Enums.WeberType.Normal;
      }
    }

    private static MinorTestsModel.MultiWeber ParseMultiWeber(WeberAudiogram weberAudiogram)
    {
      // The projection keeps curve order and maps each point with the same result mapping as the
      // single Weber, so an empty curve gives an empty sequence. Select is deferred:
      // ParseWeberPoint runs only when the sequence is enumerated.
      return new MinorTestsModel.MultiWeber(
        weberAudiogram.Curve.Select(x => ParseWeberPoint(x))
      );
    }

    private static MinorTestsModel.WeberPoint ParseWeberPoint(IWeberPoint weberPoint)
    {
      return new MinorTestsModel.WeberPoint(weberPoint.Freq, ParseWeberResult(weberPoint.Result));
    }

    /// <summary>
    /// Each ear is mapped on its own with the same switch, so the left and right values can differ.
    /// </summary>
    private static MinorTestsModel.Rinne ParseRinneTest(Rinne rinne)
    {
      var left = ParseRinneResult(rinne.Left);
      var right = ParseRinneResult(rinne.Right);
      return new MinorTestsModel.Rinne(left, right);
    }

    private static MinorTestsModel.Enums.Result ParseRinneResult(RinneResult rinneResult)
    {
      switch (rinneResult)
      {
        case RinneResult.Posisitve:
          return MinorTestsModel.Enums.Result.Checked;
        case RinneResult.Negativ:
          return MinorTestsModel.Enums.Result.Negativ;
        case RinneResult.NegativWithoutSuppression:
          return MinorTestsModel.Enums.Result.NegativWithoutSuppression;
        // Any unlisted Rinne value maps to Checked, the same result as a positive Rinne.
        default:
          return MinorTestsModel.Enums.Result.Checked;
      }
    }

    private static MinorTestsModel.Stenger ParseStengerTest(StengerResult stengerTone, StengerResult stengerSpeech)
    {
      var tone = ParseStengerResult(stengerTone);
      var speech = ParseStengerResult(stengerSpeech);
      return new MinorTestsModel.Stenger(tone, speech);
    }

    /// <summary>
    /// Uses the same target values and the same Checked fallback as the Rinne mapping. It is called
    /// once for the tone result and once for the speech result.
    /// </summary>
    private static MinorTestsModel.Enums.Result ParseStengerResult(StengerResult stengerTone)
    {
      switch (stengerTone)
      {
        case StengerResult.Positiv:
          return MinorTestsModel.Enums.Result.Checked;
        case StengerResult.Negativ:
          return MinorTestsModel.Enums.Result.Negativ;
        case StengerResult.NegativWithoutSuppression:
          return MinorTestsModel.Enums.Result.NegativWithoutSuppression;
        default:
          return MinorTestsModel.Enums.Result.Checked;
      }
    }

    /// <summary>
    /// Each ear gets exactly three entries, at 0.5, 1 and 2 kHz. The keys within each dictionary
    /// are fixed and distinct, so Add cannot hit a duplicate key.
    /// </summary>
    private static MinorTestsModel.ToneDecay ParseToneDecay(ToneDecay toneDecay)
    {
      var leftToneDecayResults = new Dictionary<MinorTestsModel.ToneDecayTestFreqency, MinorTestsModel.ToneDecayTestResult>();
      var rightToneDecayResults = new Dictionary<MinorTestsModel.ToneDecayTestFreqency, MinorTestsModel.ToneDecayTestResult>();

      leftToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq05kHz, ParseToneDecayResult(toneDecay.Left05KHZ));
      leftToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq1kHz, ParseToneDecayResult(toneDecay.Left1KHZ));
      leftToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq2kHz, ParseToneDecayResult(toneDecay.Left2KHZ));

      rightToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq05kHz, ParseToneDecayResult(toneDecay.Right05KHZ));
      rightToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq1kHz, ParseToneDecayResult(toneDecay.Right1KHZ));
      rightToneDecayResults.Add(MinorTestsModel.ToneDecayTestFreqency.Freq2kHz, ParseToneDecayResult(toneDecay.Right2KHZ));

      return new MinorTestsModel.ToneDecay(leftToneDecayResults, rightToneDecayResults);
    }

    private static MinorTestsModel.ToneDecayTestResult ParseToneDecayResult(ToneDecayResult toneDecayResult)
    {
      switch (toneDecayResult)
      {
        case ToneDecayResult.NegativWithoutSuppression:
          return MinorTestsModel.ToneDecayTestResult.NegativWithoutSuppression;
        case ToneDecayResult.Negativ:
          return MinorTestsModel.ToneDecayTestResult.Negative;
        case ToneDecayResult.Positiv:
          return MinorTestsModel.ToneDecayTestResult.Positiv;
        case ToneDecayResult.CA:
          return MinorTestsModel.ToneDecayTestResult.Ca;
        case ToneDecayResult.ClassA:
          return MinorTestsModel.ToneDecayTestResult.ClassA;
        case ToneDecayResult.NoResult:
          return MinorTestsModel.ToneDecayTestResult.NoResult;
        case ToneDecayResult.NotChecked:
          return MinorTestsModel.ToneDecayTestResult.NotChecked;
        default:
          // Unlike the Weber, Rinne and Stenger mappings, an unmapped tone decay value throws
          // ArgumentOutOfRangeException. That exception escapes ParseMinorTests, so no MinorTests
          // object is produced for the whole measurement.
          throw new System.ArgumentOutOfRangeException("toneDecayResult");
      }
    }
  }
}
