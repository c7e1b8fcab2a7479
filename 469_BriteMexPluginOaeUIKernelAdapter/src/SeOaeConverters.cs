/*
 * Converts spontaneous OAE curves between the plugin's CurveContainer<TeSeOaeData> and the Noah
 * SOaeSession record, in both directions. Export walks the container by index and fills the
 * session's curve and extension entries at the same index. Fields shared with other test types are
 * handed to TeSeCommonConverters. Import first works out a Creator from the public data's type and
 * the action's module id, because that creator decides how each curve is validated and which
 * fields are rebuilt afterwards. Enum mappings go through small switch helpers, and some values do
 * not survive a round trip.
 */
using System;
using BriteMex.Data.Oae.SOae200_1;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Data.Common;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
  public static class SeOaeConverters
  {
    /// <summary>
    /// The measurement data is cast to a curve container, so any other type throws
    /// InvalidCastException. Curve i goes to SOAECurve[i] and SOaeExt[i]; a null curve is skipped
    /// and leaves those session entries as the new session created them.
    /// </summary>
    internal static SOaeSession ToNoah(IAction action)
    {
      var noahSeSession = new SOaeSession();
      var curveContainer = (CurveContainer<TeSeOaeData>)action.MeasurementData;

      for (var i = 0; i < curveContainer.Count; ++i)
      {
        ToNoahSeCurveSet(curveContainer[i], noahSeSession.SOAECurve[i], noahSeSession.SOaeExt[i]);
      }
      return noahSeSession;
    }
    /// <summary>
    /// Order of writes: base fields, then the setup, then the common extension fields, then the
    /// Sample buffer. NrLevel gets the artifact reject level through ToDb10, while the common setup
    /// also stores it as a plain short in the extension.
    /// </summary>
    private static void ToNoahSeCurveSet(TeSeOaeData seCurveSet, BriteMex.Data.Oae.SOae200.TSOAECurve noahSeCurveSet, BriteMex.Data.Oae.SOae200_1.TSOAECurveExt noahSeCurveSetExt)
    {
      if (seCurveSet == null)
      {
        return;
      }
      noahSeCurveSet.AccMeas = (short) seCurveSet.AcceptedSweeps;
      noahSeCurveSet.RejMeas = (short) seCurveSet.RejectedSweeps;
      noahSeCurveSet.NrLevel = NoahConvert.ToDb10(seCurveSet.MeasurementSetup.ArtifactRejectLevel);
      noahSeCurveSet.MinFreq = (short) seCurveSet.StartFrequency;

      ToNoahSeMeasurementSetup((SeMeasurementSetup)seCurveSet.MeasurementSetup, noahSeCurveSet, noahSeCurveSetExt);

      TeSeCommonConverters.ToNoahTeSeCommonCurveExtSet(seCurveSet, noahSeCurveSetExt);
      ToNoahBuffer(noahSeCurveSet.Sample, seCurveSet.SignalSpectrum);
    }
    private static void ToNoahBuffer(BriteMex.Data.Oae.TeSeCommon.Int1024 noahBuffer, double[] teBuffer)
    {
      // Only the overlap is written: a longer spectrum is cut at the buffer's capacity, and a
      // shorter one leaves the remaining Noah entries as they were.
      var lengthToConvert = Math.Min(teBuffer.Length, noahBuffer.Capacity);
      for (var i = 0; i < lengthToConvert; i++)
      {
        // The value is stored in tenths of a dB, matching the conversion used on import.
        noahBuffer[i] = (short) NoahConvert.ToDb10(teBuffer[i]);
      }
    }
    private static void ToNoahSeMeasurementSetup(SeMeasurementSetup seMeasurementSetup, BriteMex.Data.Oae.SOae200.TSOAECurve noahSeCurveSet, BriteMex.Data.Oae.SOae200_1.TSOAECurveExt noahSeCurveSetExt)
    {
      noahSeCurveSetExt.MeasurementSetup.MeasurementMode = ToNoahSpontaneousMeasurementMode(seMeasurementSetup.MeasurementMode);
      TeSeCommonConverters.ToNoahTeSeCommonMeasurementSetup(seMeasurementSetup, noahSeCurveSetExt.MeasurementSetup);
      noahSeCurveSetExt.MeasurementSetup.StimulusCorrection = ToNoahStimulusCorrection(seMeasurementSetup.StimulusCorrection);
      noahSeCurveSetExt.MeasurementSetup.StimulusLevel = seMeasurementSetup.StimulusLevel;
      noahSeCurveSetExt.MeasurementSetup.StimulusDuration = seMeasurementSetup.StimulusDuration;
    }
       
    private static TSpontaneousMeasurementMode ToNoahSpontaneousMeasurementMode(SpontaneousMeasurementMode spontaneousMeasurementMode)
    {
      switch (spontaneousMeasurementMode)
      {
        case SpontaneousMeasurementMode.Unknown:
          return TSpontaneousMeasurementMode.Unknown;
        case SpontaneousMeasurementMode.Async:
          return TSpontaneousMeasurementMode.Async;
        case SpontaneousMeasurementMode.Sync:
          return TSpontaneousMeasurementMode.Sync;
        // Any mode with no mapping is stored as Unknown, so it does not round-trip.
        default:
          return TSpontaneousMeasurementMode.Unknown;
      }
    }
    /// <summary>
    /// Import maps Undefined back to the enum's default value, so of Unknown and automatic, at most
    /// one comes back as it went out.
    /// </summary>
    private static TStimulusCorrection ToNoahStimulusCorrection(TeSeStimulusCorrection stimulusCorrection)
    {
      switch (stimulusCorrection)
      {
        case TeSeStimulusCorrection.Unknown:
        case TeSeStimulusCorrection.automatic: // the options' default, which the format has no value for
          return TStimulusCorrection.Undefined;
        case TeSeStimulusCorrection.CouplerCorrected:
          return TStimulusCorrection.CouplerCorrected;
        case TeSeStimulusCorrection.CavityCorrected:
          return TStimulusCorrection.CavityCorrected;
        case TeSeStimulusCorrection.InSituTeSe:
          return TStimulusCorrection.InSitu;
        case TeSeStimulusCorrection.Chirp:
          return TStimulusCorrection.Chirp;
        // Throws for any other correction Noah has no name for, and this aborts the whole
        // session export.
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Returns null when the public data is neither session type. The newer session type is
    /// attributed to ZalriVio; the older 200 type is attributed by module id.
    /// </summary>
    internal static CurveContainer<TeSeOaeData> FromNoah(NoahAction noahAction)
    {
      var curveContainer = new CurveContainer<TeSeOaeData>();
      var creator = Creator.Other;
      SOaeSession noahSeSession = null;

      if (noahAction.PublicData is SOaeSession)
      {
        noahSeSession = SOaeSession.FromFormat200_X((BriteMex.Data.Oae.SOae200.SOaeSession)noahAction.PublicData);
        creator = Creator.ZalriVio;
      }
      else if (noahAction.PublicData is BriteMex.Data.Oae.SOae200.SOaeSession)
      {
        noahSeSession = SOaeSession.FromFormat200_X((BriteMex.Data.Oae.SOae200.SOaeSession)noahAction.PublicData);
        // The upper 16 bits give the vendor and the lower 16 the module. When the module's
        // hundreds equal the vendor, only the last two digits are kept: with vendor 20, module
        // 2008 becomes 8, so both 2008 and 8 select Capella.
        var moduleVendorId = ((noahAction.ActionData.ModuleId & unchecked((int)0xFFFF0000)) >> 16);
        var moduleId = noahAction.ActionData.ModuleId & 0x0000FFFF;
        if (moduleId / 100 == moduleVendorId)
        {
          moduleId = moduleId % 100;
        }

        if(moduleVendorId == 20 && moduleId ==08)
        {
          creator = Creator.Capella;
        }
        else
        {
          creator = Creator.Other;
        }
      }
      if (noahSeSession == null)
      {
        return null;
      }

      // Curves rejected by FromNoahSeCurve are stored as null entries, so container indexes stay
      // aligned with the session's.
      var noOfCurves = noahSeSession.SOAECurve.Count;
      for (var i = 0; i < noOfCurves; ++i)
      {
        curveContainer[i] = FromNoahSeCurve(noahSeSession.SOAECurve[i], noahSeSession.SOaeExt[i], creator);
      }
      return curveContainer;
    }
    private static TeSeOaeData FromNoahSeCurve(BriteMex.Data.Oae.SOae200.TSOAECurve noahSeCurve, BriteMex.Data.Oae.SOae200_1.TSOAECurveExt noahSeCurveExt, Creator creator)
    {
      // A Capella curve only needs a non-zero ValidSamples, which also keeps the divisions by
      // ValidSamples below non-zero; any other curve must pass its own IsValid check.
      if (creator == Creator.Capella)
      {
        if (noahSeCurve.ValidSamples == 0)
        {
          return null;
        }
      }
      else
      {
        if (!((IBaseElement)noahSeCurve).IsValid())
        {
          return null;
        }
      }

      var seCurveSet = new TeSeOaeData();
      seCurveSet.MeasurementSetup = (TeSeMeasurementSetupCommon)FromNoahSeMeasurementSetup(noahSeCurve, noahSeCurveExt);
      seCurveSet.AcceptedSweeps = noahSeCurve.AccMeas;
      seCurveSet.RejectedSweeps = noahSeCurve.RejMeas;
      // This overwrites the level FromNoahSeMeasurementSetup copied from the extension, so the
      // curve's NrLevel wins.
      seCurveSet.MeasurementSetup.ArtifactRejectLevel = NoahConvert.FromDb10(noahSeCurve.NrLevel);
      seCurveSet.StartFrequency = noahSeCurve.MinFreq;
      // Sized by the Sample buffer's count; FromNoahTeSeCommonCurveSet then writes the extension's
      // Signal values over the first entries.
      seCurveSet.SignalSpectrum = new double[noahSeCurve.Sample.Count];

      FromNoahSeSignalSpectrum(noahSeCurve.Sample, seCurveSet.SignalSpectrum);

      TeSeCommonConverters.FromNoahTeSeCommonCurveSet(seCurveSet, noahSeCurveExt);
      // Skipped when creator is Creator's default value; otherwise the title is replaced and the
      // noise spectrum filled by the common converter is dropped.
      if (creator != default(Creator))
      {
        if (creator == Creator.Capella)
        {
          seCurveSet.MeasurementSetup.Title = Resources.Resources.strImportedData;
          // Replaces the resolution read from the extension: MaxFreq 8000 over 1000 valid samples
          // gives 8 per bin.
          seCurveSet.FrequencyResolution = (double)noahSeCurve.MaxFreq / noahSeCurve.ValidSamples;
          seCurveSet.SoeaPeak = new SePeak[noahSeCurve.MarkIdx.Count];
          FromNoahSePeaks(noahSeCurve, seCurveSet.SoeaPeak);
        }
        else
        {
          seCurveSet.MeasurementSetup.Title = Resources.Resources.strImportedThirdPartyData;
        }

        seCurveSet.NoiseSpectrum = null;
      }
      
      return seCurveSet;
    }
    private static void FromNoahSeSignalSpectrum(BriteMex.Data.Oae.TeSeCommon.Int1024 noahSpectrum, double[] seSpectrum)
    {
      var lengthToConvert = Math.Min(seSpectrum.Length, noahSpectrum.Count);
      for (var i = 0; i < lengthToConvert; i++)
      {
        seSpectrum[i] = NoahConvert.FromDb10((short)noahSpectrum[i]);
      }
    }
    private static void FromNoahSePeaks(BriteMex.Data.Oae.SOae200.TSOAECurve noahSeCurve, SePeak[] sePeak)
    {
      BriteMex.Data.Oae.SOae200.MarkIdx10 noahSePeakList = noahSeCurve.MarkIdx;
      for (int i = 0; i < noahSePeakList.Count; i++)
      {
        // A positive MarkIdx entry is a bin index into Sample; its frequency is the bin times
        // MaxFreq / ValidSamples, rounded, so bin 125 at 8 per bin gives 1000. Zero or negative
        // entries leave that peak slot null.
        if (noahSePeakList[i] > 0)
        {
          sePeak[i] = new SePeak
          {
            Frequency = Math.Round((double)noahSeCurve.MaxFreq / noahSeCurve.ValidSamples * noahSePeakList[i], 0),
            Level = NoahConvert.FromDb10((short)noahSeCurve.Sample[noahSePeakList[i]])
          };
        }
      }
    }

    private static SeMeasurementSetup FromNoahSeMeasurementSetup(BriteMex.Data.Oae.SOae200.TSOAECurve noahSeCurve, BriteMex.Data.Oae.SOae200_1.TSOAECurveExt noahSeCurveExt)
    {
      var setup = new SeMeasurementSetup();
      TeSeCommonConverters.FromNoahTeSeCommonMeasurementSetup(setup, noahSeCurveExt.MeasurementSetup);
      setup.MeasurementMode = FromNoahSpontaneousMeasurementMode(noahSeCurveExt.MeasurementSetup.MeasurementMode);
      setup.StimulusCorrection = FromNoahStimulusCorrection(noahSeCurveExt.MeasurementSetup.StimulusCorrection);
      setup.StimulusLevel = noahSeCurveExt.MeasurementSetup.StimulusLevel;
      setup.StimulusDuration = noahSeCurveExt.MeasurementSetup.StimulusDuration;
      return setup;
    }
    private static SpontaneousMeasurementMode FromNoahSpontaneousMeasurementMode(TSpontaneousMeasurementMode spontaneousMeasurementMode)
    {
      switch (spontaneousMeasurementMode)
      {
        case TSpontaneousMeasurementMode.Async:
          return SpontaneousMeasurementMode.Async;
        case TSpontaneousMeasurementMode.Sync:
          return SpontaneousMeasurementMode.Sync;
        default:
          return SpontaneousMeasurementMode.Unknown;
      }
    }
    /// <summary>
    /// Undefined and any unlisted value become the enum's default value.
    /// </summary>
    private static TeSeStimulusCorrection FromNoahStimulusCorrection(TStimulusCorrection stimulusCorrection)
    {
      switch (stimulusCorrection)
      {
        case TStimulusCorrection.CouplerCorrected:
          return TeSeStimulusCorrection.CouplerCorrected;
        case TStimulusCorrection.CavityCorrected:
          return TeSeStimulusCorrection.CavityCorrected;
        case TStimulusCorrection.InSitu:
          return TeSeStimulusCorrection.InSituTeSe;
        case TStimulusCorrection.Chirp:
          return TeSeStimulusCorrection.Chirp;

        default:
          return default(TeSeStimulusCorrection);
      }
    }
  }
}
