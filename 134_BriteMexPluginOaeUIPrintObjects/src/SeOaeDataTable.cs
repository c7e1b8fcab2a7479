/*
 * Holds the printable summary of one SOAE curve. Initialize copies the device data from the
 * measurement setup, computes a correlation figure and turns each index returned by
 * MathUtil.CalculateSOAEPeaks into a SoaePeak row. Each numeric or date property keeps a companion
 * string attribute formatted for the printout.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.Types;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    public class SeOaeDataTable
    {
        private string timeStampString;
        private DateTime timeStamp;
        private string calibrationDateString;
        private DateTime calibrationDate;
        private int deviceSerialNo;
        private double correlation;

        public SeOaeDataTable()
        {
            SoaePeaks = new List<SoaePeak>();
        }

        [XmlAttribute]
        public DateTime TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                TimeStampString = TimeStamp.ToString("g");
            }
        }

        /// <summary>
        /// The getter always formats TimeStamp with the current culture's short date and time
        /// pattern "g", so a value assigned here does not change what is read back.
        /// CalibrationDateString works the same way with CalibrationDate.
        /// </summary>
        [XmlAttribute]
        public string TimeStampString
        {
            get { return TimeStamp.ToString("g"); }
            set { timeStampString = value; }
        }

        [XmlAttribute]
        public string ButtonTitle { get; set; }

        [XmlAttribute]
        public string MeasurementEar { get; set; }

        [XmlAttribute]
        public int CurveIndex { get; set; }

        [XmlAttribute]
        public int NumberOfPoints { get; set; }

        [XmlAttribute]
        public int DeviceSerialNo
        {
            get { return deviceSerialNo; }
            set
            {
                deviceSerialNo = value;
                // A value of -32767 is printed as an empty string, and any other value as its
                // plain decimal text.
                DeviceSerialNoString = deviceSerialNo == -32767 ? string.Empty : deviceSerialNo.ToString();
            }
        }

        [XmlAttribute]
        public string DeviceSerialNoString { get; set; }

        [XmlAttribute]
        public DateTime CalibrationDate
        {
            get { return calibrationDate; }
            set
            {
                calibrationDate = value;
                CalibrationDateString = CalibrationDate.ToString("g");
            }
        }

        [XmlAttribute]
        public string CalibrationDateString
        {
            get { return CalibrationDate.ToString("g"); }
            set { calibrationDateString = value; }
        }

        [XmlAttribute]
        public double Correlation
        {
            get { return correlation; }
            set
            {
                correlation = value;
                // NaN prints as an empty string; otherwise the value is rounded to two decimals,
                // so 0.987 prints as "0.99".
                CorrelationString = double.IsNaN(correlation) ? string.Empty : Math.Round(correlation, 2).ToString();
            }
        }

        [XmlAttribute]
        public string CorrelationString { get; set; }

        [XmlArray]
        public List<SoaePeak> SoaePeaks{get; set;}

        public void Initialize(TeSeOaeData seData, Ear ear, double soaeSelectCriteria, int curveIndex)
        {
            // The cast throws InvalidCastException if the setup is not an SeMeasurementSetup.
            SeMeasurementSetup seMeasurementSetup = (SeMeasurementSetup)seData.MeasurementSetup;
            DeviceSerialNo = seMeasurementSetup.DeviceSerialNo;
            CalibrationDate = seMeasurementSetup.CalibrationDate;
            Correlation = MathUtil.GetCorrelation(seData.MeatalResponse.TimeSpectrum, seData.MeatalResponse.TimeSpectrumEndLive, 0, 255);
            CurveIndex = curveIndex;
            ButtonTitle = seMeasurementSetup.Title;
            TimeStamp = seData.Timestamp;
            if (ear == Ear.Left)
                MeasurementEar = StringResources.strLeft;
            else MeasurementEar = StringResources.strRight;

            // Each returned value k is used as a spectrum bin index. With a FrequencyResolution of
            // 12.5 and k = 100 the peak sits at 1250, and SNR is the signal minus the noise at
            // that same bin, e.g. 10.0 - 2.5 = 7.5.
            var peaks = MathUtil.CalculateSOAEPeaks(seData, soaeSelectCriteria, 750, 4500);
            foreach (int k in peaks)
            {
                // NumberOfPoints is never reset. On a fresh table it ends up equal to the peak
                // count, but it grows further if Initialize is called again.
                NumberOfPoints++;
                SoaePeak peak = new SoaePeak() { Frequency = k * seData.FrequencyResolution,
                    Level = seData.SignalSpectrum[k], Noise = seData.NoiseSpectrum[k], SNR = seData.SignalSpectrum[k] - seData.NoiseSpectrum[k] };
                SoaePeaks.Add(peak);
            }
        }
    }

}
