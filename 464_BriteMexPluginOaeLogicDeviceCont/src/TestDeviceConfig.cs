using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    /// <summary>Test device configuration</summary>
    public class TestDeviceConfig
    {
        /// <summary>Default value for <see cref="TeMaxNoise"/></summary>
        private const double teMaxNoiseDefault = 0.2;

        /// <summary>Value for <see cref="TeMaxNoise"/></summary>
        private double teMaxNoise=teMaxNoiseDefault;

        /// <summary>Number of allowed metal contamination</summary>
        /// <remarks>By default this is integer.MaxValue no control</remarks>
        private int meatalContaminationCount = Int32.MaxValue;
        
        /// <summary>Initializes a new instance of the <see cref="TestDeviceConfig"/> class.</summary>
        public TestDeviceConfig()
        {
            IsDpDevice = true;
            IsTeDevice = true;
        }

        /// <summary>Gets or sets delay in milliseconds before start asking for DpGram point data</summary>
        public int DpGramPointMeasureTime { get; set; }

        /// <summary>Gets or sets firmware download delay in milliseconds</summary>
        public int FirmWareDownloadDelay { get; set; }

        /// <summary>Gets or sets initial measured delay for DpGram after download firmware from flash</summary>
        public int DpGramInitialmeasurementDelay { get; set; }

         /// <summary>Gets or sets initial measured delay for TE after download firmware from flash</summary>
        public int TeInitialmeasurementDelay { get; set; }

        /// <summary>Gets or sets maximum noise estimate. The unit is circa dB SPL (SPL=sound pressure level)</summary>
        [DefaultValue(teMaxNoiseDefault)]
        public double TeMaxNoise
        {
            get { return teMaxNoise; }
            set { teMaxNoise = value; }
        }

        /// <summary>Gests or sets number of Metal Contamination value allow in a row</summary>
        /// <remarks>Default value is no control</remarks>
        public int MeatalContaminationCount
        {
            get { return meatalContaminationCount; }
            set { meatalContaminationCount = value; }
        }

        /// <summary>Gets or sets value indicating should do DP testing</summary>
        public bool IsDpDevice { get; set; }

        /// <summary>Gets or sets value indicating should do TE testing</summary>
        public bool IsTeDevice { get; set; }

        /// <summary>Gets or sets calibration date of Lite device</summary>
        [XmlIgnore]
        public DateTime CalibrationDate { get; set; }

        /// <summary>Gets or sets date string in the format YYYY-MM-DD </summary>
        public string CalibrationDateString
        {
            get { return CalibrationDate.ToString("yyyy-MM-dd"); }
            set { CalibrationDate = DateTime.Parse(value); }
        }
    }
}
