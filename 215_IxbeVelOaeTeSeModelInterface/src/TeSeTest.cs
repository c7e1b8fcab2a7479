/*
 * Records one test curve. The base Curve keeps the comment, setup, meatal response and timestamp,
 * while this class adds two buffers, the signal and noise spectra with their resolutions, the
 * result, the sweep counts and the per-band statistics. The setup is typed as the general
 * MeasurementSetup, so either a TeMeasurementSetup or an SeMeasurementSetup can be passed. The
 * enums below give stimulus corrections, bands and stimulus types, each with alias names that
 * share underlying values.
 */
using IxbeVel.Oae.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSeTest : Curve
    {
        /// <summary>
        /// curveId is not passed to the base and is kept here instead. The arrays and statistics
        /// are stored by reference, not copied, and nothing is checked for null or for matching
        /// lengths.
        /// </summary>
        public TeSeTest(
            int curveId,
            string comment,
            MeasurementSetup measurementSetup,
            MeatalResponse meatalResponse,
            DateTime timestamp,
            double timeResolution,
            double[] bufferA,
            double[] bufferB,
            double frequencyResolution,
            double[] signalSpectrum,
            double[] noiseSpectrum,
            MeasurementResult teSeResult,
            double time,
            int acceptedSweeps,
            int rejectedSweeps,
            TeSeStatistics statistics)
            : base(
                  comment,
                  measurementSetup,
                  meatalResponse,
                  timestamp)
        {
            CurveId = curveId;
            TimeResolution = timeResolution;
            BufferA = bufferA;
            BufferB = bufferB;
            FrequencyResolution = frequencyResolution;
            SignalSpectrum = signalSpectrum;
            NoiseSpectrum = noiseSpectrum;
            TeSeResult = teSeResult;
            Time = time;
            AcceptedSweeps = acceptedSweeps;
            RejectedSweeps = rejectedSweeps;
            Statistics = statistics;
        }

        [DataMember]
        public int CurveId { get; private set; }
        [DataMember]
        public double TimeResolution { get; private set; }
        [DataMember]
        public double[] BufferA { get; private set; }
        [DataMember]
        public double[] BufferB { get; private set; }
        [DataMember]
        public double FrequencyResolution { get; private set; }
        [DataMember]
        public double[] SignalSpectrum { get; private set; }
        [DataMember]
        public double[] NoiseSpectrum { get; private set; }
        [DataMember]
        public MeasurementResult TeSeResult { get; private set; }
        [DataMember]
        public double Time { get; private set; }
        [DataMember]
        public int AcceptedSweeps { get; private set; }
        [DataMember]
        public int RejectedSweeps { get; private set; }
        [DataMember]
        public TeSeStatistics Statistics { get; private set; }
    }

    [DataContract]
    public enum TeSeStimulusCorrection
    {
        /// <summary>
        /// None has the same value as Unknown, so comparisons cannot tell the two apart.
        /// </summary>
        [EnumMember] Unknown = 0,
        [EnumMember] CouplerCorrected = 1,
        [EnumMember] CavityCorrected = 2,
        [EnumMember] InSituTeSe = 3,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        None = Unknown, Calculated = 45056, Calibration = 45057, DS = 45058, ECE = 45059,
        Etymotic = 45060, SL = 45061,
    }

    [DataContract]
    public enum TeSeBand
    {
        /// <summary>
        /// The values 1 to 5, f1kHz to f4kHz, are the bands that TeSeAcceptanceCriteria's indexer
        /// accepts; Unknown, Overall and Wideband make it throw.
        /// </summary>
        Unknown = 0,
        f1kHz = 1,
        f1_5kHz = 2,
        f2kHz = 3,
        f3kHz = 4,
        f4kHz = 5,
        Overall = 6,
        // names the TE presentation (348) uses; Wideband has no statistics of its own
        Band1000 = f1kHz, Band1500 = f1_5kHz, Band2000 = f2kHz, Band3000 = f3kHz, Band4000 = f4kHz, All = Overall,
        /// <summary>
        /// Wideband has its own value, 7, unlike the aliases around it, so it is a separate band
        /// rather than another name for Overall.
        /// </summary>
        Wideband = 7,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        None = Unknown, B1000 = f1kHz, B1500 = f1_5kHz, B2000 = f2kHz, B3000 = f3kHz,
        B4000 = f4kHz, Total = Overall,
    }

    [DataContract]
    public enum StimulusType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Click = 1,
        /// <summary>
        /// PureTone and Tonal are one value, while LinearSwept matches none of the annotated
        /// members.
        /// </summary>
        [EnumMember] PureTone = 2,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        ClickWave = Click, Tonal = PureTone, LinearSwept = 45056,
    }
}
