/*
 * Holds a probe-fit result: status, ear canal volume, probe-fit and stimulus levels, and two pairs
 * of time and frequency spectra of SpectrumSize values, with their resolutions. Clone gives a copy
 * whose four arrays are independent of the original's.
 */
namespace BriteMex.Plugin.Oae.Common.Types
{
    public class MeatalResponse
    {
        public const int probeFitStimulusLevel = 85;
        private ProbeFitStatus probeFitStatus = ProbeFitStatus.Undefined;
        public ProbeFitStatus ProbeFitStatus
        {
            get { return probeFitStatus; }
            set { probeFitStatus = value; }
        }

        private double earCanalVolume = 0.0;
        public double EarCanalVolume
        {
            get { return earCanalVolume; }
            set { earCanalVolume = value; }
        }

        private double probeFitLevel = 0.0;
        public double ProbeFitLevel
        {
            get { return probeFitLevel; }
            set { probeFitLevel = value; }
        }

        private double stimuluslevel = 0.0;
        public double Stimuluslevel
        {
            get { return stimuluslevel; }
            set { stimuluslevel = value; }
        }

        /// <summary>
        /// Every array here is created with this length, and Clone copies exactly this many
        /// elements. An assigned array shorter than this makes Clone throw
        /// IndexOutOfRangeException, and elements past this length are dropped from the clone.
        /// </summary>
        public const int SpectrumSize = 256;
        private double[] timeSpectrum = new double[SpectrumSize];
        public double[] TimeSpectrum
        {
            get { return timeSpectrum; }
            set { timeSpectrum = value; }
        }

        private double timeResolution = 25.000000;
        public double TimeResolution
        {
            get { return timeResolution; }
            set { timeResolution = value; }
        }

        private double frequencyResolution = 39.0625;
        public double FrequencyResolution
        {
            get { return frequencyResolution; }
            set { frequencyResolution = value; }
        }

        private double startFrequency = 0.0;
        public double StartFrequency
        {
            get { return startFrequency; }
            set { startFrequency = value; }
        }

        private double[] frequencySpectrum = new double[SpectrumSize];
        public double[] FrequencySpectrum
        {
            get { return frequencySpectrum; }
            set { frequencySpectrum = value; }
        }

        /// <summary>
        /// A second time and frequency pair that follows the same size rules as the first; Clone
        /// copies it separately.
        /// </summary>
        private double[] timeSpectrumEndLive = new double[SpectrumSize];
        public double[] TimeSpectrumEndLive
        {
            get { return timeSpectrumEndLive; }
            set { timeSpectrumEndLive = value; }
        }

        private double[] frequencySpectrumEndLive = new double[SpectrumSize];
        public double[] FrequencySpectrumEndLive
        {
            get { return frequencySpectrumEndLive; }
            set { frequencySpectrumEndLive = value; }
        }


        /// <summary>
        /// MemberwiseClone alone would leave the four arrays shared between original and clone, so
        /// each is replaced by a fresh SpectrumSize array and filled element by element; scalar
        /// fields and ProbeFitStatus come across through MemberwiseClone.
        /// </summary>
        public MeatalResponse Clone()
        {
            var clone = (MeatalResponse) MemberwiseClone();
            clone.FrequencySpectrum = new double[SpectrumSize];
            clone.TimeSpectrum = new double[SpectrumSize];
            clone.FrequencySpectrumEndLive = new double[SpectrumSize];
            clone.TimeSpectrumEndLive = new double[SpectrumSize];
            for (int i = 0; i < SpectrumSize; i++)
            {
                clone.FrequencySpectrum[i] = frequencySpectrum[i];
                clone.TimeSpectrum[i] = timeSpectrum[i];
                clone.FrequencySpectrumEndLive[i] = frequencySpectrumEndLive[i];
                clone.TimeSpectrumEndLive[i] = timeSpectrumEndLive[i];
            }
            return clone;
        }

    }
}
