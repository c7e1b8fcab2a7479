/*
 * Turns the DP-gram curves of both ears into XML-serializable tables for a printed report.
 * PointData.Initialize builds one DpOaeCurveTable for each non-null, visible curve of each ear. It
 * then pairs the two ears' tables row by row into DpOaeDoubleElement entries. Each DpOaeCurveTable
 * copies its curve's setup values and keeps only points with positive F1 and F2 as FrequencyData
 * rows. Most numeric properties have a string twin that their setter fills, so the serialized
 * output carries display text, and a NaN double becomes an empty string.
 */
namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using NorsaVel.BinarySerializer;
    using BriteMex.Utility;
    using Common.OaeConfiguration;
    using Common.Types;
    using UI.DpOae;

    /// <summary>
    /// Root of the serialized report data; its only content is the list of paired left/right rows
    /// that Initialize fills.
    /// </summary>
    public class PointData
    {
        /// <summary>
        /// Holds the function application data
        /// </summary>
        [XmlArray]
        public List<DpOaeDoubleElement> DpOaeData { get; set; }

        /// <summary>
        /// The list starts empty and Initialize only appends to it, so calling Initialize twice on
        /// one instance adds a second set of rows after the first.
        /// </summary>
        public PointData()
        {
            this.DpOaeData = new List<DpOaeDoubleElement>();
        }

        /// <summary>
        /// Either dictionary may be null or empty, and that ear then contributes no tables. A
        /// non-empty dictionary must hold the keys 0 to Count-1, and the matching visibility array
        /// must have at least Count entries.
        /// </summary>
        public void Initialize(
            Dictionary<int, DpCurve> dpOaeDataRight,
            Dictionary<int, DpCurve> dpOaeDataLeft,
            DualGraphView dualGraphView,
            bool[] curveVisibilityLeft,
            bool[] curveVisibilityRight)
        {
            int countLeft = 0;
            int countRight = 0;
            List<DpOaeCurveTable> rightTable = new List<DpOaeCurveTable>();
            List<DpOaeCurveTable> leftTable = new List<DpOaeCurveTable>();
            // Function application data
            if (dpOaeDataRight != null && dpOaeDataRight.Count > 0)
            {
                // With RightLeft the ear labels are swapped: right-ear data is labelled Left, and
                // the left block below labels its data Right.
                Ear curveLocation;
                if (dualGraphView == DualGraphView.RightLeft)
                {
                    curveLocation = Ear.Left;
                }
                else
                {
                    curveLocation = Ear.Right;
                }
                // The loop reads the dictionary by position number, so a missing key in 0..Count-1
                // throws KeyNotFoundException. Curves that are null or hidden are skipped, so a
                // table's place in rightTable can differ from its CurveIndex.
                for (int index = 0; index < dpOaeDataRight.Count; index++)
                {
                    if (dpOaeDataRight[index] != null && curveVisibilityRight[index])
                    {
                        DpOaeCurveTable ct = new DpOaeCurveTable();
                        ct.Initialize(dpOaeDataRight[index], curveLocation, index);
                        rightTable.Add(ct);
                        countRight++;
                    }
                }
            }
            // Mirrors the right-ear block, with the ear label chosen the opposite way.
            if (dpOaeDataLeft != null && dpOaeDataLeft.Count > 0)
            {
                Ear curveLocation;
                if (dualGraphView == DualGraphView.RightLeft)
                {
                    curveLocation = Ear.Right;
                }
                else
                {
                    curveLocation = Ear.Left;
                }
                for (int index = 0; index < dpOaeDataLeft.Count; index++)
                {
                    if (dpOaeDataLeft[index] != null && curveVisibilityLeft[index])
                    {
                        DpOaeCurveTable ct = new DpOaeCurveTable();
                        ct.Initialize(dpOaeDataLeft[index], curveLocation, index);
                        leftTable.Add(ct);
                        countLeft++;
                    }
                }
            }
            // The longer list sets the row count and the shorter list fills the first rows of the
            // other side. For example, with 3 left and 1 right tables there are three rows; all
            // have a LeftTable, and only the first also has a RightTable. With equal counts the
            // first branch runs, and with none on either side no rows are added.
            int max =Math.Max(countLeft, countRight);
            if (countLeft >= countRight)
            {
                for (int index = 0; index < max; index++)
                {
                    // Here max equals countLeft, so every index is inside leftTable.
                    DpOaeData.Add(new DpOaeDoubleElement { LeftTable = leftTable[index] });
                }
                for (int index = 0; index < countRight; index++)
                {
                    DpOaeData[index].RightTable = rightTable[index];
                }
            }
            else if (countLeft < countRight)
            {
                // Here max equals countRight; unpaired rows keep a null LeftTable.
                for (int index = 0; index < max; index++)
                {
                    DpOaeData.Add(new DpOaeDoubleElement { RightTable = rightTable[index] });
                }

                for (int index = 0; index < countLeft; index++)
                {
                    DpOaeData[index].LeftTable = leftTable[index];
                }
            }
        }
    }

    /// <summary>
    /// One report row holding a left and a right curve table; either side may be null when one ear
    /// has fewer visible curves.
    /// </summary>
    public class DpOaeDoubleElement
    {
        public DpOaeCurveTable LeftTable { get; set; }

        public DpOaeCurveTable RightTable { get; set; }
    }

    /// <summary>
    /// Summary of one DP-gram curve plus its frequency rows. Each setter of a numeric or date
    /// property also writes the matching string property, so set the value rather than the string.
    /// </summary>
    public class DpOaeCurveTable
    {

        private string timeStampString;
        private DateTime timeStamp;
        private string calibrationDateString;
        private DateTime calibrationDate;
        private double snr;
        private double absoluteDp;
        private int deviceSerialNo;
        private double correlation;
        /// <summary>
        /// The setter formats the time with the "g" pattern (short date and short time) in the
        /// current culture.
        /// </summary>
        [XmlAttribute]
        public DateTime TimeStamp
        {
            get
            {
                return this.timeStamp;
            }
            set
            {
                this.timeStamp = value;
                this.TimeStampString = this.TimeStamp.ToString("g");
            }
        }

        [XmlAttribute]
        public string ButtonTitle { get; set; }

        [XmlAttribute]
        public string MeasurementEar { get; set; }

        [XmlAttribute]
        public int NumberOfPoints { get; set; }

        [XmlAttribute]
        public int CurveIndex { get; set; }

        [XmlAttribute]
        public string OverallPass { get; set; }

        [XmlAttribute]
        public double SNR
        {
            get
            {
                return this.snr;
            }
            set
            {
                this.snr = value;
                // The cast truncates toward zero, so any value from just above -100 up to -99
                // shows the off text. For example, -99.4 becomes -99 and is shown as off.
                if ((int)value == -99)
                {
                    this.SNRString = StringResources.strOff;
                    return;
                }
                // ToString uses the current culture, so the decimal separator follows the machine
                // settings.
                this.SNRString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string SNRString { get; set; }

        [XmlAttribute]
        public double AbsoluteDp
        {
            get
            {
                return this.absoluteDp;
            }
            set
            {
                this.absoluteDp = value;
                // Uses the same off-text rule as SNR.
                if ((int)value == -99)
                {
                    this.AbsoluteDpString = StringResources.strOff;
                    return;
                }
                this.AbsoluteDpString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string AbsoluteDpString { get; set; }

        [XmlAttribute]
        public string TimeStampString
        {
            get
            {
                // The getter formats TimeStamp each time it is read, so a value given to the
                // setter does not change what is read back.
                return this.TimeStamp.ToString("g");
            }
            set
            {
                this.timeStampString = value;
            }
        }

        [XmlAttribute]
        public int DeviceSerialNo
        {
            get
            {
                return this.deviceSerialNo;
            }
            set
            {
                this.deviceSerialNo = value;
                // A serial number of -32767 is shown as an empty string; any other value is shown
                // as its number.
                this.DeviceSerialNoString = (deviceSerialNo != -32767) ? this.deviceSerialNo.ToString() : string.Empty;
            }
        }

        [XmlAttribute]
        public string DeviceSerialNoString { get; set; }

        [XmlAttribute]
        public DateTime CalibrationDate
        {
            get
            {
                return this.calibrationDate;
            }
            set
            {
                this.calibrationDate = value;
                this.CalibrationDateString = (this.CalibrationDate).ToString("g");
            }
        }

        [XmlAttribute]
        public string CalibrationDateString
        {
            get
            {
                // Like TimeStampString, the text read back always comes from CalibrationDate.
                return (this.CalibrationDate).ToString("g");
            }
            set
            {
                this.calibrationDateString = value;
            }
        }

        [XmlAttribute]
        public double Correlation
        {
            get
            {
                return this.correlation;
            }
            set
            {
                this.correlation = value;
                // The text is rounded to two decimals: 0.876 gives "0.88", and NaN gives an empty
                // string.
                this.CorrelationString = (!double.IsNaN(this.correlation)) ? Math.Round(this.correlation, 2).ToString() : string.Empty;
            }
        }

        [XmlAttribute]
        public string CorrelationString { get; set; }

        [XmlArray]
        public List<FrequencyData> FrequencyData { get; set; }

        public DpOaeCurveTable()
        {
            this.FrequencyData = new List<FrequencyData>();
        }
        /// <summary>
        /// dpcurve must not be null; its MeasurementSetup, MeatalResponse and DpPoints are all
        /// read. Each assignment goes through a property setter, so the string twins are filled as
        /// a side effect.
        /// </summary>
        public void Initialize(DpCurve dpcurve, Ear ear, int curveIndex)
        {
            this.CurveIndex = curveIndex;
            this.ButtonTitle = dpcurve.MeasurementSetup.Title;
            this.TimeStamp = dpcurve.Timestamp;
            this.MeasurementEar = (ear == Ear.Left) ? StringResources.strLeft : StringResources.strRight;
            // An Unknown result gives an empty text instead of a converted enum name.
            this.OverallPass = (dpcurve.DpResult != MeasurementResult.Unknown) ? EnumTypeConverter.ConvertToString(dpcurve.DpResult) : string.Empty;
            // Math.Round with zero digits uses banker's rounding, so 12.5 becomes 12 and 13.5
            // becomes 14.
            this.AbsoluteDp = Math.Round(dpcurve.MeasurementSetup.AbsoluteDpAmplitude, 0);
            this.SNR = Math.Round(dpcurve.MeasurementSetup.SNRatio, 0);
            this.DeviceSerialNo = dpcurve.MeasurementSetup.DeviceSerialNo;
            this.CalibrationDate = dpcurve.MeasurementSetup.CalibrationDate;
            // Correlation between the two time spectra of the meatal response, passing 0 and 255
            // as the last two arguments.
            this.Correlation = MathUtil.GetCorrelation(dpcurve.MeatalResponse.TimeSpectrum, dpcurve.MeatalResponse.TimeSpectrumEndLive, 0, 255);
            foreach (DpPoint dppoint in dpcurve.DpPoints)
            {
                // Points with a zero or negative primary frequency are left out of both the rows
                // and NumberOfPoints.
                if (dppoint.F2 > 0 && dppoint.F1 > 0)
                {
                    // Counts only the rows added here; it is not reset, so a second call adds to
                    // the earlier count.
                    this.NumberOfPoints++;
                    // GM is the geometric mean of the two primaries: F1 = 1000 and F2 = 1200 give
                    // the square root of 1,200,000, which is about 1095.4, rounded to 1095. DP1
                    // and DP2 need at least two sub-points, and noise and SNR come from the first
                    // one.
                    FrequencyData obj = new FrequencyData
                    {
                        Frequency = Math.Round(dppoint.F2, 0),
                        GM = Math.Round(Math.Sqrt(dppoint.F1 * dppoint.F2), 0),
                        L1 = Math.Round(dppoint.F1Level, 0),
                        L2 = Math.Round(dppoint.F2Level, 0),
                        DP1 = Math.Round(dppoint.DpSubPoints[0].Dp, 0),
                        DP2 = Math.Round(dppoint.DpSubPoints[1].Dp, 0),
                        NoiseFloor = Math.Round(dppoint.DpSubPoints[0].Noise),
                        SNR = Math.Round(dppoint.DpSubPoints[0].Snr, 0),
                        Result = dppoint.DpPointResult,
                        ResultString = dppoint.DpPointResult != DpPointResult.Unknown ? EnumTypeConverter.ConvertToString(dppoint.DpPointResult) : string.Empty
                    };
                    this.FrequencyData.Add(obj);
                }
            }
        }

    }

    /// <summary>
    /// One frequency row of a curve table. Each double setter also writes its string twin, which is
    /// empty for NaN and otherwise uses the current culture.
    /// </summary>
    public class FrequencyData
    {
        private double frequency;
        private double gm;
        private double l1;
        private double l2;
        private double dp1;
        private double dp2;
        private double noiseFloor;
        private double snr;


        [XmlAttribute]
        public double Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
                this.FrequencyString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string FrequencyString { get; set; }

        [XmlAttribute]
        public double GM
        {
            get
            {
                return this.gm;
            }
            set
            {
                this.gm = value;
                this.GMString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string GMString { get; set; }

        [XmlAttribute]
        public double L1
        {
            get
            {
                return this.l1;
            }
            set
            {
                this.l1 = value;
                this.L1String = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string L1String { get; set; }

        [XmlAttribute]
        public double L2
        {
            get
            {
                return this.l2;
            }
            set
            {
                this.l2 = value;
                this.L2String = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string L2String { get; set; }

        [XmlAttribute]
        public double DP1
        {
            get
            {
                return this.dp1;
            }
            set
            {
                this.dp1 = value;
                this.DP1String = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string DP1String { get; set; }

        [XmlAttribute]
        public double DP2
        {
            get
            {
                return this.dp2;
            }
            set
            {
                this.dp2 = value;
                this.DP2String = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string DP2String { get; set; }

        [XmlAttribute]
        public double NoiseFloor
        {
            get
            {
                return this.noiseFloor;
            }
            set
            {
                this.noiseFloor = value;
                this.NoiseFloorString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string NoiseFloorString { get; set; }

        [XmlAttribute]
        public double SNR
        {
            get
            {
                return this.snr;
            }
            set
            {
                this.snr = value;
                this.SNRString = (double.IsNaN(value)) ? string.Empty : value.ToString();
            }
        }

        [XmlAttribute]
        public string SNRString { get; set; }

        /// <summary>
        /// ResultString is set separately by the caller; setting Result does not update it.
        /// </summary>
        [XmlAttribute]
        public string ResultString { get; set; }

        [XmlAttribute]
        public DpPointResult Result { get; set; }
    }
}
