using NorsaVel.WpfMvvm;
using IxbeVel.Pmm.CommonPresentation.SymbolProvider;
using System.Windows.Media;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend
{
    /// <summary>
    /// One legend row of the free style graph. The constructors fill disjoint property sets: a
    /// per-curve row, an F2B difference row, or a per-curve row with average and peak levels.
    /// Properties a constructor does not set keep whatever GetValue returns for them.
    /// </summary>
    public class LegendRowItem : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the curve no.
        /// </summary>
        /// <value> CurveNo represents a curve in a particular row in graph section</value>
        public int CurveNumber
        {
            // The key string passed to GetValue and SetValue must match the property name, or
            // bindings on this property are not refreshed.
            get { return GetValue<int>("CurveNumber"); }
            set { SetValue("CurveNumber", value); }
        }

        /// <summary>
        /// Gets or sets the curve color.
        /// </summary>
        /// <value> CurveColor represents a color of that curve  </value>
        public Brush CurveColor
        {
            get { return GetValue<Brush>("CurveColor"); }
            set { SetValue("CurveColor", value); }
        }

        /// <summary>
        /// Gets or sets the SII value
        /// </summary>
        /// <value> SiiValue represents a sii value in a particular row in graph section </value>
        public double? SiiValue
        {
            // Nullable so that a row can show no value at all; IsEmpty treats null here as missing
            // data.
            get { return GetValue<double?>("SiiValue"); }
            set { SetValue("SiiValue", value); }
        }

        /// <summary>
        /// Gets or sets the expected level.
        /// </summary>
        /// <value> ExpectedLevel represents a expected level in a particular row in graph section</value>
        public double? ExpectedLevel
        {
            get { return GetValue<double?>("ExpectedLevel"); }
            set { SetValue("ExpectedLevel", value); }
        }

        /// <summary>
        /// Gets or sets the measured level.
        /// </summary>
        /// <value> MeasuredLevel represents a measured level in a particular row in graph section</value>
        public double? MeasuredLevel
        {
            get { return GetValue<double?>("MeasuredLevel"); }
            set { SetValue("MeasuredLevel", value); }
        }

        /// <summary>
        /// Gets or sets the type of the signal.
        /// </summary>
        /// <value> SignalType represents a signal type in a particular row in graph section</value>
        public string SignalType
        {
            get { return GetValue<string>("SignalType"); }
            set { SetValue("SignalType", value); }
        }

        /// <summary>
        /// Gets or sets the F2BCurve difference.
        /// </summary>
        /// <value> F2BCurveDifference represents that expected target level witg respect to measured target level in F2B graph</value>
        public double? F2BCurveDifference
        {
            // Only checked by IsEmptyForF2B, which treats both null and NaN as no data.
            get { return GetValue<double?>("F2BCurveDifference"); }
            set { SetValue("F2BCurveDifference", value); }
        }

        /// <summary>
        /// Gets or sets the two curve text.
        /// </summary>
        /// <value> twocurvetext represents the diffrnce between two curve </value>
        public string TwoCurveText
        {
            get { return GetValue<string>("TwoCurveText"); }
            set { SetValue("TwoCurveText", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is A scale weighting].
        /// </summary>
        /// <value><c>true</c> if [is A scale weighting]; otherwise, <c>false</c>.</value>
        public bool IsAScaleWeighting
        {
            // Set only by the constructor that takes average and peak levels; the other
            // constructors never assign it.
            get { return GetValue<bool>("IsAScaleWeighting"); }
            set { SetValue("IsAScaleWeighting", value); }
        }

        /// <summary>
        /// Gets or sets the average level.
        /// </summary>
        /// <value>The average level.</value>
        public double? AverageLevel
        {
            get { return GetValue<double?>("AverageLevel"); }
            set { SetValue("AverageLevel", value); }
        }

        /// <summary>
        /// Gets or sets the peak level.
        /// </summary>
        /// <value>The peak level.</value>
        public double? PeakLevel
        {
            get { return GetValue<double?>("PeakLevel"); }
            set { SetValue("PeakLevel", value); }
        }

        /// <summary>
        /// Gets or sets the first acs symbol.
        /// </summary>
        /// <value>The first acs symbol.</value>
        public CameraSymbolViewModel FirstSymbol
        {
            get { return GetValue<CameraSymbolViewModel>("FirstSymbol"); }
            set { SetValue("FirstSymbol", value); }
        }

        /// <summary>
        /// Gets or sets the second acs symbol.
        /// </summary>
        /// <value>The second acs symbol.</value>
        public CameraSymbolViewModel SecondSymbol
        {
            get { return GetValue<CameraSymbolViewModel>("SecondSymbol"); }
            set { SetValue("SecondSymbol", value); }
        }

        /// <summary>
        /// Initializes a new instance of "LegendRowItem".
        /// </summary>
        /// <param name="curveNo">CurveNo represents a curve in a particular row in graph section</param>
        /// <param name="curveColor">CurveColor represents a color of that curve</param>
        /// <param name="siiValue">SiiValue represents a sii value in a particular row in graph section</param>
        /// <param name="expectedLevel">ExpectedLevel represents a expected level in a particular row in graph section</param>
        /// <param name="measLevel">MeasuredLevel represents a measured level in a particular row in graph section</param>
        /// <param name="signalType">SignalType represents a signal type in a particular row in graph section</param>
        public LegendRowItem(int curveNo, Brush curveColor, double? siiValue, double? expectedLevel, double? measLevel, string signalType)
        {
            // This constructor leaves AverageLevel, PeakLevel and the F2B properties unassigned.
            CurveNumber = curveNo;
            CurveColor = curveColor;
            SiiValue = siiValue;
            ExpectedLevel = expectedLevel;
            MeasuredLevel = measLevel;
            SignalType = signalType;
        }

        /// <summary>
        /// Initializes a new instance of "LegendRowItem".
        /// </summary>
        /// <param name="twoCurveText">twoCurveText represents diff b/w measured and eexpected level in F2B graph</param>
        /// <param name="f2bCurveDifference">F2BCurveDifference represents that expected target level witg respect to measured target level in F2B graph</param>
        /// <param name="firstSymbol">The first acs symbol.</param>
        /// <param name="secondSymbol">The second acs symbol.</param>
        public LegendRowItem(string twoCurveText, double? f2bCurveDifference, CameraSymbolViewModel firstSymbol, CameraSymbolViewModel secondSymbol)
        {
            // Used for F2B rows, so the curve number, colour and level properties are never
            // assigned here and IsEmpty says nothing useful for such a row; use IsEmptyForF2B
            // instead.
            TwoCurveText = twoCurveText;
            F2BCurveDifference = f2bCurveDifference;
            FirstSymbol = firstSymbol;
            SecondSymbol = secondSymbol;
        }

        /// <summary>
        /// Initializes a new instance of "LegendRowItem".
        /// </summary>
        /// <param name="curveNo">CurveNo represents a curve in a particular row in graph section</param>
        /// <param name="curveColor">CurveColor represents a color of that curve</param>
        /// <param name="siiValue">SiiValue represents a sii value in a particular row in graph section</param>
        /// <param name="expectedLevel">ExpectedLevel represents a expected level in a particular row in graph section</param>
        /// <param name="averageLevel">AverageLevel represents an average level in a particular row in graph section</param>
        /// <param name="peakLevel">PeakLevel represents a peak level in a particular row in graph section</param>
        /// <param name="signalType">SignalType represents a signal type in a particular row in graph section</param>
        /// <param name="isAScaleWeighting"> IsAScaleWeighting represents a wheather A Scale weighting needs to be displayed or not</param>
        public LegendRowItem(int curveNo, Brush curveColor, double? siiValue, double? expectedLevel, double? averageLevel, double? peakLevel, string signalType, bool isAScaleWeighting)
        {
            // MeasuredLevel is not set here, so IsEmpty depends only on SII, expected level and
            // signal type for rows built this way.
            CurveNumber = curveNo;
            CurveColor = curveColor;
            SiiValue = siiValue;
            ExpectedLevel = expectedLevel;
            AverageLevel = averageLevel;
            PeakLevel = peakLevel;
            SignalType = signalType;
            IsAScaleWeighting = isAScaleWeighting;
        }

        /// <summary>
        /// Interface to check whether the current data is empty.
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsEmpty()
        {
            // A row is empty only when all four are missing; a single value or a non-empty signal
            // type keeps it. AverageLevel and PeakLevel are not checked, so a row with only those
            // set still counts as empty.
            if (!SiiValue.HasValue && !ExpectedLevel.HasValue && !MeasuredLevel.HasValue && string.IsNullOrEmpty(SignalType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Interface for F2B emptycheck.
        /// </summary>
        /// <returns>true or false</returns>
        public bool IsEmptyForF2B()
        {
            // NaN is treated like null, so a difference computed from missing levels hides the row
            // instead of showing a number.
            if (!F2BCurveDifference.HasValue || double.IsNaN(F2BCurveDifference.Value))
            {
                return true;
            }
            return false;
        }
    }
}
