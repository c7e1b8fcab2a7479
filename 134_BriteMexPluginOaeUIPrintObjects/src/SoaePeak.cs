/*
 * Represents one SOAE spectral peak for printing, pairing each numeric value with a string
 * attribute that its setter fills in.
 */
using System;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class SoaePeak
    {
        private double frequency;
        private double level;
        private double noise;
        private double snr;

        [XmlAttribute]
        public double Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                // Convert.ToInt32 rounds the frequency to a whole number, taking halves to the
                // even neighbour: 1250.5 gives "1250" and 1251.5 gives "1252". It throws
                // OverflowException for values outside the Int32 range.
                if (double.IsNaN(value))
                    FrequencyString = string.Empty;
                else FrequencyString = Convert.ToInt32(value).ToString("D");
            }
        }

        [XmlAttribute]
        public string FrequencyString { get; set; }

        [XmlAttribute]
        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                // Level, Noise and SNR all follow the same rule: NaN prints empty, and anything
                // else gets one decimal in the current culture, so 7.46 prints as "7.5".
                if (double.IsNaN(value))
                    LevelString = string.Empty;
                else LevelString = value.ToString("F1");
            }
        }

        [XmlAttribute]
        public string LevelString { get; set; }

        [XmlAttribute]
        public double Noise
        {
            get { return noise; }
            set
            {
                noise = value;
                if (double.IsNaN(value))
                    NoiseString = string.Empty;
                else NoiseString = value.ToString("F1");
            }
        }

        [XmlAttribute]
        public string NoiseString { get; set; }

        [XmlAttribute]
        public double SNR
        {
            get { return snr; }
            set
            {
                snr = value;
                if (double.IsNaN(value))
                    SNRString = string.Empty;
                else SNRString = value.ToString("F1");
            }
        }

        [XmlAttribute]
        public string SNRString { get; set; }
    }
}
