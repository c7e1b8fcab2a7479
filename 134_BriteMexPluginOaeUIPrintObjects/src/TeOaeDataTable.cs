/*
 * Collects one TeSeOaeData measurement into a record shaped for XML serialization, with scalar
 * values as attributes and per-band values as arrays. Initialize copies the setup, timestamp, ear,
 * device and result data, then fills the per-band lists. Several setters also fill a companion
 * string property, so each number or date has a display form in which the sentinel or NaN value
 * becomes empty text. The per-band lists grow together, one entry per band, while the
 * minimum-correlation and minimum-SNR lists follow the acceptance criteria.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;


namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class TeOaeDataTable
    {
        /// <summary>
        /// Every list starts empty and Initialize only appends to them, so calling Initialize twice
        /// on one instance adds a second set of rows.
        /// </summary>
        public TeOaeDataTable()
        {
            Frequencies = new List<string>();
            Correlation = new List<double>();
            CorrelationStrings = new List<string>();
            Emission = new List<double>();
            EmissionStrings = new List<string>();
            SNR = new List<double>();
            SNRStrings = new List<string>();
            MinimumCorrelation = new List<string>();
            MinimumSNR = new List<string>();
            Accepted = new List<string>();
            AcceptedStrings = new List<string>();
        }

        private DateTime timeStamp;
        /// <summary>
        /// The setter fills TimeStampString in "g" format, which is short date plus short time in
        /// the current culture.
        /// </summary>
        [XmlAttribute]
        public DateTime TimeStamp 
        { 
            get => timeStamp;
            set 
            {
                timeStamp = value;
                TimeStampString = TimeStamp.ToString("g");
            } 
        }

        [XmlAttribute]
        public String ButtonTitle { get; set; }

        [XmlAttribute]
        public String MeasurementEar { get; set; }

        [XmlAttribute]
        public int CurveIndex { get; set; }

        private double level;
        /// <summary>
        /// LevelString is empty unless the level is positive and not -32767. For example, 80 gives
        /// "80", while 0 or any negative value gives empty text.
        /// </summary>
        [XmlAttribute]
        public double Level 
        { 
            get => level; 
            set 
            {
                level = value;
                if (level > 0 && level != -32767)
                {
                    LevelString = level.ToString();
                }
                else
                {
                    LevelString = string.Empty;
                }
            }
        }

        [XmlAttribute]
        public String LevelString { get; set; }

        [XmlAttribute]
        public String Result { get; set; }

        private bool nonLinearStimulus;
        /// <summary>
        /// The setter keeps NonLinearStimulusString in step, using the localized non-linear or
        /// linear label.
        /// </summary>
        [XmlAttribute]
        public bool NonLinearStimulus
        {
            get => nonLinearStimulus;
            set
            {
                nonLinearStimulus = value;
                if (nonLinearStimulus)
                {
                    NonLinearStimulusString = StringResources.strNonLinear;
                }
                else
                {
                    NonLinearStimulusString = StringResources.strLinear;
                }
            }
        }

        [XmlAttribute]
        public String NonLinearStimulusString { get; set; }

        [XmlArray]
        public List<string> Frequencies { get; set; }

        [XmlArray]
        public List<double> Correlation { get; set; }

        [XmlArray]
        public List<string> CorrelationStrings { get; set; }

        [XmlArray]
        public List<double> Emission { get; set; }

        [XmlArray]
        public List<string> EmissionStrings { get; set; }

        [XmlArray]
        public List<double> SNR { get; set; }

        [XmlArray]
        public List<string> SNRStrings { get; set; }

        [XmlArray]
        public List<string> Accepted { get; set; }

        [XmlArray]
        public List<string> AcceptedStrings { get; set; }

        [XmlArray]
        public List<string> MinimumCorrelation { get; set; }

        [XmlArray]
        public List<string> MinimumSNR { get; set; }


        private string timeStampString;
        /// <summary>
        /// The getter always formats TimeStamp with "g", so text assigned here, for example during
        /// deserialization, is stored but never returned.
        /// </summary>
        [XmlAttribute]
        public String TimeStampString 
        {
            get => TimeStamp.ToString("g");
            set => timeStampString = value; 
        }

        private int deviceSerialNo;
        /// <summary>
        /// -32767 gives empty text; every other value, including 0 and negative values, gives its
        /// decimal form.
        /// </summary>
        [XmlAttribute]
        public int DeviceSerialNo
        {
            get => deviceSerialNo;
            set
            {
                deviceSerialNo = value;
                if(deviceSerialNo == -32767)
                {
                    DeviceSerialNoString = string.Empty;
                }
                else
                {
                    DeviceSerialNoString = deviceSerialNo.ToString();
                }
            }
        }

        [XmlAttribute]
        public String DeviceSerialNoString { get; set; }

        private string calibrationDateString;
        private DateTime calibrationDate;

        [XmlAttribute]
        public DateTime CalibrationDate
        {
            get => calibrationDate;
            set
            {
                calibrationDate = value;
                CalibrationDateString = CalibrationDate.ToString("g");
            }
        }

        /// <summary>
        /// Works like TimeStampString: the getter formats CalibrationDate, and assigned text does
        /// not change what is read.
        /// </summary>
        [XmlAttribute]
        public String CalibrationDateString
        {
            get => CalibrationDate.ToString("g");
            set => calibrationDateString = value;
        }

        private double meatalCorrelation;
        /// <summary>
        /// NaN gives empty text; any other value is rounded to two places, so 0.8761 gives "0.88".
        /// Math.Round rounds midpoints to the even digit by default.
        /// </summary>
        [XmlAttribute]
        public Double MeatalCorrelation
        {
            get => meatalCorrelation;
            set
            {
                meatalCorrelation = value;
                if(double.IsNaN(meatalCorrelation))
                {
                    MeatalCorrelationString = string.Empty;
                }
                else
                {
                    MeatalCorrelationString = Math.Round(meatalCorrelation, 2).ToString();
                }
            }
        }

        [XmlAttribute]
        public String MeatalCorrelationString { get; set; }


        /// <summary>
        /// Overall becomes the localized "all" label and Unknown becomes empty, which makes Initialize
        /// drop that band. Every other band uses its enum text.
        /// </summary>
        private string ConvertFreqToTeSeBand(TeSeBand band)
        {
            switch (band)
            {
                case TeSeBand.Overall:
                    return StringResources.strAll;
                case TeSeBand.Unknown:
                    return string.Empty;
                default:
                    return NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(band);
            }
        }

        public void Initialize(TeSeOaeData teData, Ear ear, int curveIndex)
        {
            // The cast throws if the setup is not a TeMeasurementSetup. It supplies the title,
            // stimulus level, stimulus mode and acceptance criteria.
            var setup = (TeMeasurementSetup)teData.MeasurementSetup;

            CurveIndex = curveIndex;
            ButtonTitle = setup.Title;
            TimeStamp = teData.Timestamp;

            // Every ear value other than Left is labelled as right.
            if (ear == Ear.Left)
            {
                MeasurementEar = StringResources.strLeft;
            }
            else
            {
                MeasurementEar = StringResources.strRight;
            }
            Level = setup.StimulusLevel;
            NonLinearStimulus = setup.NonLinearStimulus;
            DeviceSerialNo = teData.MeasurementSetup.DeviceSerialNo;
            CalibrationDate = teData.MeasurementSetup.CalibrationDate;
            // MathUtil.GetCorrelation compares the two meatal time spectra. A NaN result shows as
            // empty text through the setter.
            MeatalCorrelation = MathUtil.GetCorrelation(teData.MeatalResponse.TimeSpectrum, teData.MeatalResponse.TimeSpectrumEndLive, 0, 255);
            // An Unknown result gives empty text; every other result uses its enum text.
            if (teData.TeSeResult == MeasurementResult.Unknown)
            {
                Result = string.Empty;
            }
            else
            {
                Result = NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(teData.TeSeResult);
            }

            // Bands with an empty label, which means Unknown, are skipped. Every other band adds
            // exactly one entry to each of the nine per-band lists, so entries at the same index
            // belong to the same band, in the order of teData.Statistics.List.
            foreach (var keyAndValue in teData.Statistics.List)
            {
                if(!string.IsNullOrEmpty(ConvertFreqToTeSeBand(keyAndValue.Key)))
                {
                    Frequencies.Add(ConvertFreqToTeSeBand(keyAndValue.Key));
                    // The stored correlation is rounded to three places, but its display string is
                    // a percentage with one decimal: 0.8761 is stored as 0.876 and shown as
                    // "87.6". NaN stays NaN in the numeric list and shows as empty text.
                    Correlation.Add(Math.Round(keyAndValue.Value.Correlation, 3));
                    if (double.IsNaN(keyAndValue.Value.Correlation))
                    {
                        CorrelationStrings.Add(string.Empty);
                    }
                    else
                    {
                        CorrelationStrings.Add(Math.Round(keyAndValue.Value.Correlation * 100, 1).ToString());
                    }
                    // Emission, and SNR below, keep one decimal in both forms, so 12.34 gives 12.3
                    // and "12.3". NaN again becomes empty text.
                    Emission.Add(Math.Round(keyAndValue.Value.EmissionStrength, 1));
                    if (double.IsNaN(keyAndValue.Value.EmissionStrength))
                    {
                        EmissionStrings.Add(string.Empty);
                    }
                    else
                    {
                        EmissionStrings.Add(Math.Round(keyAndValue.Value.EmissionStrength, 1).ToString());
                    }

                    SNR.Add(Math.Round(keyAndValue.Value.SNRatio, 1));
                    if (double.IsNaN(keyAndValue.Value.SNRatio))
                    {
                        SNRStrings.Add(string.Empty);
                    }
                    else
                    {
                        SNRStrings.Add(Math.Round(keyAndValue.Value.SNRatio, 1).ToString());
                    }
                    // The overall band gets the fixed text "Overall" in both lists instead of its
                    // Accepted value.
                    if (keyAndValue.Key == TeSeBand.Overall)
                    {
                        Accepted.Add("Overall");
                        AcceptedStrings.Add("Overall");
                    }
                    else
                    {
                        Accepted.Add(NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(keyAndValue.Value.Accepted));
                        AcceptedStrings.Add(NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(keyAndValue.Value.Accepted));
                    }
                }
            }

            // Adds one entry per acceptance criterion, in setup order, whether or not it is
            // selected. These two lists therefore follow setup.AcceptanceCriteria, not the bands
            // added above, and an unselected criterion shows the localized off text.
            foreach(TeAcceptanceCriteriaPerBand aac in setup.AcceptanceCriteria)
            {
                if (aac.Selected)
                {
                    MinimumCorrelation.Add(aac.MinimumCrossCorrelation.ToString());
                    MinimumSNR.Add(aac.SNRatio.ToString());
                }
                else
                {
                    MinimumCorrelation.Add(StringResources.strOff);
                    MinimumSNR.Add(StringResources.strOff);
                }
            }
        }
    }
}
