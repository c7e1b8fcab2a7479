/*
 * Converts the setup and curve-extension fields that the plugin's measurement types share to and
 * from the Noah TTeSeCommon records. SeOaeConverters calls these after filling its own fields, and
 * on import may then override FrequencyResolution and NoiseSpectrum. Buffers are copied element by
 * element over the shorter of the two lengths; sample buffers hold raw floats, while spectra pass
 * through NoahConvert's Db10 conversion. Result and stimulus mappings throw on export for unlisted
 * values but fall back to defaults on import.
 */
using System;
using BriteMex.Data.Oae.SOae200;
using BriteMex.Data.Oae.TeSeCommon;
using BriteMex.Data.Oae.TeSeCommon200_1;
using BriteMex.Data.Common;
using BriteMex.Plugin.Oae.Common.Types;

// The sample buffers of the curve extension (TTeSeCommonCurveExt).
using Samples1024 = BriteMex.Data.Oae.TeSeCommon200_1.Samples1024;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
  internal static class TeSeCommonConverters
  {
    /// <summary>
    /// Integer fields are narrowed to short; SweepRate goes through ToTenths and the flag through
    /// ToTBool, which FromNoahTeSeCommonMeasurementSetup reverses.
    /// </summary>
    internal static void ToNoahTeSeCommonMeasurementSetup(TeSeMeasurementSetupCommon setup, TTeSeCommonMeasurementSetup noahSetup)
    {
      noahSetup.DeviceSerialNo = setup.DeviceSerialNo;
      noahSetup.CalibrationDate = setup.CalibrationDate;
      noahSetup.MaxLevelCorrection = (short)setup.MaxLevelCorrection;
      noahSetup.MeasurementTitle = setup.Title;
      // ArtifactRejectLevel is truncated to short and is read back by
      // FromNoahTeSeCommonMeasurementSetup.
      noahSetup.ArtifactRejectLevel = (short)setup.ArtifactRejectLevel;
      noahSetup.NoOfAcceptedSweeps = (short)setup.NoOfAcceptedSweeps;
      noahSetup.SweepRate = NoahConvert.ToTenths(setup.SweepRate);
      noahSetup.Timeout = (short)setup.Timeout;
      noahSetup.TimeoutEnabled = NoahConvert.ToTBool(setup.TimeoutEnabled);
    }
    /// <summary>
    /// The result is mapped first, so an unlisted MeasurementResult throws before any buffer is
    /// written.
    /// </summary>
    internal static void ToNoahTeSeCommonCurveExtSet(TeSeOaeData teSeCurveSet, TTeSeCommonCurveExt noahTeSeCurveExtSet)
    {
      noahTeSeCurveExtSet.TeSOaeResult = ToNoahTeSeCurveResult(teSeCurveSet.TeSeResult);
      noahTeSeCurveExtSet.CurveComment = teSeCurveSet.Comment;
      noahTeSeCurveExtSet.Timestamp.DateAndTime = teSeCurveSet.Timestamp;
      noahTeSeCurveExtSet.Time = (short)teSeCurveSet.Time;
      noahTeSeCurveExtSet.FrequencyResolution = (float)teSeCurveSet.FrequencyResolution;
      ToNoahExtBuffer(noahTeSeCurveExtSet.SampleA, teSeCurveSet.BufferA);
      ToNoahExtBuffer(noahTeSeCurveExtSet.SampleB, teSeCurveSet.BufferB);
      ToNoahSpectrum(noahTeSeCurveExtSet.Noise, teSeCurveSet.NoiseSpectrum);
      ToNoahSpectrum(noahTeSeCurveExtSet.Signal, teSeCurveSet.SignalSpectrum);
    }

    /// <summary>
    /// Values are narrowed to float; entries past the capacity are dropped, and a shorter array
    /// leaves later Noah entries unchanged.
    /// </summary>
    public static void ToNoahBuffer(Samples512 noahBuffer, double[] teBuffer)
    {
      var lengthToConvert = Math.Min(teBuffer.Length, noahBuffer.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        noahBuffer[i] = (float)teBuffer[i];
      }
    }
    public static void ToNoahExtBuffer(Samples1024 noahBuffer, double[] teBuffer)
    {
      var lengthToConvert = Math.Min(teBuffer.Length, noahBuffer.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        noahBuffer[i] = (float)teBuffer[i];
      }
    }

    private static void ToNoahSpectrum(Samples256 noahSpectrum, double[] teSpectrum)
    {
      var lengthToConvert = Math.Min(teSpectrum.Length, noahSpectrum.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        noahSpectrum[i] = NoahConvert.ToDb10(teSpectrum[i]);
      }
    }


    private static float ToNoahTeSeCondensedCurve(Samples512 noahBuffer, double[] buffer, double resolution)
    {
      // Averages consecutive blocks so the samples fit the capacity and returns the widened
      // resolution: 1024 samples into 512 slots gives blocks of 2, so resolution 4 becomes 8. If
      // the buffer fits, blocks are 1 and values copy unchanged; an empty buffer writes nothing
      // and returns 0.
      var blockSize = (int)Math.Ceiling((double)buffer.Length / noahBuffer.Capacity);
      for (var noahIndex = 0; noahIndex * blockSize < buffer.Length; noahIndex++)
      {
        var sum = 0.0;
        for (var j = 0; j < blockSize; j++)
        {
          sum += buffer[noahIndex * blockSize + j];
        }
        noahBuffer[noahIndex] = (float)(sum / blockSize);
      }
      return (float)(resolution * blockSize);
    }
    /// <summary>
    /// Anything but click or pure tone throws here, while import maps unlisted Noah values to
    /// Click.
    /// </summary>
    private static TStimulusType ToNoahStimmulusType(StimulusType stimulusType)
    {
      switch (stimulusType)
      {
        case StimulusType.Click:
          return TStimulusType.Click;
        case StimulusType.PureTone:
          return TStimulusType.PureTone;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Fail and NoResponse come back from import as Refer.
    /// </summary>
    private static TTeSeCurveResult ToNoahTeSeCurveResult(MeasurementResult result)
    {
      switch (result)
      {
        case MeasurementResult.Pass:
          return TTeSeCurveResult.Pass;
        case MeasurementResult.Refer:
          return TTeSeCurveResult.Refer;
        // The format has no fail or no-response result: both are stored as Refer.
        case MeasurementResult.Fail:
        case MeasurementResult.NoResponse:
          return TTeSeCurveResult.Refer;
        case MeasurementResult.ProbeFitBad:
          return TTeSeCurveResult.ProbeFitBad;
        case MeasurementResult.MeatalContamination:
          return TTeSeCurveResult.MeatalContamination;
        case MeasurementResult.Unknown:
          return TTeSeCurveResult.Unknown;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }


    /// <summary>
    /// Fields narrowed to short on export come back as their truncated values.
    /// </summary>
    internal static void FromNoahTeSeCommonMeasurementSetup(TeSeMeasurementSetupCommon setup, TTeSeCommonMeasurementSetup noahSetup)
    {
      setup.DeviceSerialNo = noahSetup.DeviceSerialNo;

      setup.CalibrationDate = noahSetup.CalibrationDate;

      setup.MaxLevelCorrection = noahSetup.MaxLevelCorrection;
      setup.Title = noahSetup.MeasurementTitle;
      setup.ArtifactRejectLevel = noahSetup.ArtifactRejectLevel;

      setup.NoOfAcceptedSweeps = noahSetup.NoOfAcceptedSweeps;
      setup.SweepRate = NoahConvert.FromTenths(noahSetup.SweepRate);
      setup.Timeout = noahSetup.Timeout;
      setup.TimeoutEnabled = NoahConvert.FromTBool(noahSetup.TimeoutEnabled);
    }
    /// <summary>
    /// BufferA, BufferB, SignalSpectrum and NoiseSpectrum must already exist, because each copy is
    /// bounded by the target array's length.
    /// </summary>
    internal static void FromNoahTeSeCommonCurveSet(TeSeOaeData teSeCurveSet, TTeSeCommonCurveExt noahTeSeCurveSet)
    {
      teSeCurveSet.TeSeResult = FromNoahTeSeCurveResult(noahTeSeCurveSet.TeSOaeResult);
      teSeCurveSet.Comment = noahTeSeCurveSet.CurveComment;
      teSeCurveSet.Timestamp = noahTeSeCurveSet.Timestamp.DateAndTime;
      teSeCurveSet.Time = noahTeSeCurveSet.Time;
      teSeCurveSet.FrequencyResolution = noahTeSeCurveSet.FrequencyResolution;
      FromNoahExtBuffer(noahTeSeCurveSet.SampleA, teSeCurveSet.BufferA);
      FromNoahExtBuffer(noahTeSeCurveSet.SampleB, teSeCurveSet.BufferB);
      FromNoahSpectrum(noahTeSeCurveSet.Signal, teSeCurveSet.SignalSpectrum);
      FromNoahSpectrum(noahTeSeCurveSet.Noise, teSeCurveSet.NoiseSpectrum);
    }

    /// <summary>
    /// Each entry is narrowed to short and converted with FromDb10; the bound is the buffer's
    /// Count, not its capacity.
    /// </summary>
    public static void FromNoahBuffer(Samples512 noahBuffer, double[] teBuffer)
    {
      var lengthToConvert = Math.Min(teBuffer.Length, noahBuffer.Count);
      for (var i = 0; i < lengthToConvert; i++)
      {
        teBuffer[i] = NoahConvert.FromDb10((short)noahBuffer[i]);
      }
    }
    private static void FromNoahSpectrum(Samples256 noahSpectrum, double[] teSpectrum)
    {
      var lengthToConvert = Math.Min(teSpectrum.Length, noahSpectrum.Count);
      for (var i = 0; i < lengthToConvert; i++)
      {
        teSpectrum[i] = NoahConvert.FromDb10(noahSpectrum[i]);
      }
    }

    /// <summary>
    /// One value per slot through FromDb10; the block averaging done on export is not expanded
    /// again.
    /// </summary>
    private static void FromCondensedCurve(Samples512 noahBuffer, double[] buffer)
    {
      var lengthToConvert = Math.Min(buffer.Length, noahBuffer.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        buffer[i] = NoahConvert.FromDb10((short)noahBuffer[i]);
      }
    }
    /// <summary>
    /// Copies floats straight into doubles, so export's narrowing to float is the only precision
    /// lost in a round trip.
    /// </summary>
    public static void FromNoahExtBuffer(Samples1024 noahBuffer, double[] buffer)
    {
      var lengthToConvert = Math.Min(buffer.Length, noahBuffer.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        buffer[i] = noahBuffer[i];
      }
    }
    public static StimulusType FromNoahStimmulusType(TStimulusType stimulusType)
    {
      switch (stimulusType)
      {
        case TStimulusType.Click:
          return StimulusType.Click;
        case TStimulusType.PureTone:
          return StimulusType.PureTone;
        default:
          return StimulusType.Click;
      }
    }
    /// <summary>
    /// Any unlisted Noah result becomes MeasurementResult's default value.
    /// </summary>
    private static MeasurementResult FromNoahTeSeCurveResult(TTeSeCurveResult result)
    {
      switch (result)
      {
        case TTeSeCurveResult.Pass:
          return MeasurementResult.Pass;
        case TTeSeCurveResult.Refer:
          return MeasurementResult.Refer;
        case TTeSeCurveResult.ProbeFitBad:
          return MeasurementResult.ProbeFitBad;
        case TTeSeCurveResult.MeatalContamination:
          return MeasurementResult.MeatalContamination;

        case TTeSeCurveResult.Unknown:
          return MeasurementResult.Unknown;
        default:
          return default(MeasurementResult);
      }
    }
  }
}
