/*
 * Shows one DP curve's entry in the measurement legend and turns user actions on it into events. A
 * left click raises CheckedChanged and DpCurveSelected with the curve id from the
 * DpLegendLineProperties data context. The delete menu command raises CurveCommandChangedEvent
 * with the curve id cached by Initialize. On load, the control sizes the result column to fit the
 * widest MeasurementResult name. DpLegendLineProperties carries the per-curve values the XAML
 * binds to, and the converters turn them into display text or icons; MultipleDataIdxConverter
 * reads one point of the curve by index and formats the field named by its parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.Common.Types;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.UI.UiCommon;
using SweepDirection = BriteMex.Plugin.Oae.Common.Types.SweepDirection;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
	/// Interaction logic for DpLegendLine.xaml
	/// </summary>
    public partial class DpLegendLine : BriteMex.MeasureControl.MeasureControl
    {
        #region Attributes
        /// <summary>
        /// Raised on a left click with the data context's curve id and true; the shown code never
        /// raises it with false.
        /// </summary>
        public event EventHandler<EventArgs<int, bool>> CheckedChanged;

        /// <summary>
        /// Width bound by the XAML for the result text; it stays 0.0 until Loaded runs
        /// CalculateResultTextBoxWidth.
        /// </summary>
        public static readonly DependencyProperty MaxResultWidthProperty = DependencyProperty.Register("MaxResultWidth", typeof(double), typeof(DpLegendLine), new UIPropertyMetadata(0.0));

        // Caches the ear and curve id, sent to the legend line
        Ear ear;
        /// <summary>
        /// Set by Initialize and read only by ExcecuteLegendCommands; it stays 0 if Initialize is
        /// never called, while the click handlers read the id from the data context instead.
        /// </summary>
        int curveId;
        #endregion

        #region Events
        public event EventHandler<EventArgs<int>> DpCurveSelected;
        /// <summary>
        /// Carries a CommandDescriptor built from the executed command's parameter and the cached
        /// curveId.
        /// </summary>
        public event EventHandler<EventArgs<CommandDescriptor>> CurveCommandChangedEvent;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the DpLegendLine class.
        /// </summary>
        public DpLegendLine()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which assigns the deleteCurveMenuItem field;
            // executing that item's command then reaches ExcecuteLegendCommands through this
            // binding.
            CommandBinding commandBinding = new CommandBinding(this.deleteCurveMenuItem.Command, this.ExcecuteLegendCommands, this.CanExecute);
            this.CommandBindings.Add(commandBinding);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Saves the ear and curveId from this legendLine
        /// </summary>
        /// <param name="ear">The Measurement ear</param>
        /// <param name="curveId">The curveId</param>
        public void Initialize(Ear ear, int curveId)
        {
            // Call this before the delete command is used, because ExcecuteLegendCommands takes
            // its curve id from the value cached here.
            this.ear = ear;
            this.curveId = curveId;
        }

        #region Properties/Templates
        public double MaxResultWidth
        {
            get { return (double)GetValue(MaxResultWidthProperty); }
            set { SetValue(MaxResultWidthProperty, value); }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Is called when a dp pressed is happening on this legend
        /// Send events that this legend becomes selected and is going to change color.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void dpLegendNo_DpCurveSelected(object sender, EventArgs<int> e)
        {
            // Re-raises a child's selection with this legend line as sender, passing the child's
            // curve id through unchanged.
            if (DpCurveSelected != null)
                DpCurveSelected(this, new EventArgs<int>(e.Value));
        }
     
       private void gridLegendLine_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is boxed, so Equals(true) compares values. An enabled line takes the data
            // context's legend color, which requires the DataContext to be a
            // DpLegendLineProperties, and a disabled line becomes transparent.
            if (e.NewValue.Equals(true))
                this.gridLegendLine.Background = ((DpLegendLineProperties)this.DataContext).LegendColor;
            else
                this.gridLegendLine.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Is called when user clicks on the legend line (not the text box).
        /// Sends a checked event and selects the curve
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridLegendLine_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // Clicks with any button other than the left one return here without raising events or
            // marking the event handled.
            if (e.ChangedButton != MouseButton.Left)
                return;

            // Each event is raised only if it has subscribers, and the click is marked handled
            // only when at least one was raised; the DataContext cast throws unless it is a
            // DpLegendLineProperties.
            if (CheckedChanged != null)
            {
                CheckedChanged(this, new EventArgs<int, bool>(((DpLegendLineProperties)this.DataContext).CurveId, true));
                e.Handled = true;
            }
            //Send event if user clicks on legend, then select curve, of cource this means check.
            if (DpCurveSelected != null)
            {
                DpCurveSelected(this, new EventArgs<int>(((DpLegendLineProperties)this.DataContext).CurveId));
                e.Handled = true;
            }


        }

        private void CalculateResultTextBoxWidth()
        {
            // Measures every MeasurementResult name in bold with the result text box's font
            // family, style, stretch and size, and keeps the widest, rounded up to a whole unit.
            double maxWidth = 0.0;

            foreach (MeasurementResult result in Enum.GetValues(typeof(MeasurementResult))
                    .Cast<MeasurementResult>())
            {
                Size textSize = TextTools.MeasureTextSize(EnumTypeConverter.ConvertToString(result), this.tbResult.FontFamily, this.tbResult.FontStyle, FontWeights.Bold, this.tbResult.FontStretch, this.tbResult.FontSize);
                if (textSize.Width > maxWidth)
                    maxWidth = Math.Ceiling(textSize.Width); //the width of the bounding box is a double and TextBox.Width is a double

            }

            // Adds 15 units of padding; for example, widest names of 40.2 and 52.7 give
            // Math.Ceiling(52.7) = 53 and a MaxResultWidth of 68.
            MaxResultWidth = maxWidth + 15;
        }


        #endregion

        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Recomputed each time the control raises Loaded, after the text box's font values are
            // in place.
            CalculateResultTextBoxWidth();
        }

        private void ExcecuteLegendCommands(object sender, ExecutedRoutedEventArgs e)
        {
            // e.Parameter must be a CommandId or the cast throws; the curve id sent is the one
            // cached by Initialize, not the data context's.
            if (CurveCommandChangedEvent != null)
                CurveCommandChangedEvent(this, new EventArgs<CommandDescriptor>(new CommandDescriptor((CommandId)e.Parameter, curveId)));
        }

        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)    
        {
            // The bound command is always enabled, whatever its parameter.
            e.CanExecute = true;
        }
    }


    #region additional classes

    public class LegendCommands
    {
        public static RoutedUICommand LegendCommand { get; private set; }
        static LegendCommands()
        {
            // Created once by the static constructor, so every user of LegendCommand shares the
            // same command instance; its display text is empty.
            LegendCommand = new RoutedUICommand(String.Empty, "LegendCommand ", typeof(LegendCommands));

        }
    }

    /// <summary>
    /// Bindable per-curve legend state: the common values go to LegendLineProperties, and this
    /// class adds the selected point index, result text, curve, plot position, frequency selection
    /// texts and presented DP type.
    /// </summary>
    public class DpLegendLineProperties : LegendLineProperties
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to 0; MultipleDataIdxConverter treats -1 as no selected point and shows empty
        /// text.
        /// </summary>
        public static readonly DependencyProperty PointIdxProperty =
                                DependencyProperty.Register("PointIdx", typeof(int), typeof(DpLegendLineProperties),
                                new UIPropertyMetadata(0));
        public static readonly DependencyProperty CurveResultProperty =
                                DependencyProperty.Register("CurveResult", typeof(string), typeof(DpLegendLineProperties),
                                new UIPropertyMetadata(null));
        public static readonly DependencyProperty DpPlotPositionF1F2Property =
                                DependencyProperty.Register("DpPlotPositionF1F2", typeof(DpPlotPosition), typeof(DpLegendLineProperties),
                                new UIPropertyMetadata(default(DpPlotPosition)));
        public static readonly DependencyProperty FrequencySelectionProperty =
                                DependencyProperty.Register("FrequencySelection", typeof(string), typeof(DpLegendLineProperties),
                                new UIPropertyMetadata(null));
        public static readonly DependencyProperty FrequencySelectionValueProperty =
                          DependencyProperty.Register("FrequencySelectionValue", typeof(string), typeof(DpLegendLineProperties),
                          new UIPropertyMetadata(null));

        public static readonly DependencyProperty DpCurveProperty =
                               DependencyProperty.Register("DpCurve", typeof(DpCurve), typeof(DpLegendLineProperties),
                               new UIPropertyMetadata(null));

        #endregion

        #region contructor

        /// <summary>
        /// Passes the common values to LegendLineProperties and sets the DP-specific ones;
        /// assigning DpCurve here also sets ContainsData and, for a non-null curve, re-applies
        /// Checked.
        /// </summary>
        public DpLegendLineProperties(int curveId, int pointIdx, string showCurveId, bool curveVisibility, string curveResult,
            string curveMeasurementName, DpCurve dpCurve, Ear ear, bool isHighlighted, FontWeight changedFont, Brush legendColor,
            Brush earColor, string dpGramComment, double legendDataWidth, DpType presentedDp, Commands commandExecuter)
            : base(curveId, showCurveId, curveVisibility, curveMeasurementName, ear, isHighlighted, changedFont, legendColor, earColor, dpGramComment, commandExecuter)
        {
            this.PointIdx = pointIdx;
            this.CurveResult = curveResult;
            this.DpCurve = dpCurve;
            this.LegendDataWidth = legendDataWidth;
            // The foreground for text drawn on the legend color is derived from that same brush by
            // ColorUtility.GetBlackOrWhite.
            ChangeForeground = ColorUtility.GetBlackOrWhite(legendColor);
            PresentedDp = presentedDp;
        }

        #endregion

        #region properties

        public int PointIdx
        {
            get { return (int)GetValue(PointIdxProperty); }
            set { SetValue(PointIdxProperty, value); }
        }

        public string CurveResult
        {
            get { return (string)GetValue(CurveResultProperty); }
            set { SetValue(CurveResultProperty, value); }
        }

        public DpPlotPosition DpPlotPositionF1F2
        {
            get { return (DpPlotPosition)GetValue(DpPlotPositionF1F2Property); }
            set { SetValue(DpPlotPositionF1F2Property, value); }
        }

        public string FrequencySelection
        {
            get { return (string)GetValue(FrequencySelectionProperty); }
            set { SetValue(FrequencySelectionProperty, value); }
        }

        public string FrequencySelectionValue
        {
            get { return (string)GetValue(FrequencySelectionValueProperty); }
            set { SetValue(FrequencySelectionValueProperty, value); }
        }

        public DpCurve DpCurve
        {
            get { return (DpCurve)GetValue(DpCurveProperty); }
            set
            {
                SetValue(DpCurveProperty, value);
                // Only assignments through this CLR setter update ContainsData; WPF bindings and
                // direct SetValue calls on DpCurveProperty write the dependency property without
                // running this code.
                this.ContainsData = value == null ? false : true;

                // Writes the current Checked value back as a local value of CheckedProperty
                // whenever a curve is present; a null curve leaves Checked as it is.
                if (value != null)
                    this.SetValue(CheckedProperty, this.Checked);
            }
        }

        #endregion

    }
    #endregion

    #region Converter classes

    /// <summary>
    /// Converter used for converting a SweepDirection enum to a string
    /// </summary>
    public class ConvertSweepDirection : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset values, and any direction other than LowToHigh and HighToLow, give an empty
            // string; the two known directions give their text from EnumTypeConverter.
            if (value != DependencyProperty.UnsetValue)
            {
                switch ((SweepDirection)value)
                {
                    case SweepDirection.LowToHigh:
                        return EnumTypeConverter.ConvertToString(SweepDirection.LowToHigh);
                    case SweepDirection.HighToLow:
                        return EnumTypeConverter.ConvertToString(SweepDirection.HighToLow);
                }
                return string.Empty;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only; a binding that writes back through it gets this
            // exception.
            throw new Exception("The method or operation is not implemented.");
        }
    }

    public class ChangedDataConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != DependencyProperty.UnsetValue)
            {
                // Booleans become the yes or no resource text, a boxed double or int of exactly
                // -99 becomes the off text, and anything else is formatted with no decimals
                // followed by the parameter, so 65.4 with parameter dB gives "65 dB".
                if (value is bool)
                    return string.Format(((bool)value) ? StringResources.strYes : StringResources.strNo);
                else if ((value is double && (double)value == -99.0) ||
                             (value is int && (int)value == -99))
                    return string.Format(StringResources.strOff);
                else
                    return string.Format("{0:0} {1}", value, parameter);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }


    }
    public class GetPointsPerOctaveNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != DependencyProperty.UnsetValue)
            {
                // The value must be a DpCurve or null for this cast; a null curve, or a setup that
                // is not a DpGramMeasurementSetup, gives an empty string.
                var dp = (DpCurve)value;
                if (dp != null && dp.MeasurementSetup as DpGramMeasurementSetup != null)
                {
                    // With advanced frequency selection no density name is shown; otherwise the
                    // configured PointsPerOctave is named for the four cases listed.
                    if (((DpGramMeasurementSetup)dp.MeasurementSetup).UseAdvandedFrequencySelection == true)//Advance Freq.Selection
                        return string.Empty;

                    else//Auto
                    {
                        // Other densities (4, 10, 2 per octave) show no text, as before.
                        switch (((DpGramMeasurementSetup)dp.MeasurementSetup).PointsPerOctave)
                        {
                            case PointsPerOctave.Fr_1:
                                return EnumTypeConverter.ConvertToString(PointsPerOctave.Fr_1);
                            case PointsPerOctave.Fr_3:
                                return EnumTypeConverter.ConvertToString(PointsPerOctave.Fr_3);
                            case PointsPerOctave.Fr_6:
                                return EnumTypeConverter.ConvertToString(PointsPerOctave.Fr_6);
                            case PointsPerOctave.Oct24:
                                return EnumTypeConverter.ConvertToString(PointsPerOctave.Oct24);
                        }
                    }
                }

                return string.Empty;
            }
            return string.Empty;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }


    }
    public class MultipleDataIdxConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the DpCurve, values[1] the point index and values[2], where used, the
        /// DpPlotPosition or presented DpType; the parameter picks which field of that point is
        /// shown, and an unknown parameter gives an empty string.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string tmpString = string.Empty;
            // An unset curve or an index of -1 gives an empty string; values[1] must be a boxed
            // int for the cast to succeed.
            if (values[0] != DependencyProperty.UnsetValue && (int)values[1] != -1)
            {
                DpCurve dpCurrve = values[0] as DpCurve;
                // Every branch below indexes DpPoints with this value, so it must lie within the
                // curve's points.
                int pointIdx = Int16.Parse(values[1].ToString());
                if (dpCurrve != null)
                {
                    switch ((string)parameter)
                    {
                        // Levels are rounded with Math.Round, which rounds halves to even: F1Level
                        // 65.5 and F2Level 54.4 give "66/54".
                        case "L1L2":
                            tmpString = string.Format("{0}/{1}",
                            Math.Round(dpCurrve.DpPoints[pointIdx].F1Level).ToString(),
                            Math.Round(dpCurrve.DpPoints[pointIdx].F2Level));

                            break;
                        // Geometric mean of the two primary frequencies with no decimals: F1 1000
                        // and F2 1220 give sqrt(1220000) ≈ 1104.5, shown as "1105".
                        case "GM":
                            tmpString = string.Format("{0:0}",
                            Math.Sqrt(dpCurrve.DpPoints[pointIdx].F1 * dpCurrve.DpPoints[pointIdx].F2));

                            break;
                        case "F1F2":
                            // values[2] must be a DpPlotPosition here; the frequency of the chosen
                            // primary is rounded to a whole number, and any other position leaves
                            // the text empty.
                            switch ((DpPlotPosition)values[2])
                            {
                                case DpPlotPosition.F1:
                                    tmpString = string.Format("{0}",
                                        Math.Round(dpCurrve.DpPoints[pointIdx].F1).ToString());

                                    break;
                                case DpPlotPosition.F2:
                                    tmpString = string.Format("{0}",
                                        Math.Round(dpCurrve.DpPoints[pointIdx].F2).ToString());
                                    break;
                            }
                            break;
                        case "DP":
                            // values[2] is the presented DP, one of the two the options offer (Dp1, Dp2).
                            switch ((DpType)values[2])
                            {
                                case DpType.Dp1:
                                    // A NaN DP level shows as empty text; other values keep one
                                    // decimal, so 7.46 gives "7.5".
                                    tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp1].Dp) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp1].Dp);
                                    break;
                                case DpType.Dp2:
                                    tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp2].Dp) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp2].Dp);
                                    break;

                            }

                            break;
                        case "NF":
                            // Here values[2] is compared by its enum name, so an unset value
                            // matches neither DP type and the text stays empty; the SNR case below
                            // works the same way.
                            string dpType = values[2] != DependencyProperty.UnsetValue ? values[2].ToString() : String.Empty;
                            if (dpType == DpType.Dp2.ToString())
                            {
                                tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp2].Noise) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp2].Noise);
                            }
                            if (dpType == DpType.Dp1.ToString())
                            {
                                tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp1].Noise) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp1].Noise);
                            }
                            break;
                        case "SNR":
                            string dpTypeSNR = values[2] != DependencyProperty.UnsetValue ? values[2].ToString() : String.Empty;
                            if (dpTypeSNR == DpType.Dp2.ToString())
                            {
                                tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp2].Snr) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp2].Snr);
                            }
                            if (dpTypeSNR == DpType.Dp1.ToString())
                            {
                                tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx][DpType.Dp1].Snr) ? string.Empty : string.Format("{0:0.0}", dpCurrve.DpPoints[pointIdx][DpType.Dp1].Snr);
                            }
                            break;

                        // Sweep counts are shown as plain integers with no unit.
                        case "Accepted":
                            tmpString = dpCurrve.DpPoints[pointIdx].AcceptedSweeps.ToString();
                            break;
                        case "Rejected":
                            tmpString = dpCurrve.DpPoints[pointIdx].RejectedSweeps.ToString();
                            break;
                        case "Time":
                            // A NaN time gives empty text; otherwise the time keeps one decimal,
                            // so 12.34 is shown as 12.3 followed by the seconds suffix.
                            tmpString = double.IsNaN(dpCurrve.DpPoints[pointIdx].PointTime) ? string.Empty : string.Format("{0:0.0} {1}", dpCurrve.DpPoints[pointIdx].PointTime, " s");
                            break;
                        case "ResultToolTip":
                            // Tooltip text for the same point result that the Result case turns
                            // into an icon.
                            tmpString = EnumTypeConverter.ConvertToString(dpCurrve.DpPoints[pointIdx].DpPointResult);
                            break;
                        case "Result":
                            string path = string.Empty;
                            // Unlike the other cases this one returns an image instead of a
                            // string, picking one of the packed 16x16 icons in
                            // BriteMex.Plugin.Oae.UI.UiCommon by the point's result.
                            switch (dpCurrve.DpPoints[pointIdx].DpPointResult)
                            {
                                case DpPointResult.Unknown:
                                    path = @"pack://application:,,,/BriteMex.Plugin.Oae.UI.UiCommon;component/Resources/unknown_16x16.png";
                                    break;
                                case DpPointResult.Accepted:
                                    path = @"pack://application:,,,/BriteMex.Plugin.Oae.UI.UiCommon;component/Resources/accepted_16x16.png";
                                    break;

                                case DpPointResult.Rejected:
                                    path = @"pack://application:,,,/BriteMex.Plugin.Oae.UI.UiCommon;component/Resources/rejected_16x16.png";
                                    break;

                                case DpPointResult.Noisy:
                                    path = @"pack://application:,,,/BriteMex.Plugin.Oae.UI.UiCommon;component/Resources/noise_16x16.png";
                                    break;
                            }
                            return new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
                    }
                }

            }

            // Reached by every text case, by the -1 index and unset curve, and by unknown
            // parameters, which all yield a string.
            return tmpString;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
    #endregion

}
