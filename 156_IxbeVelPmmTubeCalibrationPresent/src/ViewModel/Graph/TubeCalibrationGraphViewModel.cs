/*
 * A WPF view model for a report element that draws one ear's tube-calibration measurements as
 * curves over a fixed norm-data band, and sizes the graph to a fixed aspect ratio. Initialize or
 * SettingsUpdated stores the element settings; ParseSettings then picks the ear and curve colour,
 * and UpdateData rebuilds the bound Series collection from that ear's controller. Change events
 * from the messenger rebuild Series only when they come from the controller of the ear this
 * element shows. Writes to ObservedHeight or ObservedWidth recompute GraphHeight and GraphWidth.
 * SwitchToPrintMode and SwitchToDesignMode toggle HideElement according to the ShowIfContent
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using IxbeVel.Pmm.TubeCalibrationPresentation.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.TubeCalibrationPresentation;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.TubeCalibrationPresentation.ViewModel.Graph
{
    /// <summary>
    /// The "Name" and "Type" keys declared here are the same keys the nested Lang class reads from
    /// the resource manager, and Lang throws if either one cannot be found.
    /// </summary>
    [GenerateLangText("Name", "Tube Calibration")]
    [GenerateLangText("Type", "Graph")]
    [RegisterResource(@"ViewModel\Graph\Resources.xaml")]
    [RegisterType(typeof(ITubeCalibrationGraphViewModel))]
    public class TubeCalibrationGraphViewModel : ViewModelBase, ITubeCalibrationGraphViewModel, IHandleShowOnlyIfContent
    {
        #region Fields and constants
        /// <summary>
        /// Returned by MinHeight and MinWidth, and also used by OverrideGraphSize as the fallback
        /// size when an observed dimension is NaN or zero.
        /// </summary>
        private const double MIN_HEIGHT = 121;
        private const double MIN_WIDTH = 220;
        /// <summary>
        /// Reported through OriginalHeight and OriginalWidth and not otherwise used for sizing.
        /// </summary>
        private const double DEFAULT_HEIGHT = 200;
        private const double DEFAULT_WIDTH = 315;

        /// <summary>
        /// Setting keys read by ParseSettings: the EarState value is parsed into the Ear enum and
        /// the ShowIfContentKey value is read as a bool.
        /// </summary>
        public const string EAR_STATE_SETTING_KEY = "EarState";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Not readonly because ParseSettings reassigns it on every settings update; only Ear.Left
        /// (blue) and Ear.Right (red) set it, so any other ear value keeps the previous colour.
        /// </summary>
        private Color _curveColor;
        /// <summary>
        /// Parsed once in the constructor from a hex string and used for both brushes of the
        /// norm-data layer.
        /// </summary>
        private readonly Color _normDataColor;

        /// <summary>
        /// Stored by SettingsUpdated and read only by ParseSettings, which dereferences it, so a
        /// null settings object makes ParseSettings throw.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// One controller per ear; GetCurrentMeasurementTest chooses between them by ThisEar, and
        /// each event handler compares its ControllerId against the id carried by the event.
        /// </summary>
        private readonly ICurrentTubeCalibrationController<TubeCalibrationLId> _currentTubeCalibrationControllerLeft;
        private readonly ICurrentTubeCalibrationController<TubeCalibrationRId> _currentTubeCalibrationControllerRight;
        #endregion
        #region Read/write properties

        /// <summary>
        /// Set once in Initialize to the localized name.
        /// </summary>
        public string Header
        {
            get
            {
                return GetValue<string>();
            }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Written by OverrideGraphSize together with GraphHeight, so both come from the same
        /// fixed-aspect-ratio computation.
        /// </summary>
        public double GraphWidth
        {
            get
            {
                return GetValue<double>();
            }
            set
            {
                SetValue(value);
            }
        }

        public double GraphHeight
        {
            get
            {
                return GetValue<double>();
            }
            private set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Each write re-runs OverrideGraphSize, so GraphHeight and GraphWidth follow the reported
        /// space; a NaN or zero value falls back to MIN_HEIGHT.
        /// </summary>
        public double ObservedHeight
        {
            get
            {
                return GetValue<double>();
            }
            set
            {
                SetValue( value );
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// Same as ObservedHeight for the width; NaN or zero falls back to MIN_WIDTH.
        /// </summary>
        public double ObservedWidth
        {
            get
            {
                return GetValue<double>();
            }
            set
            {
                SetValue( value );
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// Created once in the constructor and then cleared and refilled in place by UpdateData.
        /// Because the norm band is always added first, the first layer is the band and every later
        /// layer is a measurement curve.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get
            {
                return GetValue<ObservableCollection<IGraphLayer>>();
            }
            private set
            {
                SetValue( value );
            }
        }

        /// <summary>
        /// Decides which controller supplies data, which curve colour is used and which of the two
        /// change events are acted on.
        /// </summary>
        public Ear ThisEar
        {
            get
            {
                return GetValue<Ear>();
            }
            private set
            {
                SetValue(value);
            }
        }

		public bool ShowIfContent
		{
			get
			{
				return GetValue<bool>();
			}
			private set
			{
				SetValue(value);
			}
		}

		/// <summary>
		/// Only SwitchToPrintMode sets this to true and only SwitchToDesignMode sets it back to
		/// false.
		/// </summary>
		public bool HideElement
		{
			get
			{
				return GetValue<bool>();
			}
			private set
			{
				SetValue(value);
			}
		}

        /// <summary>
        /// Margins (left 20, top 20, right 5, bottom 5) that GetSizeForFixedAspectRatio subtracts
        /// from the available size; unlike the label width and date bar height, they are not added
        /// back to the result.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        #endregion       

        #region Constructor + Initialize

        /// <summary>
        /// The messenger is used only to register the two handlers and is not stored.
        /// </summary>
        public TubeCalibrationGraphViewModel(ICurrentTubeCalibrationController<TubeCalibrationLId> currentTubeCalibrationControllerLeft,
                           ICurrentTubeCalibrationController<TubeCalibrationRId> currentTubeCalibrationControllerRight,
                                                                IGUIMessenger      messenger)
        {
            _currentTubeCalibrationControllerLeft = currentTubeCalibrationControllerLeft;
            _currentTubeCalibrationControllerRight = currentTubeCalibrationControllerRight;

            // A new id for each instance, exposed through the IReportElement InstanceId property.
            InstanceId = Guid.NewGuid();

            Series = new ObservableCollection<IGraphLayer>();

            // ConvertFromString returns object, so the result is null-checked and unboxed to
            // Color; if it were null, _normDataColor would stay at its default value.
            object aNormDataColor = ColorConverter.ConvertFromString("#00BFFF");
            if (aNormDataColor != null)
            {
                _normDataColor = (Color)aNormDataColor;
            }

            // Both ears' events are subscribed regardless of the ear, because ThisEar is not known
            // until the settings are parsed; each handler filters on ThisEar itself.
            messenger.Register<CurrentTubeCalibrationChangedEvent<TubeCalibrationLId>>(this, HandleDataChangedForLeft);
            messenger.Register<CurrentTubeCalibrationChangedEvent<TubeCalibrationRId>>(this, HandleDataChangedForRight);
        }

        /// <summary>
        /// Ignores the event unless this element shows the left ear and the event's ControllerId
        /// matches the injected left controller, so events from other left controllers do not
        /// trigger a rebuild.
        /// </summary>
        private void HandleDataChangedForLeft(CurrentTubeCalibrationChangedEvent<TubeCalibrationLId> ev)
        {
            if (ThisEar != Ear.Left)
            {
                return;
            }
            if (this._currentTubeCalibrationControllerLeft.ControllerId == ev.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Mirror of the left handler: acts only when ThisEar is Right and the event comes from the
        /// injected right controller.
        /// </summary>
        private void HandleDataChangedForRight(CurrentTubeCalibrationChangedEvent<TubeCalibrationRId> ev)
        {
            if (ThisEar != Ear.Right)
            {
                return;
            }
            if (this._currentTubeCalibrationControllerRight.ControllerId == ev.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// The order matters: the header is set first, then the settings are parsed and Series is
        /// built, and finally the graph size is computed from whatever observed size is already
        /// present.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            Header = Lang.Name(); 
            SettingsUpdated(settings);
            OverrideGraphSize();
        }

        /// <summary>
        /// Can be called again after Initialize; each call replaces the stored settings, re-parses
        /// them and rebuilds Series from scratch.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// The switch only assigns a colour; the chosen ear also takes effect later through
        /// GetCurrentMeasurementTest and the event handlers.
        /// </summary>
        private void ParseSettings()
        {
            
            ShowIfContent = _settings.GetBoolSettingValue( SHOWIFCONTENT_KEY );
            ThisEar = _settings.ParseEnumSetting<Ear>( EAR_STATE_SETTING_KEY );

            switch (ThisEar)
            {
                case Ear.Left:
                    _curveColor = Colors.Blue;
                    break;
                case Ear.Right:
                    _curveColor = Colors.Red;
                    break;
            }
        }

        /// <summary>
        /// Series is cleared and the norm band is always re-added before the curves, so
        /// Series.Count is at least 1 after any rebuild; SwitchToPrintMode relies on this, treating
        /// a count of 1 or less as having no measurement curves.
        /// </summary>
        private void UpdateData()
        {
            Series.Clear();

            AddNormDataLayer();
            AddMeasurementCurve(GetCurrentMeasurementTest());
        }

        /// <summary>
        /// A null test adds nothing, which leaves only the norm band. Null measurements and
        /// measurements without a curve are skipped, and every other measurement becomes its own
        /// LineShape in the ear colour.
        /// </summary>
        private void AddMeasurementCurve(TubeCalibrationTest measurementTest)
        {
            if (measurementTest != null)
            {
                foreach (Measurement measurement in measurementTest.Measurements)
                {
                    if (measurement != null && measurement.Curve != null)
                    {
                        // NormalizeCurve returns a deferred Select, so the shifted points are
                        // produced only while the loop below enumerates them.
                        IEnumerable<Point> normalizedCurve = NormalizeCurve(measurement.Curve);
                        var points = new List<ISymbol>();

                        foreach (Point curvePoint in normalizedCurve)
                        {
                            points.Add(new PmmSymbol(curvePoint.X, curvePoint.Y));
                        }

                        var lineShape = new LineShape(CurveTypes.Curve);
                        lineShape.SetFormatting(new SolidColorBrush(_curveColor), 1.0, 10.0, null);
                        lineShape.SetLine(points);

                        Series.Add(lineShape);
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the whole curve by one offset chosen so that the output at exactly 1000 Hz lands
        /// on -8, with the shift clamped to ±5. For example, an output of -10 at 1000 gives -8 -
        /// (-10) = 2, so every point moves up by 2. An output of 3 gives -11, which is clamped to
        /// -5, so the 1000 point ends at -2.
        /// </summary>
        private IEnumerable<Point> NormalizeCurve(IEnumerable<MeasurementPoint> curve)
        {
            // Only a point whose Frequency equals 1000 exactly counts, and the first one found is
            // used; without such a point, valueAtThousand is 0, the offset is -8, and that is
            // clamped to -5.
            MeasurementPoint elementAtThousand = curve.FirstOrDefault(x => x.Frequency == 1000);

            double valueAtThousand = elementAtThousand != null ? elementAtThousand.Output : 0;

            double levelCompensationValue = -8.0 - valueAtThousand;
            // Limits the offset to the range from -5 to +5, so a curve far from -8 at 1000 is
            // moved only part of the way.
            double limitedLevelCompensationValue = Math.Max(Math.Min(levelCompensationValue, 5.0), -5.0);
            return curve.Select(x => new Point(x.Frequency, x.Output + limitedLevelCompensationValue));
        }

        /// <summary>
        /// Converts the norm points to PmmSymbol. The Cast is needed because Select yields
        /// PmmSymbol while SetLine receives a List of ISymbol. Unlike the measurement curves, this
        /// overload is given a second brush in the same norm colour.
        /// </summary>
        private void AddNormDataLayer()
        {
            List<ISymbol> normDataPoints =
                GetNormData().Select(dataPoint => new PmmSymbol(dataPoint.X, dataPoint.Y)).Cast<ISymbol>().ToList();

            var normDataLineShape = new LineShape();
            normDataLineShape.SetFormatting(new SolidColorBrush(_normDataColor), 1.0, 0.0, new SolidColorBrush(_normDataColor), null);
            normDataLineShape.SetLine(normDataPoints);

            Series.Add(normDataLineShape);
        }

        /// <summary>
        /// Returns null when the ear's controller or its current data is null, or when ThisEar is
        /// neither Left nor Right; AddMeasurementCurve then adds no curves.
        /// </summary>
        private TubeCalibrationTest GetCurrentMeasurementTest()
        {
            TubeCalibrationTest currentTest = null; 

            switch(ThisEar)
            {
                case Ear.Left:

                    if((_currentTubeCalibrationControllerLeft != null)
                       && (_currentTubeCalibrationControllerLeft.CurrenTubeCalibrationData != null))
                    {
                        currentTest = _currentTubeCalibrationControllerLeft.CurrenTubeCalibrationData;
                    }
                    break;

                case Ear.Right:

                    if((_currentTubeCalibrationControllerRight != null)
                       && (_currentTubeCalibrationControllerRight.CurrenTubeCalibrationData != null))
                    {
                        currentTest = _currentTubeCalibrationControllerRight.CurrenTubeCalibrationData;
                    }
                    break;
            }

            return currentTest;
        }

        #endregion
        #region IReportElement members

        /// <summary>
        /// Assigned in the constructor and never changed afterwards.
        /// </summary>
        public Guid InstanceId { get; private set; }    

        public double MinHeight { get { return MIN_HEIGHT; } }
        public double MinWidth { get { return MIN_WIDTH; } }
        public double OriginalHeight { get { return DEFAULT_HEIGHT; } }
        public double OriginalWidth { get { return DEFAULT_WIDTH; } }

        /// <summary>
        /// Goes through Lang, so a missing "Name" or "Type" resource makes this getter throw
        /// InvalidOperationException.
        /// </summary>
        public string DisplayName { get { return Lang.Name() + " " + Lang.Type(); } }

		public void SwitchToDesignMode()
		{
			HideElement = false;
		}

		/// <summary>
		/// Hides the element only when ShowIfContent is set and Series holds nothing but the norm
		/// band. It never sets HideElement back to false itself; only SwitchToDesignMode does that.
		/// </summary>
		public void SwitchToPrintMode()
		{
			if (ShowIfContent && Series.Count <= 1)
			{
				HideElement = true;
			}
		}

        #endregion

        #region Graph size handling

        /// <summary>
        /// Worked example with a reported size of 315 x 200: GetSizeForFixedAspectRatio first
        /// reduces this to a drawing area of 240 x 135. Since 240/135 ≈ 1.78 is at least 1.6387,
        /// the width becomes 135 × 1.6387 ≈ 221.2, and adding back the label width and the date bar
        /// gives a graph of about 271.2 x 175.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            double aspectRatio = 1.6387;
            double height = !Double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0) ? ObservedHeight : MIN_HEIGHT;
            double width = !Double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0) ? ObservedWidth : MIN_WIDTH;
            Size availableSize = new Size(width, height);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                Size optimalSizeForFixedAspectRatio = GetSizeForFixedAspectRatio(aspectRatio, availableSize);
                // A zero dimension means the space did not cover the margins, label width and date
                // bar, so the previous GraphHeight and GraphWidth are kept.
                if (optimalSizeForFixedAspectRatio.Width == 0 || optimalSizeForFixedAspectRatio.Height == 0)
                {
                    return;
                }

                // Height is written before width; each setter goes through SetValue separately, so
                // the two values change one after the other.
                GraphHeight = optimalSizeForFixedAspectRatio.Height;
                GraphWidth = optimalSizeForFixedAspectRatio.Width;
            }
        }

        /// <summary>
        /// Removes the axis margins, a 50-unit label width and a 40-unit date bar from the
        /// available space, fits the largest rectangle with the given width/height ratio into what
        /// is left, and then adds back only the label width and the date bar.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            const double labelWidth = 50;
            const double dateBarHeight = 40;
            Size newSize = new Size();

            double w = availableSize.Width - _axisThickness.Left - _axisThickness.Right - labelWidth;
            double h = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - dateBarHeight;

            // Returns an empty Size when the space is smaller than the fixed parts;
            // OverrideGraphSize treats a zero width or height as "keep the current size".
            if (w < 0 || h < 0)
            {
                return newSize;
            }

            // When the space is wider than the ratio, the height limits the result and the width
            // is derived from it; otherwise the width limits the result. For example, with the MIN
            // fallback of 220 x 121 the area is 145 x 56, which is wider than the ratio, so the
            // result is 56 × 1.6387 ≈ 91.8 wide and 56 high before the additions.
            if (w / h >= aspectRatio)
            {
                // too wide
                newSize.Width = h * aspectRatio;
                newSize.Height = h;
            }
            else
            {
                // too tall
                newSize.Height = w / aspectRatio;
                newSize.Width = w;
            }

            // The date bar height and label width are added back so that the returned size
            // includes them, while the axis margins stay excluded.
            newSize.Height = newSize.Height + dateBarHeight;
            newSize.Width = newSize.Width + labelWidth;

            return newSize;
        }

        #endregion

        #region Norm data         

        /// <summary>
        /// Builds a new list on every call. The first run of points goes up in frequency from 100
        /// to 10000 and the second run comes back down from 10000 to 100 with lower values, so in
        /// drawing order the points trace a closed outline of a band.
        /// </summary>
        private List<Point> GetNormData()
        {
            return new List<Point>
                {
                    new Point(100, 8.2),
                    new Point(103, 8.2),
                    new Point(106, 8.2),
                    new Point(109, 8.2),
                    new Point(112, 8.2),
                    new Point(115, 8.2),
                    new Point(118, 8.2),
                    new Point(122, 8.2),
                    new Point(125, -0.8),
                    new Point(128, -0.5),
                    new Point(132, -0.1),
                    new Point(136, 0.1),
                    new Point(140, 0.5),
                    new Point(145, 0.7),
                    new Point(150, 1.1),
                    new Point(155, 1.4),
                    new Point(160, 1.6),
                    new Point(165, 2.0),
                    new Point(170, 2.2),
                    new Point(175, 2.5),
                    new Point(180, 2.8),
                    new Point(185, 2.9),
                    new Point(190, 3.0),
                    new Point(195, 3.2),
                    new Point(200, 3.4),
                    new Point(206, 3.6),
                    new Point(212, 3.7),
                    new Point(218, 3.9),
                    new Point(224, 4.0),
                    new Point(230, 4.2),
                    new Point(236, 4.4),
                    new Point(243, 4.5),
                    new Point(250, 4.6),
                    new Point(258, 4.8),
                    new Point(265, 5.0),
                    new Point(272, 5.2),
                    new Point(280, 5.3),
                    new Point(290, 5.4),
                    new Point(300, 5.4),
                    new Point(307, 5.4),
                    new Point(315, 5.5),
                    new Point(325, 5.6),
                    new Point(335, 5.7),
                    new Point(345, 5.8),
                    new Point(355, 5.9),
                    new Point(365, 5.8),
                    new Point(375, 5.8),
                    new Point(387, 5.8),
                    new Point(400, 5.9),
                    new Point(412, 5.9),
                    new Point(425, 5.9),
                    new Point(437, 5.9),
                    new Point(450, 5.9),
                    new Point(462, 5.9),
                    new Point(475, 5.9),
                    new Point(487, 5.9),
                    new Point(500, 5.9),
                    new Point(515, 5.9),
                    new Point(530, 5.8),
                    new Point(545, 5.7),
                    new Point(560, 5.7),
                    new Point(580, 5.6),
                    new Point(600, 5.5),
                    new Point(615, 5.4),
                    new Point(630, 5.3),
                    new Point(650, 5.2),
                    new Point(670, 5.1),
                    new Point(690, 5.0),
                    new Point(710, 4.8),
                    new Point(730, 4.6),
                    new Point(750, 4.4),
                    new Point(775, 4.2),
                    new Point(800, 4.0),
                    new Point(825, 3.7),
                    new Point(850, 3.6),
                    new Point(875, 3.3),
                    new Point(900, 3.1),
                    new Point(925, 3.0),
                    new Point(950, 2.8),
                    new Point(975, 2.6),
                    new Point(1000, 2.4),
                    new Point(1030, 2.1),
                    new Point(1060, 1.8),
                    new Point(1090, 1.5),
                    new Point(1120, 1.4),
                    new Point(1150, 1.0),
                    new Point(1180, 0.8),
                    new Point(1220, 0.6),
                    new Point(1250, 0.4),
                    new Point(1280, 0.1),
                    new Point(1320, -0.1),
                    new Point(1360, -0.3),
                    new Point(1400, -0.7),
                    new Point(1450, -1.0),
                    new Point(1500, -1.1),
                    new Point(1550, -1.4),
                    new Point(1600, -1.7),
                    new Point(1650, -2.1),
                    new Point(1700, -2.3),
                    new Point(1750, -2.6),
                    new Point(1800, -2.9),
                    new Point(1850, -3.3),
                    new Point(1900, -3.4),
                    new Point(1950, -3.9),
                    new Point(2000, -3.9),
                    new Point(2060, -4.3),
                    new Point(2120, -4.6),
                    new Point(2180, -4.8),
                    new Point(2240, -5.1),
                    new Point(2300, -5.3),
                    new Point(2360, -5.4),
                    new Point(2430, -5.7),
                    new Point(2500, -5.9),
                    new Point(2580, -6.2),
                    new Point(2650, -6.5),
                    new Point(2720, -6.8),
                    new Point(2800, -7.1),
                    new Point(2900, -7.4),
                    new Point(3000, -7.7),
                    new Point(3070, -7.9),
                    new Point(3150, -8.1),
                    new Point(3250, -8.4),
                    new Point(3350, -8.7),
                    new Point(3450, -8.7),
                    new Point(3550, -8.9),
                    new Point(3650, -9.1),
                    new Point(3750, -9.4),
                    new Point(3870, -9.7),
                    new Point(4000, -9.9),
                    new Point(4120, -9.9),
                    new Point(4250, -10.1),
                    new Point(4370, -10.2),
                    new Point(4500, -10.4),
                    new Point(4620, -10.5),
                    new Point(4750, -10.6),
                    new Point(4870, -10.7),
                    new Point(5000, -10.9),
                    new Point(5150, -11.1),
                    new Point(5300, -11.2),
                    new Point(5450, -11.4),
                    new Point(5600, -11.5),
                    new Point(5800, -11.6),
                    new Point(6000, -11.7),
                    new Point(6150, -11.7),
                    new Point(6300, -11.7),
                    new Point(6500, -11.7),
                    new Point(6700, -11.8),
                    new Point(6900, -11.8),
                    new Point(7100, -11.8),
                    new Point(7300, -11.9),
                    new Point(7500, -11.9),
                    new Point(7750, -12.0),
                    new Point(8000, -12.0),
                    new Point(8250, -11.9),
                    new Point(8500, -11.9),
                    new Point(8750, -11.8),
                    new Point(9000, -11.8),
                    new Point(9250, -11.8),
                    new Point(9500, -11.7),
                    new Point(9750, -11.6),
                    new Point(10000, -11.7),

                    new Point(10000, -26.6),
                    new Point(9750, -26.6),
                    new Point(9500, -26.7),
                    new Point(9250, -26.8),
                    new Point(9000, -26.8),
                    new Point(8750, -26.8),
                    new Point(8500, -26.9),
                    new Point(8250, -26.9),
                    new Point(8000, -27.0),
                    new Point(7750, -27.0),
                    new Point(7500, -26.9),
                    new Point(7300, -26.9),
                    new Point(7100, -26.8),
                    new Point(6900, -26.8),
                    new Point(6700, -26.8),
                    new Point(6500, -26.7),
                    new Point(6300, -26.7),
                    new Point(6150, -26.7),
                    new Point(6000, -26.7),
                    new Point(5800, -26.6),
                    new Point(5600, -26.5),
                    new Point(5450, -26.4),
                    new Point(5300, -26.2),
                    new Point(5150, -26.1),
                    new Point(5000, -25.9),
                    new Point(4870, -25.7),
                    new Point(4750, -25.6),
                    new Point(4620, -25.4),
                    new Point(4500, -25.3),
                    new Point(4370, -25.1),
                    new Point(4250, -25.0),
                    new Point(4120, -24.8),
                    new Point(4000, -24.7),
                    new Point(3870, -24.5),
                    new Point(3750, -24.2),
                    new Point(3650, -23.9),
                    new Point(3550, -23.7),
                    new Point(3450, -23.5),
                    new Point(3350, -23.3),
                    new Point(3250, -23.0),
                    new Point(3150, -22.7),
                    new Point(3070, -22.5),
                    new Point(3000, -22.3),
                    new Point(2900, -22.0),
                    new Point(2800, -21.7),
                    new Point(2720, -21.4),
                    new Point(2650, -21.1),
                    new Point(2580, -20.8),
                    new Point(2500, -20.5),
                    new Point(2430, -20.3),
                    new Point(2360, -20.0),
                    new Point(2300, -19.7),
                    new Point(2240, -19.5),
                    new Point(2180, -19.2),
                    new Point(2120, -18.8),
                    new Point(2060, -18.5),
                    new Point(2000, -18.1),
                    new Point(1950, -17.8),
                    new Point(1900, -17.5),
                    new Point(1850, -17.2),
                    new Point(1800, -16.8),
                    new Point(1750, -16.5),
                    new Point(1700, -16.2),
                    new Point(1650, -16.0),
                    new Point(1600, -15.6),
                    new Point(1550, -15.3),
                    new Point(1500, -15.0),
                    new Point(1450, -14.8),
                    new Point(1400, -14.5),
                    new Point(1360, -14.1),
                    new Point(1320, -13.8),
                    new Point(1280, -13.6),
                    new Point(1250, -13.3),
                    new Point(1220, -13.0),
                    new Point(1180, -12.8),
                    new Point(1150, -12.6),
                    new Point(1120, -12.2),
                    new Point(1090, -12.0),
                    new Point(1060, -11.7),
                    new Point(1030, -11.4),
                    new Point(1000, -11.1),
                    new Point(975,  -10.8),
                    new Point(950,  -10.6),
                    new Point(925,  -10.4),
                    new Point(900,  -10.2),
                    new Point(875,  -10.0),
                    new Point(850,  -9.7),
                    new Point(825,  -9.5),
                    new Point(800,  -9.2),
                    new Point(775,  -9.0),
                    new Point(750,  -8.8),
                    new Point(730,  -8.6),
                    new Point(710,  -8.4),
                    new Point(690,  -8.2),
                    new Point(670,  -8.1),
                    new Point(650,  -8.0),
                    new Point(630,  -7.8),
                    new Point(615,  -7.7),
                    new Point(600,  -7.6),
                    new Point(580,  -7.5),
                    new Point(560,  -7.4),
                    new Point(545,  -7.3),
                    new Point(530,  -7.2),
                    new Point(515,  -7.1),
                    new Point(500,  -7.1),
                    new Point(487,  -7.1),
                    new Point(475,  -7.1),
                    new Point(462,  -7.1),
                    new Point(450,  -7.1),
                    new Point(437,  -7.1),
                    new Point(425,  -7.1),
                    new Point(412,  -7.1),
                    new Point(400,  -7.1),
                    new Point(387,  -7.2),
                    new Point(375,  -7.2),
                    new Point(365,  -7.2),
                    new Point(355,  -7.2),
                    new Point(345,  -7.3),
                    new Point(335,  -7.4),
                    new Point(325,  -7.5),
                    new Point(315,  -7.6),
                    new Point(307,  -7.7),
                    new Point(300,  -7.7),
                    new Point(290,  -7.8),
                    new Point(280,  -7.9),
                    new Point(272,  -8.0),
                    new Point(265,  -8.2),
                    new Point(258,  -8.4),
                    new Point(250,  -8.6),
                    new Point(243,  -8.7),
                    new Point(236,  -8.8),
                    new Point(230,  -9.0),
                    new Point(224,  -9.2),
                    new Point(218,  -9.3),
                    new Point(212,  -9.5),
                    new Point(206,  -9.6),
                    new Point(200,  -9.8),
                    new Point(195,  -10.0),
                    new Point(190,  -10.2),
                    new Point(185,  -10.6),
                    new Point(180,  -10.8),
                    new Point(175,  -11.1),
                    new Point(170,  -11.4),
                    new Point(165,  -11.6),
                    new Point(160,  -12.0),
                    new Point(155,  -12.3),
                    new Point(150,  -12.6),
                    new Point(145,  -13.0),
                    new Point(140,  -13.3),
                    new Point(136,  -13.7),
                    new Point(132,  -14.0),
                    new Point(128,  -14.4),
                    new Point(125,  -14.7),
                    new Point(122,  -14.7),
                    new Point(118,  -14.7),
                    new Point(115,  -14.7),
                    new Point(112,  -14.7),
                    new Point(109,  -14.7),
                    new Point(106,  -14.7),
                    new Point(103,  -14.7),
                    new Point(100,  -14.7),
                };
        }

        #endregion

        #region Lang 

        /// <summary>
        /// Looks strings up on every call through a ResourceManager keyed by this view model's full
        /// type name in its own assembly.
        /// </summary>
        [ExcludeFromCodeCoverage]//Static class only containing a LANG call
        private static class Lang
        {
            static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(typeof(TubeCalibrationGraphViewModel).FullName, typeof(TubeCalibrationGraphViewModel).Assembly);
            /// <summary>
            /// Throws InvalidOperationException rather than returning null when the "Name" resource
            /// is missing, so Initialize and DisplayName fail loudly.
            /// </summary>
            public static string Name()
            {
                String temp = _rm.GetString("Name");
                if (temp == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }
                return temp;
            }
            /// <summary>
            /// Same lookup for the "Type" resource; used only by DisplayName.
            /// </summary>
            public static string Type()
            {
                String temp = _rm.GetString("Type");
                if (temp == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Type");
                }
                return temp;
            }
        }

        #endregion

    }
}
