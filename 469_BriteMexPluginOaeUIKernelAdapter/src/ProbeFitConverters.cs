/*
 * Converts OAE probe-fit measurements in both directions between the plugin's MeatalResponseData
 * and the stored probe-fit session formats. ToNoah fills one session from an action. The
 * session-level fields come from the first non-null curve, and each curve index fills a main curve
 * and an end curve at the same index. FromNoah chooses its path from the runtime type of the
 * stored public data and, for one type, from the decoded module ID; any other type gives null.
 * Sample arrays are copied up to the smaller of source length and target capacity, so longer data
 * is cut off and target entries past that count are left unchanged.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Data.Common;
    using BriteMex.Data.Oae.ProbeFit200_1;

    using NoahProbeFitSession = BriteMex.Data.Oae.ProbeFit200_2.ProbeFitSession;
    using NoahProbeOtoSession = BriteMex.Data.Oae.ProbeFit200.ProbeFitSession;
    using NoahProbeFitStatus = BriteMex.Data.Oae.ProbeFit200_1.TProbeFitStatus;
    using NoahProbeFitCurve = BriteMex.Data.Oae.ProbeFit200_1.TProbeFitCurve;

    /// <summary>
    /// Provides some transformation methods for all probe fit related conversions.
    /// </summary>
    internal class ProbeFitConverters
    {
        /// <summary>
        /// Throws InvalidCastException if action.MeasurementData is not MeatalResponseData. The
        /// session's ProbeFitCurves and ProbeFitCurvesEnd must hold at least as many entries as the
        /// response data, because both are indexed by the same i.
        /// </summary>
        internal static NoahProbeFitSession ToNoah(IAction action)
        {
            NoahProbeFitSession session = new NoahProbeFitSession();
            MeatalResponseData meatalResponseCurves = (MeatalResponseData)action.MeasurementData;

            // Only the first non-null curve supplies the session-level level and time samples; if
            // every entry is null, those fields keep the new session's defaults.
            for (int i = 0; i < meatalResponseCurves.Count; i++)
            {
                if (meatalResponseCurves[i] != null)
                {
                    ToNoahProbeFitCurvePublic(meatalResponseCurves[i], session);
                    break;
                }
            }

            // Null entries are passed on as they are; both helpers return early for them, leaving
            // the matching session curves untouched.
            for (int i = 0; i < meatalResponseCurves.Count; i++)
            {
                ToNoahProbeFitCurve(meatalResponseCurves[i], session.ProbeFitCurves[i]);
                ToNoahProbeFitCurveEnd(meatalResponseCurves[i], session.ProbeFitCurvesEnd[i]);
            }

            return session;
        }

        /// <summary>
        /// Level and spectrum values go through ToDb10 and the volume goes through ToCc100;
        /// resolutions and start frequency are narrowed to float.
        /// </summary>
        private static void ToNoahProbeFitCurve(MeatalResponse meatalResponse, NoahProbeFitCurve noahProbeFitCurve)
        {
            if (meatalResponse == null)
            {
                return;
            }

            noahProbeFitCurve.Level = meatalResponse.Stimuluslevel.ToDb10();
            noahProbeFitCurve.ProbeFitStatus = ToNoahProbeFitStatus(meatalResponse.ProbeFitStatus);
            noahProbeFitCurve.EarCanalVolume = meatalResponse.EarCanalVolume.ToCc100();
            noahProbeFitCurve.FrequencyResolution = (float)meatalResponse.FrequencyResolution;
            noahProbeFitCurve.StartFrequency = (float)meatalResponse.StartFrequency;

            // Example: 300 spectrum values against a capacity of 256 copy only the first 256, and
            // no count is stored for the frequency samples.
            int count = Math.Min(meatalResponse.FrequencySpectrum.Length, noahProbeFitCurve.FrequencySamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                noahProbeFitCurve.FrequencySamples[i] = meatalResponse.FrequencySpectrum[i].ToDb10();
            }

            count = Math.Min(meatalResponse.TimeSpectrum.Length, noahProbeFitCurve.TimeSamples.Capacity);
            // Only the time samples get a stored count, and it is the clamped count, so it never
            // exceeds the target capacity.
            noahProbeFitCurve.NoOfTimeSamples = (short)count;
            noahProbeFitCurve.TimeResolution = (float)meatalResponse.TimeResolution;
            for (int i = 0; i < count; i++)
            {
                noahProbeFitCurve.TimeSamples[i] = (float)meatalResponse.TimeSpectrum[i];
            }
        }

        /// <summary>
        /// Writes only the end-live spectra and the time sample count into the end curve; its
        /// level, status, volume and resolutions are not set here.
        /// </summary>
        private static void ToNoahProbeFitCurveEnd(MeatalResponse meatalResponse, NoahProbeFitCurve noahProbeFitCurve)
        {
            if (meatalResponse == null)
            {
                return;
            }

            int count = Math.Min(meatalResponse.FrequencySpectrumEndLive.Length, noahProbeFitCurve.FrequencySamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                noahProbeFitCurve.FrequencySamples[i] = meatalResponse.FrequencySpectrumEndLive[i].ToDb10();
            }

            count = Math.Min(meatalResponse.TimeSpectrumEndLive.Length, noahProbeFitCurve.TimeSamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                noahProbeFitCurve.TimeSamples[i] = (float)meatalResponse.TimeSpectrumEndLive[i];
            }

            noahProbeFitCurve.NoOfTimeSamples = (short)count;
        }

        /// <summary>
        /// Sets TimeCurvesCorr to true and AccMeas to 1; FromNoahProbeFitCurvePublic later reads
        /// back only Level, SamplePeriod and Sample.
        /// </summary>
        private static void ToNoahProbeFitCurvePublic(MeatalResponse meatalResponse, ProbeFitSession session)
        {
            session.TimeCurvesCorr = TBool.True;
            session.Level = meatalResponse.Stimuluslevel.ToDb10();
            session.AccMeas = 1;

            int count = Math.Min(session.Sample.Capacity, meatalResponse.TimeSpectrum.Length);
            // SamplePeriod is TimeResolution divided by 1000: a TimeResolution of 20 gives 0.02,
            // and FromNoahProbeFitCurvePublic multiplies by 1000 to get 20 back.
            session.SamplePeriod = (float)(meatalResponse.TimeResolution / 1000.0);
            for (int i = 0; i < count; i++)
            {
                session.Sample[i] = (float)meatalResponse.TimeSpectrum[i];
            }
        }

        /// <summary>
        /// Any status without an explicit mapping is reported as Undefined.
        /// </summary>
        internal static TProbeFitStatus ToNoahProbeFitStatus(ProbeFitStatus probeFitStatus)
        {
            switch (probeFitStatus)
            {
                case ProbeFitStatus.Undefined:
                    return TProbeFitStatus.Undefined;
                case ProbeFitStatus.ProbeFitOk:
                    return TProbeFitStatus.ProbeFitOk;
                case ProbeFitStatus.ProbeOutsideEarCanal:
                    return TProbeFitStatus.ProbeOutsideEarCanal;
                case ProbeFitStatus.ProbeOccluded:
                    return TProbeFitStatus.ProbeOccluded;
                default:
                    return TProbeFitStatus.Undefined;
            }
        }

        /// <summary>
        /// Returns null when PublicData is null or of no recognised session type; both recognised
        /// paths first bring the stored data into a NoahProbeFitSession through FromFormat200_X.
        /// </summary>
        internal static MeatalResponseData FromNoah(NoahAction noahAction)
        {
            Creator creator = Creator.Other;
            NoahProbeFitSession noahSession = null;

            // Data of either of these types is tagged ZalriVio, which later rebuilds it curve by
            // curve.
            if (noahAction.PublicData is NoahProbeFitSession || noahAction.PublicData is ProbeFitSession)
            {
                noahSession = NoahProbeFitSession.FromFormat200_X((ProbeFitSession)noahAction.PublicData);
                creator = Creator.ZalriVio;
            }
            else if (noahAction.PublicData is NoahProbeOtoSession)
            {
                noahSession = NoahProbeFitSession.FromFormat200_X((NoahProbeOtoSession)noahAction.PublicData);

                // hack to get data stored from Capella
                int moduleADId = (noahAction.ActionData.ModuleId & unchecked((int)0xFFFF0000)) >> 16;
                int moduleId = noahAction.ActionData.ModuleId & 0xffff;
                // Example: moduleADId 20 with moduleId 2008 gives 2008 / 100 = 20, so moduleId
                // becomes 8 and the data is tagged Capella; a plain moduleId of 8 also matches,
                // because 8 / 100 = 0 leaves it unchanged.
                if ((moduleId / 100) == moduleADId)
                {
                    moduleId = moduleId % 100;
                }

                if (moduleADId == 20 && moduleId == 8)
                {
                    creator = Creator.Capella;
                }
                else
                {
                    creator = Creator.Other;
                }
            }

            if (noahSession == null)
            {
                return null;
            }

            MeatalResponseData meatalResponseData = new MeatalResponseData();
            // The loop count comes from the session, so MeatalResponseData must accept indexes up
            // to ProbeFitCurves.Count - 1.
            if (creator == Creator.ZalriVio)
            {
                for (int i = 0; i < noahSession.ProbeFitCurves.Count; i++)
                {
                    meatalResponseData[i] = FromNoahProbeFitCurve(noahSession.ProbeFitCurves[i]);
                    UpdateProbeFitEndCurves(meatalResponseData[i], noahSession.ProbeFitCurvesEnd[i]);
                }
            }
            else
            {
                // Other creators carry only session-level data, so every slot of the new
                // MeatalResponseData gets its own MeatalResponse built from the same session
                // fields.
                for (int i = 0; i < meatalResponseData.Count; i++)
                {
                    meatalResponseData[i] = FromNoahProbeFitCurvePublic(noahSession, creator);
                }
            }

            return meatalResponseData;
        }

        /// <summary>
        /// Adds end-live spectra to a response that FromNoahProbeFitCurve has already built.
        /// </summary>
        private static void UpdateProbeFitEndCurves(MeatalResponse meatalResponse, NoahProbeFitCurve noahProbeFitCurve)
        {
            int count = Math.Min(meatalResponse.FrequencySpectrumEndLive.Length, noahProbeFitCurve.FrequencySamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                // A raw value of -32767 is stored as -32767 and is not passed through FromDb10.
                meatalResponse.FrequencySpectrumEndLive[i] = noahProbeFitCurve.FrequencySamples[i] != -32767 ? noahProbeFitCurve.FrequencySamples[i].FromDb10() : -32767d;
            }

            count = Math.Min(meatalResponse.TimeSpectrumEndLive.Length, noahProbeFitCurve.TimeSamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                meatalResponse.TimeSpectrumEndLive[i] = noahProbeFitCurve.TimeSamples[i] != -32767f ? noahProbeFitCurve.TimeSamples[i] : -32767f;
            }
        }

        /// <summary>
        /// Fills only the stimulus level, time resolution and time samples; status, ear canal
        /// volume and frequency data keep MeatalResponse defaults.
        /// </summary>
        private static MeatalResponse FromNoahProbeFitCurvePublic(ProbeFitSession session, Creator creator)
        {
            MeatalResponse meatalResponse = new MeatalResponse();

            meatalResponse.Stimuluslevel = session.Level.FromDb10();

            // The loop writes TimeSpectrum, and the count is bounded by the TimeSpectrum
            // length.
            int count = Math.Min(session.Sample.Capacity, meatalResponse.TimeSpectrum.Length);
            meatalResponse.TimeResolution = session.SamplePeriod * 1000;
            for (int i = 0; i < count; i++)
            {
                meatalResponse.TimeSpectrum[i] = session.Sample[i];
            }

            return meatalResponse;
        }

        /// <summary>
        /// Reverses ToNoahProbeFitCurve: level and frequency samples go through FromDb10 and volume
        /// through FromCc100.
        /// </summary>
        private static MeatalResponse FromNoahProbeFitCurve(NoahProbeFitCurve noahProbeFitCurve)
        {
            MeatalResponse meatalResponse = new MeatalResponse();

            meatalResponse.ProbeFitStatus = FromNoahProbeFitStatus(noahProbeFitCurve.ProbeFitStatus);
            meatalResponse.EarCanalVolume = noahProbeFitCurve.EarCanalVolume.FromCc100();
            meatalResponse.Stimuluslevel = noahProbeFitCurve.Level.FromDb10();
            meatalResponse.FrequencyResolution = noahProbeFitCurve.FrequencyResolution;
            meatalResponse.StartFrequency = noahProbeFitCurve.StartFrequency;

            int count = Math.Min(meatalResponse.FrequencySpectrum.Length, noahProbeFitCurve.FrequencySamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                meatalResponse.FrequencySpectrum[i] = noahProbeFitCurve.FrequencySamples[i].FromDb10();
            }

            // NoOfTimeSamples is not read; the copy runs to the smaller of the TimeSpectrum length
            // and the TimeSamples capacity.
            count = Math.Min(meatalResponse.TimeSpectrum.Length, noahProbeFitCurve.TimeSamples.Capacity);
            for (int i = 0; i < count; i++)
            {
                meatalResponse.TimeSpectrum[i] = noahProbeFitCurve.TimeSamples[i];
            }

            return meatalResponse;
        }

        /// <summary>
        /// Unmapped statuses fall back to Undefined, matching ToNoahProbeFitStatus.
        /// </summary>
        internal static ProbeFitStatus FromNoahProbeFitStatus(NoahProbeFitStatus tProbeFitStatus)
        {
            switch (tProbeFitStatus)
            {
                case NoahProbeFitStatus.Undefined:
                    return ProbeFitStatus.Undefined;
                case NoahProbeFitStatus.ProbeFitOk:
                    return ProbeFitStatus.ProbeFitOk;
                case NoahProbeFitStatus.ProbeOutsideEarCanal:
                    return ProbeFitStatus.ProbeOutsideEarCanal;
                case NoahProbeFitStatus.ProbeOccluded:
                    return ProbeFitStatus.ProbeOccluded;
                default:
                    return ProbeFitStatus.Undefined;

            }
        }
    }
}
