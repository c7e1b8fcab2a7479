/*
 * Holds one TE/SE OAE measurement result: its setup, accepted and rejected sweep counts, two
 * buffers split by odd and even index, signal and noise spectra, an optional probe-fit response,
 * per-band statistics and peak slots. TeSeStatistics builds one TeSeBandStatistics for every
 * TeSeBand value with that band's frequency, and each band's outcome is an
 * AcceptanceCriteriaResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    /// <summary>
    /// Only three values exist, 0 to 2 in declaration order, and every later name is an alias. Code
    /// and serialization therefore see just those three values, Enum.ToString may print any name
    /// sharing a value, and the default 0 is NoAcceptanceCriteria.
    /// </summary>
    public enum AcceptanceCriteriaResult
    {
        NoAcceptanceCriteria,
        NotAccepted,
        Accepted,
        /// <summary>
        /// The names the USB-Lite device control uses.
        /// </summary>
        Passed = Accepted,
        Failed = NotAccepted,
        NotEvaluated = NoAcceptanceCriteria,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Pass = Accepted, Fail = NotAccepted, None = NoAcceptanceCriteria,
    }

    /// <summary>
    /// KnownType lets DataContractSerializer restore MeasurementSetup as TeMeasurementSetup or
    /// SeMeasurementSetup, even though the property is typed as the common base.
    /// </summary>
    [DataContract]
    [KnownType(typeof(TeMeasurementSetup))]
    [KnownType(typeof(SeMeasurementSetup))]
    public class TeSeOaeData : ICurve
    {
        public const int BufferSize = 1024; // max number of processed samples including padding to increase resolution
        public const int SpectrumSize = 256; // number of spectral elements, real interval is 1:129
        public const int PeakSize = 20;

        [DataMember]
        public TeSeMeasurementSetupCommon MeasurementSetup
        {
            get;
            set;
        }

        [DataMember]
        public MeasurementResult TeSeResult
        {
            get;
            set;
        }

        [DataMember]
        public int AcceptedSweeps
        {
            get;
            set;
        }

        [DataMember]
        public int RejectedSweeps
        {
            get;
            set;
        }

        // odd index (1, 3, 5 etc)
        private double[] bufferA = new double[BufferSize];
        [DataMember]
        public double[] BufferA
        {
            get { return bufferA; }
            set { bufferA = value; }
        }

        // even index (2, 4, 6 etc)
        private double[] bufferB = new double[BufferSize];
        [DataMember]
        public double[] BufferB
        {
            get { return bufferB; }
            set { bufferB = value; }
        }

        // time resolution, sampling interval (us)
        private double timeResolution = 25.000;
        [DataMember]
        public double TimeResolution
        {
            get { return timeResolution; }
            set { timeResolution = value; }
        }

        // frequency resolution, spectral resolution (Hz)
        private double frequencyResolution = 39.0625;
        /// <summary>
        /// The default 39.0625 Hz equals 1 / (25 µs × BufferSize 1024).
        /// </summary>
        [DataMember]
        public double FrequencyResolution
        {
            get { return frequencyResolution; }
            set { frequencyResolution = value; }
        }

        private double startFrequency;
        [DataMember]
        public double StartFrequency
        {
            get { return startFrequency; }
            set { startFrequency = value; }
        }

        // signal power spectrum (dB)
        private double[] signalSpectrum = new double[SpectrumSize];
        [DataMember]
        public double[] SignalSpectrum
        {
            get { return signalSpectrum; }
            set { signalSpectrum = value; }
        }

        // noise power spectrum (dB)
        private double[] noiseSpectrum = new double[SpectrumSize];
        [DataMember]
        public double[] NoiseSpectrum
        {
            get { return noiseSpectrum; }
            set { noiseSpectrum = value; }
        }

        /// <summary>
        /// Unlike most members here, this starts as null, so readers must check it before use.
        /// </summary>
        private MeatalResponse meatalResponse;
        [DataMember]
        public MeatalResponse MeatalResponse
        {
            get { return meatalResponse; }
            set { meatalResponse = value; }
        }

        private TeSeStatistics statistics = new TeSeStatistics();
        [DataMember]
        public TeSeStatistics Statistics
        {
            get { return statistics; }
            set { statistics = value; }
        }

        // measurement timestamp
        private DateTime timestamp;
        [DataMember]
        public DateTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        // measurement comment
        private string comment = string.Empty;
        [DataMember]
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        // measurement duration
        private int time;
        [DataMember]
        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// The array is created with PeakSize slots, but each slot holds null until a SePeak is
        /// stored.
        /// </summary>
        private SePeak[] soeaPeak = new SePeak[PeakSize];
        [DataMember]
        public SePeak[] SoeaPeak
        {
            get { return soeaPeak; }
            set { soeaPeak = value; }
        }

        #region ICurve Members

        /// <summary>
        /// This explicit ICurve implementation hands out the typed setup as IMeasurementSetup, and
        /// returns null while MeasurementSetup is unset.
        /// </summary>
        IMeasurementSetup ICurve.MeasurementSetup
        {
            get
            {
                return MeasurementSetup;
            }
        }

        #endregion
    }

    [DataContract]
    public class TeSeStatistics : IEnumerable, IEnumerable<TeSeBandStatistics>
    {
        private Dictionary<TeSeBand, TeSeBandStatistics> dictionary;

        /// <summary>
        /// Adds one entry per TeSeBand value from Enum.GetValues, so a band added to the enum gets
        /// an entry automatically but has a NaN frequency until BandValue handles it.
        /// DataContractSerializer skips this constructor, so a deserialized instance holds only the
        /// serialized List.
        /// </summary>
        public TeSeStatistics()
        {
            dictionary = new Dictionary<TeSeBand, TeSeBandStatistics>();
            foreach (TeSeBand band in Enum.GetValues(typeof(TeSeBand)))
            {
                dictionary.Add(band, new TeSeBandStatistics { Frequency = BandValue(band) });
            }
        }

        private double BandValue(TeSeBand band)
        {
            switch (band)
            {
                case TeSeBand.f1kHz:
                    return 1000.0;
                case TeSeBand.f1_5kHz:
                    return 1500;
                case TeSeBand.f2kHz:
                    return 2000;
                case TeSeBand.f3kHz:
                    return 3000;
                case TeSeBand.f4kHz:
                    return 4000;
                // Overall, and any band not listed, gets NaN instead of a frequency.
                case TeSeBand.Overall:
                    return Double.NaN;
                default:
                    return Double.NaN;
            }
        }

        /// <summary>
        /// The setter swaps the whole dictionary; afterwards the indexer throws
        /// KeyNotFoundException for any band the new dictionary lacks.
        /// </summary>
        [DataMember]
        public Dictionary<TeSeBand, TeSeBandStatistics> List
        {
            get { return dictionary; }
            set { dictionary = value; }
        }

        public TeSeBandStatistics this[TeSeBand band]
        {
            get { return dictionary[band]; }
        }

        #region IEnumerable Members

        /// <summary>
        /// This public non-generic enumerator is the one foreach picks on a TeSeStatistics
        /// variable, so items arrive as object; the explicit generic version yields the same
        /// values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (TeSeBandStatistics item in dictionary.Values)
            {
                yield return item;
            }
        }
        #endregion

        IEnumerator<TeSeBandStatistics> IEnumerable<TeSeBandStatistics>.GetEnumerator()
        {
            foreach (TeSeBandStatistics item in dictionary.Values)
            {
                yield return item;
            }
        }
    }

    [DataContract]
    public class TeSeBandStatistics
    {
        [DataMember]
        public double Frequency
        { get; set; }

        [DataMember]
        public double EmissionStrength
        {
            get;
            set;
        }

        [DataMember]
        public double SNRatio
        {
            get;
            set;
        }

        [DataMember]
        public double Correlation
        {
            get;
            set;
        }

        [DataMember]
        public AcceptanceCriteriaResult Accepted
        {
            get;
            set;
        }

        /// <summary>
        /// Measured values start as NaN rather than 0, and Accepted keeps its default,
        /// NoAcceptanceCriteria.
        /// </summary>
        public TeSeBandStatistics()
        {
            Frequency = Double.NaN;
            EmissionStrength = Double.NaN;
            SNRatio = Double.NaN;
            Correlation = Double.NaN;
        }

        /// <summary>
        /// Correlation squared as a percentage: 0.9 gives 81, and a NaN correlation gives NaN.
        /// </summary>
        public double CoefficientOfDetermination
        {
            get { return Correlation * Correlation * 100; }
        }
    }

    /// <summary>
    /// Holds the frequency, level, noise and Snr of one peak; all start at 0.
    /// </summary>
    [DataContract]
    public class SePeak
    {
        private double frequency;
        [DataMember]
        public double Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        private double level;
        [DataMember]
        public double Level
        {
            get { return level; }
            set { level = value; }
        }

        private double noise;
        [DataMember]
        public double Noise
        {
            get { return noise; }
            set { noise = value; }
        }

        private double snr;
        [DataMember]
        public double Snr
        {
            get { return snr; }
            set { snr = value; }
        }
    }

}
