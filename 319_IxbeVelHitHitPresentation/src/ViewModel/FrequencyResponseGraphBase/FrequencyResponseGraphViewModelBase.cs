/*
 * Shared base for frequency response graph report elements: it parses report settings, builds the
 * Y axis and gain labels, and sizes the plot to a fixed aspect ratio. Derived classes supply data,
 * configuration and dimensions. Initialize calls InitializeConfiguration, then SettingsUpdated.
 * Its ParseSettings sets the ear, calls SelectEar, builds the header, reads template or WYSIWYG
 * settings, then runs UpdateGraphAxis and TriggerUpdate. PrintConditionChanged flips
 * UseWyswygSettings and reparses. Changes to Series or print mode recompute HideElement, and
 * observed size changes recompute GraphWidth and GraphHeight.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.GraphLibrary.WpfHelpers;
using NorsaVel.WpfMvvm;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraphBase
{
    public abstract class FrequencyResponseGraphViewModelBase : ViewModelBase, IHandlePrintConditionReportElement, 
                                                              IHandleDesignModeReportElement, IReportElement, 
                                                              IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Margin added on both ends of the SPL range: a range of 40..120 gives a Y axis of
        /// 37..123.
        /// </summary>
        protected const double AXIS_BUFFER = 3;

        /// <summary>
        /// False reads template settings, true the stored configuration; here only
        /// PrintConditionChanged changes it.
        /// </summary>
        protected bool UseWyswygSettings;
        protected ReportElementSettingsVO Settings;
        protected RangeData SplLevelRange;
        /// <summary>
        /// Nullable, but GetSplLevel and UpdateGainAxis read .Value, so the derived settings
        /// readers must set it before UpdateGraphAxis runs or InvalidOperationException is thrown.
        /// </summary>
        protected double? GainOffset;

        public abstract double MinWidth { get; }
        public abstract double MinHeight { get; }
        public abstract double OriginalWidth { get; }
        public abstract double OriginalHeight { get; }
        public abstract string DisplayName { get; }

        protected abstract void TriggerUpdate();
        protected abstract void SelectEar(Ear ear);
        protected abstract void ReadTemplateSettings();
        protected abstract void InitializeConfiguration();
        protected abstract void ReadWysiwygConfiguration();
        protected abstract void UpdateData();
        protected abstract double GetAspectRatio();

        public Guid InstanceId { get; }

        public Ear EarState
        {
            get { return GetValue<Ear>(); }
            private set { SetValue(value); }
        }

        public string HeaderText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public double YAxisMin
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        public double YAxisMax
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Setting either observed dimension recomputes the graph size at once through
        /// OverrideGraphSize.
        /// </summary>
        public double ObservedHeight 
        {
            get { return GetValue<double>(); }
            set { SetValue(value); OverrideGraphSize(); }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); OverrideGraphSize(); }
        }

        public double GraphWidth
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>(); }
            protected set { SetValue(value); }
        }

        public ObservableCollection<IGraphLayer> Series { get; private set; }
        public ObservableCollection<IGraphLayer> OutBoundExtendedSeries { get; private set; }

        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); EnsureElementConditionalVisibility(); }
        }

        /// <summary>
        /// Thickness takes left, top, right, bottom: 20 and 5 come off the width, and 20 and 5 off
        /// the height, before the aspect ratio is applied.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        public FrequencyResponseGraphViewModelBase()
        {
            InstanceId = Guid.NewGuid();

            Series = new ObservableCollection<IGraphLayer>();
            // Any add, remove or clear on Series re-evaluates HideElement, so derived classes need
            // not call it themselves.
            Series.CollectionChanged += (sender, e) => EnsureElementConditionalVisibility();
            OutBoundExtendedSeries = new ObservableCollection<IGraphLayer>();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Derived preparation runs before the first settings parse.
            InitializeConfiguration();

            SettingsUpdated(settings);
            OverrideGraphSize();
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Settings = settings;
            
            ParseSettings();
        }

        private void ParseSettings()
        {
            // EarState is set before SelectEar and the header text, because both read it.
            EarState = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", Settings);
            SelectEar(EarState);

            var headertext = Settings.GetTranslatableSetting("HeaderText");
            // The header is the translated header text, a dash, then the localized ear name.
            HeaderText = $"{headertext} - {_earEnumResourceProvider.GetString(EarState)}";
            if (!UseWyswygSettings)
            {
                ReadTemplateSettings();
            }
            else
            {
                ReadWysiwygConfiguration();
            }

            ShowIfContent = Convert.ToBoolean(Settings.GetBooleanSetting("ShowOnlyIfContent"));

            // Runs after the settings read above, since both the axis range and the gain labels
            // use SplLevelRange and GainOffset.
            UpdateGraphAxis();
            TriggerUpdate();
        }

        protected ISymbol GetSymbol(MeasurementPoint point, bool isGainMeasurement)
        {
            // Non-gain curves plot measured output directly. Gain curves plot output minus input
            // plus GainOffset: output 90, input 60 and offset 20 give 50.
            if (!isGainMeasurement)
                return new HitTestSymbol(point.Frequency, point.Output);

            var gain = point.Output - point.Input;
            return new HitTestSymbol(point.Frequency, GetSplLevel(gain));
        }

        private double GetSplLevel(double gainLevel)
        {
            return gainLevel + GainOffset.Value;
        }

        protected void UpdateGraphAxis()
        {
            YAxisMin = SplLevelRange.LowerBound - AXIS_BUFFER;
            YAxisMax = SplLevelRange.UpperBound + AXIS_BUFFER;

            UpdateGainAxis();
        }

        private void UpdateGainAxis()
        {
            // Cleared first so repeated axis updates replace the labels instead of adding to them.
            OutBoundExtendedSeries.Clear();

            var textShape = new TextShape();
            textShape.XAxisUsePercentageConverter = true;
            textShape.SymbolSize = 8;
            textShape.SetFormatting(Brushes.Black, 10, TextDirections.Center);

            var labelSymbols = new List<ISymbol>();
            // One label every 10 from LowerBound up to UpperBound inclusive, each carrying the SPL
            // value and its gain (SPL minus GainOffset). A range of 40..120 with offset 20 gives
            // nine labels with gains 20..100. A range not divisible by 10 stops below UpperBound,
            // and LowerBound above UpperBound gives no labels.
            for (int splLevel = SplLevelRange.LowerBound; splLevel <= SplLevelRange.UpperBound; splLevel += 10)
            {
                double gainLevel = splLevel - GainOffset.Value;
                labelSymbols.Add(new HitTestSymbol( 100, splLevel, gainLevel));
            }

            textShape.SetSymbols(labelSymbols);
            OutBoundExtendedSeries.Add(textShape);
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A null condition leaves the current mode and settings unchanged.
            if(condition == null) return;

            UseWyswygSettings = !condition.UseTemplateDefinedSettings;
            ParseSettings();
        }

        private void EnsureElementConditionalVisibility()
        {
            // Hidden only in print mode, with ShowOnlyIfContent set and no curves; in design mode
            // the element is always shown.
            if (ShowIfContent && IsPrintMode)
                HideElement = Series.Count <= 0;
            else
                HideElement = false;
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            var aspectRatio = GetAspectRatio();
            // Zero or NaN observed sizes fall back to MinHeight and MinWidth.
            var availableHeight = !double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0) ? ObservedHeight : MinHeight;
            var availableWidth = !double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0) ? ObservedWidth : MinWidth;

            var availableSize = new Size(availableWidth, availableHeight);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var size = GetSizeForFixedAspectRatio(aspectRatio, availableSize);
                // An empty size means too little room for the axes, and the previous graph size is
                // kept.
                if (size.Width == 0 || size.Height == 0)
                    return;

                    GraphHeight = size.Height;
                    GraphWidth = size.Width;
            }
        }

        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            // Fixed room reserved for the axes outside the plot area; it is added back to the
            // result.
            var axisWidth = 50;
            var axisHeight = 40;

            var actualSize = new Size();
            var availableGraphWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right - axisWidth;
            var availableGraphHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - axisHeight;
            if (availableGraphWidth < 0 || availableGraphHeight < 0)
                return actualSize;
            // If the space is wider than the ratio, the plot fits the height, otherwise the width.
            // With MinWidth 250, MinHeight 235 and ratio 1.0582, the space is 175 by 170, which is
            // below the ratio. Height becomes 175/1.0582, about 165.4, and the result is 225 by
            // about 205.4.
            if ((availableGraphWidth/availableGraphHeight) >= aspectRatio)
            {
                actualSize.Width = availableGraphHeight*aspectRatio;
                actualSize.Height = availableGraphHeight;
            }
            else
            {
                actualSize.Height = availableGraphWidth/aspectRatio;
                actualSize.Width = availableGraphWidth;
            }
            actualSize.Height += axisHeight;
            actualSize.Width += axisWidth;

            return actualSize;
        }
    }
}
