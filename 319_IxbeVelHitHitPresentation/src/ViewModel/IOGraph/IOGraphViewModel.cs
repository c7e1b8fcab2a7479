/*
 * Base view model for IO graph report elements. It holds the axes, caption, ear, curve layers and
 * print/design state, and sizes the graph to a fixed aspect ratio within the space the view
 * reports. Callers drive it through Initialize, SettingsUpdated and PrintConditionChanged, each of
 * which ends in the subclass's ParseSettings, and through the design and print switches. Setting
 * ObservedWidth or ObservedHeight recomputes GraphWidth and GraphHeight. Changes to Series or
 * IsPrintMode recompute HideElement.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.WpfMvvm;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.IOGraph
{
    public abstract class IOGraphViewModel : ViewModelBase, IHandleDesignModeReportElement, IHandlePrintConditionReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// True when the print condition asks for WYSIWYG rather than template-defined settings.
        /// Only PrintConditionChanged sets it, and subclasses read it during ParseSettings; it is
        /// false until a condition arrives.
        /// </summary>
        internal bool UseWyswygSettings;
        internal readonly IGUIMessenger Messenger;
        internal ILazyResolve LazyResolver;
        /// <summary>
        /// Holds the last settings passed in. Subclasses read it in ParseSettings, so it must be
        /// assigned before that call.
        /// </summary>
        internal ReportElementSettingsVO Settings;

        /// <summary>
        /// Axis margins (left 20, top 20, right 5, bottom 5) taken off the available size before
        /// the aspect ratio is applied.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        /// <summary>
        /// Turns an Ear value into display text for captions.
        /// </summary>
        internal readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        protected IOGraphViewModel(IGUIMessenger messenger, ILazyResolve lazyResolver)
        {
            InstanceId = Guid.NewGuid();
            LazyResolver = lazyResolver;
            Messenger = messenger;

            InitializeGraphAxes();
            Series = new ObservableCollection<IGraphLayer>();
            // The handler keeps HideElement in step with whether any layer is present.
            Series.CollectionChanged += (sender, e) => EnsureElementConditionalVisibility();
        }

        private void InitializeGraphAxes()
        {
            // Y limits are defaults until a subclass sets its range. The X range and ticks have
            // private setters, so they keep these values.
            YAxisMin = 48;
            YAxisMax = 142;
            XAxisMin = 48;
            XAxisMax = 92;

            // Major ticks fall at 55, 65, 75 and 85, and minor ticks at 50, 60, 70, 80 and 90, all
            // inside the 48 to 92 X range.
            XAxisMajorTicks = new DoubleCollection { 55, 65, MIN_WIDTH, 85 };
            XAxisMinorTicks = new DoubleCollection { X_MIN, 60, 70, 80, X_MAX };
        }
        
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Settings = settings;
            ParseSettings();
        }
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null) return;
            // A null condition changes nothing. Template-defined settings turn WYSIWYG off, and
            // the settings are parsed again so the range source switches at once.
            UseWyswygSettings = !condition.UseTemplateDefinedSettings;
            ParseSettings();
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        internal abstract void ParseSettings();

        public abstract string DisplayName { get; }
        public abstract double AspectRatio { get; }

        public double ObservedHeight
        {
            get { return GetValue<double>("ObservedHeight"); }
            set
            {
                // Each size report from the view fits the graph again.
                SetValue("ObservedHeight", value);
                OverrideGraphSize();
            }
        }
        public double ObservedWidth
        {
            get { return GetValue<double>("ObservedWidth"); }
            set
            {
                SetValue("ObservedWidth", value);
                OverrideGraphSize();
            }
        }

        public double GraphWidth
        {
            get { return GetValue<double>("GraphWidth"); }
            set { SetValue("GraphWidth", value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>("GraphHeight"); }
            private set { SetValue("GraphHeight", value); }
        }

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMinorTicks"); }
            private set { SetValue("XAxisMinorTicks", value); }
        }

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMajorTicks"); }
            private set { SetValue("XAxisMajorTicks", value); }
        }

        [ExcludeFromCodeCoverage]
        internal void OverrideGraphSize()
        {
            // A NaN or zero observed size falls back to the minimum constants, so the graph gets a
            // size before the view has measured it.
            var height = (!double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0)) ? ObservedHeight : MIN_HEIGHT;
            var width = (!double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0)) ? ObservedWidth : MIN_WIDTH;
            var availableSize = new Size(width, height);
            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var sizeForFixedAspectRatio = GetSizeForFixedAspectRatio(AspectRatio, availableSize);
                // A zero size comes only from the negative-range case, because otherwise the
                // offsets are added back. The previous size is then kept.
                if (sizeForFixedAspectRatio.Width == 0 || sizeForFixedAspectRatio.Height == 0) return;

                GraphHeight = sizeForFixedAspectRatio.Height;
                GraphWidth = sizeForFixedAspectRatio.Width;
            }
        }

        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            const double widthOffset = 50d;
            const double heightOffset = 40d;
            var size = new Size();
            var xRange = availableSize.Width - _axisThickness.Left - _axisThickness.Right - widthOffset;
            var yRange = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - heightOffset;
            // Too little space returns an empty size, which the caller treats as no change.
            if (xRange < 0 || yRange < 0) return size;
            if (xRange / yRange >= aspectRatio)
            {
                size.Width = yRange * aspectRatio;
                size.Height = yRange;
            }
            else
            {
                size.Height = xRange / aspectRatio;
                size.Width = xRange;
            }
            size.Height += heightOffset;
            size.Width += widthOffset;
            return size;
        }

        public double XAxisMin
        {
            get { return GetValue<double>("XAxisMin"); }
            private set { SetValue("XAxisMin", value); }
        }
        public double XAxisMax
        {
            get { return GetValue<double>("XAxisMax"); }
            private set { SetValue("XAxisMax", value); }
        }

        public double YAxisMin
        {
            get { return GetValue<double>("YAxisMin"); }
            // The internal setter lets subclasses apply their level range; the X limits have no
            // such access.
            internal set { SetValue("YAxisMin", value); }
        }
        public double YAxisMax
        {
            get { return GetValue<double>("YAxisMax"); }
            internal set { SetValue("YAxisMax", value); }
        }

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// These reported sizes are constants and do not depend on the graph's content.
        /// </summary>
        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double OriginalWidth
        {
            get { return ORIGINAL_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_HEIGHT; }
        }
        
        public Ear EarState
        {
            get { return GetValue<Ear>("EarState"); }
            set { SetValue("EarState", value); }
        }

        public string GraphCaption
        {
            get { return GetValue<string>("GraphCaption"); }
            set { SetValue("GraphCaption", value); }
        }

        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            // Setting this alone does not recompute HideElement; that happens on the next Series
            // change or IsPrintMode set.
            internal set { SetValue("ShowIfContent", value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>("HideElement"); }
            private set { SetValue("HideElement", value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            set
            {
                SetValue("IsPrintMode", value);
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// The element is hidden only in print mode, with ShowIfContent set and no layers; in
        /// design mode it always shows.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = Series.Count <= 0;
                return;
            }
            HideElement = false;
        }

        #region Constants
        /// <summary>
        /// X_MIN and X_MAX are the outer minor ticks. The MIN_ values serve both as the fallback
        /// observed size and as the reported minimum size.
        /// </summary>
        private const double X_MIN = 50;
        private const double X_MAX = 90;
        private const double MIN_HEIGHT = 125;
        private const double MIN_WIDTH = 75;
        /// <summary>
        /// Reported through OriginalWidth and OriginalHeight; the sizing code does not use them.
        /// </summary>
        private const double ORIGINAL_HEIGHT = 436;
        private const double ORIGINAL_WIDTH = 300;
        #endregion
    }
}
