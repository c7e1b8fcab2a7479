/*
 * Holds one probe's calibration data in a form the XML serializer can store: microphone and
 * speaker sensitivities per frequency, admittance reference data, latency and polarity flags. The
 * serializer cannot write Complex lists directly, so each one has a ComplexXml mirror list.
 * PreSave must run before writing, to fill the mirrors, and PostLoad after reading, to rebuild the
 * Complex lists. ComplexXml stores each value's real and imaginary parts as attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using NorsaVel.GenericXmlSerializer;
using Complex = System.Numerics.Complex;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public class ProbeCalibrationData
    {
        public ProbeCalibrationData()
            : this(false)
        {
        }

        /// <summary>
        /// With false, every list is empty; the parameterless constructor, which the XML serializer
        /// uses, takes this path. With true, the microphone and speaker tables get NaN placeholders
        /// at their frequencies.
        /// </summary>
        public ProbeCalibrationData(bool initializeEmpty)
        {
            SpkFrequencies = new List<int>();
            MicFrequencies = new List<int>();
            ResponseFrequencies = new List<int>();

            Mic_V_per_Pa = new List<double>();
            Spk1_Pa_per_V = new List<double>();
            Spk2_Pa_per_V = new List<double>();

            H0_XML = new List<ComplexXml>();
            Y0_XML = new List<ComplexXml>();
            CouplerResponse_XML = new List<ComplexXml>();

            YFrequencies = new List<double>();
            Latency_n = 0;

            MicGainStep2_dB = 30.0;
            Calibrated = false;
            if (initializeEmpty == false) return;

            // Make all values in terms of ISO determined (R20) frequencies for Microphone
            foreach (var isoFreqHz in NorsaVel.NumLib.ISOFrequencies.Lists.IsoR20)
            {
                // Only R20 frequencies from 200 Hz to 10000 Hz inclusive are kept. The int cast
                // drops any fractional part, and NaN marks each point as not yet measured.
                if (isoFreqHz < 200) continue;
                if (isoFreqHz > 10000) continue;

                MicFrequencies.Add((int) isoFreqHz);
                Mic_V_per_Pa.Add(double.NaN);
            }

            // Init Spk1, Spk2 with audiometric frequencies
            SpkFrequencies = Signals.AudiometricFrequencies.ToList();
            // The two speaker lists are kept the same length as SpkFrequencies, so index i in all
            // three refers to the same frequency.
            for (int i = 0; i < SpkFrequencies.Count; i++)
            {
                Spk1_Pa_per_V.Add(double.NaN);
                Spk2_Pa_per_V.Add(double.NaN);
            }
            // Turns the empty XML lists into empty Complex lists, so H0, Y0 and CouplerResponse
            // are not null.
            PostLoad();
        }

        [XmlAttribute]
        public int Latency_n { get; set; }

        /// <summary>
        /// Copies through an XML round trip, so only what the serializer writes is carried across;
        /// XmlIgnore members are not copied directly.
        /// </summary>
        public ProbeCalibrationData CloneTyped()
        {
            var s = GenericXmlSerializer.ObjectToXmlString(this);
            return GenericXmlSerializer.XmlStringToObject<ProbeCalibrationData>(s);
        }

        [XmlAttribute]
        public bool Calibrated { get; set; }

        [XmlAttribute]
        public string Serial { get; set; }

        [XmlAttribute]
        public DateTime Date { get; set; }

        [XmlArray]
        public List<int> SpkFrequencies { get; set; }

        [XmlArray]
        public List<double> Spk1_Pa_per_V { get; set; }

        [XmlArray]
        public List<double> Spk2_Pa_per_V { get; set; }

        public double Spk1Click_PePa_per_V { get; set; }
        public double Spk1LogChirp_Pa_per_V { get; set; }
        public double Spk2LogChirp_Pa_per_V { get; set; }

        #region Admittance

        [XmlArray]
        public List<double> YFrequencies { get; set; }

        [XmlArray]
        public List<ComplexXml> CouplerResponse_XML { get; set; }

        [XmlIgnore]
        public List<Complex> CouplerResponse { get; set; }

        [XmlArray]
        public List<ComplexXml> H0_XML { get; set; }

        [XmlArray]
        public List<ComplexXml> Y0_XML { get; set; }

        [XmlIgnore]
        public List<Complex> Y0 { get; set; }

        [XmlIgnore]
        public List<Complex> H0 { get; set; }

        #endregion

        public void PostLoad()
        {
            // Select on a null mirror list throws ArgumentNullException, so every XML list must be
            // non-null here.
            H0 = H0_XML.Select(z => z.Z).ToList();
            Y0 = Y0_XML.Select(z => z.Z).ToList();
            CouplerResponse = CouplerResponse_XML.Select(z => z.Z).ToList();
        }

        public void PreSave()
        {
            // A null Complex list makes its mirror null instead of throwing.
            H0_XML = H0?.Select(z => new ComplexXml(z)).ToList();
            Y0_XML = Y0?.Select(z => new ComplexXml(z)).ToList();
            CouplerResponse_XML = CouplerResponse?.Select(z => new ComplexXml(z)).ToList();
        }

        [XmlArray]
        public List<int> MicFrequencies { get; set; }

        [XmlArray]
        public List<int> ResponseFrequencies { get; set; }

        [XmlArray]
        public List<double> Mic_V_per_Pa { get; set; }

        public double MicGainStep2_dB { get; set; }

        public double Mic_Offset_dBSPL { get; set; }

        public bool PolarityInvertMic { get; set; }
        public bool PolarityInvertSpk1 { get; set; }
        public bool PolarityInvertSpk2 { get; set; }
    }

    public class ComplexXml
    {
        /// <summary>
        /// The XML serializer needs this parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public ComplexXml()
        {
        }

        public ComplexXml(Complex z) : this(z.Real, z.Imaginary)
        {
        }

        public ComplexXml(double re, double im)
        {
            Re = re;
            Im = im;
        }

        [XmlAttribute]
        public double Re { get; set; }

        [XmlAttribute]
        public double Im { get; set; }

        /// <summary>
        /// Re and Im are the stored state; Z builds a new Complex from them on each read, and
        /// setting Z splits the value back into the two parts.
        /// </summary>
        [XmlIgnore]
        public Complex Z
        {
            get { return new Complex(Re, Im); }
            set
            {
                Re = value.Real;
                Im = value.Imaginary;
            }
        }
    }
}
