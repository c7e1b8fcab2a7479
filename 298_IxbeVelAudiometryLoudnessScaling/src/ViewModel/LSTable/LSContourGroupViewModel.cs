/*
 * Builds a multipage report element that shows loudness scaling contour graphs for the left ear,
 * the right ear or both, as chosen by the EarState setting. Initialize or SettingsUpdated stores
 * the settings, parses them, subscribes to left or right data-model changes and rebuilds the
 * content. Change events pass through a throttling pre-processor into UpdateData. UpdateData pairs
 * the read models from both repositories, shows the first non-empty pair itself and wraps the
 * remaining containers as child view models. Child instances come from the internal constructor,
 * have no Children and no data subscriptions, and react only to NewPageInsertedEvent.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Audiometry.LoudnessScalingPresentation.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.Symbols;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
	[RegisterType(typeof(ILSContourGroupViewModel))]
    [RegisterResource(@"ViewModel\LSTable\View\Resources.xaml")]
    [RegisterResource(@"ViewModel\LSTable\Symbols\SymbolResources.xaml")]
    [GenerateLangText("LSTable", "Loudness Scaling Table")]
	public class LSContourGroupViewModel : ViewModelBase, ILSContourGroupViewModel
	{
        /// <summary>
        /// Identifies this element in messages: it is matched against
        /// NewPageInsertedEvent.ElementId and sent in MultiPageDataUpdatedEvent after each rebuild.
        /// </summary>
        public Guid InstanceId { get; } = Guid.NewGuid();
		
		private double _markerSize;
		private string _xAxisCaption;
		private string _yAxisCaption;

		/// <summary>
		/// Set to Started when a change event is queued and to Ended when UpdateData runs, so a
		/// queued event-driven update can be dropped once a rebuild has already happened.
		/// </summary>
		private ThrottleStatus _throttleStatus;

		/// <summary>
		/// True only while the repositories are read, so DataChanged ignores events raised during
		/// that read.
		/// </summary>
		private bool _isInUpdate;

		/// <summary>
		/// Kept so that CreateElement can hand the same settings to each child element.
		/// </summary>
		private ReportElementSettingsVO _settings;

        private readonly IGUIMessenger _messenger;
        private readonly ICurrentLoudnessScalingController<LoudnessScalingLId> _currentLoudnessScalingControllerLeft;
        private readonly ICurrentLoudnessScalingController<LoudnessScalingRId> _currentLoudnessScalingControllerRight;
        private readonly ILoudnessScalingRepository<LoudnessScalingLId> _repositoryLeft;
        private readonly ILoudnessScalingRepository<LoudnessScalingRId> _repositoryRight;
        private readonly ILoudnessSymbolProvider _loudnessSymbolProvider;
        private readonly ILogger _logger;

        /// <summary>
        /// Its callback calls UpdateData(true), which is the event-driven path.
        /// </summary>
        private readonly IMessagePreProcessor<bool> _throttleUpdateData;

		/// <summary>
		/// EarState is also the property-store key of the EarState property.
		/// </summary>
		public const string EAR_STATE_SETTING_KEY = "EarState";
		public const string MARKER_SIZE_SETTING_KEY = "MakerSizeSettingKey";
		public const string CHILDREN_COUNT_SETTING_KEY = "ChildrenCountSettingKey";
		public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string XAXIS_CAPTION_SETTING_KEY = "XAxisCaption";
        public const string YAXIS_CAPTION_SETTING_KEY = "YAxisCaption";

        /// <summary>
        /// Null in child instances, which is why ParseSettings calls it with the null-conditional
        /// operator.
        /// </summary>
        private readonly ViewModelUpdater _ViewModelUpdater;

        public LSContourGroupViewModel(IGUIMessenger messenger,
            ICurrentLoudnessScalingController<LoudnessScalingLId> currentLoudnessScalingControllerLeft,
            ICurrentLoudnessScalingController<LoudnessScalingRId> currentLoudnessScalingControllerRight,
            ILoudnessScalingRepository<LoudnessScalingLId> repositoryLeft,
            ILoudnessScalingRepository<LoudnessScalingRId> repositoryRight,
            ILoudnessSymbolProvider loudnessSymbolProvider,
			IMessagePreProcessorFactory preProcessorFactory,
            ILogger logger)
		{
            _messenger = messenger;
            _ViewModelUpdater = new ViewModelUpdater(messenger);
			_currentLoudnessScalingControllerLeft = currentLoudnessScalingControllerLeft;
			_currentLoudnessScalingControllerRight = currentLoudnessScalingControllerRight;
			_repositoryLeft = repositoryLeft;
			_repositoryRight = repositoryRight;
            _loudnessSymbolProvider = loudnessSymbolProvider;
            _logger = logger;

			_throttleUpdateData = preProcessorFactory.ThrottleToGUIBackground<bool>(x => { UpdateData(x); });

			MinWidth = 124.00;
			// A non-null Children marks the top-level instance; UpdateData returns at once when
			// Children is null.
			Children = new List<IMultipageReportElement>();
            // Neither item exists yet, so GetSize yields a height of 316 and OriginalWidth for the
            // current EarState.
            InitializeDesignItem(GetSize());
        }

        /// <summary>
        /// Used only by CreateElement for child elements. It gets no repositories or updater, so it
        /// never subscribes to data changes.
        /// </summary>
        internal LSContourGroupViewModel(IGUIMessenger messenger,ILogger logger)
		{
            _messenger = messenger;
			_logger = logger;

            InstanceId = Guid.NewGuid();
            _messenger.Register<NewPageInsertedEvent>(this, HandleElementAddedOnNewPage);
        }

        private void InitializeDesignItem(Size previousSize)
        {
            // Placeholder content that is shown while no measurement data produces a CurrentItem.
            DesignDataItem = new LSCombinedContainer(true);
            DesignDataItem.InitializeSize(previousSize);
        }

        #region update model

        private void DataChangedLeft(EventBase<LoudnessScalingLId> ev)
        {
            DataChanged();
        }

        private void DataChangedRight(EventBase<LoudnessScalingRId> ev)
        {
            DataChanged();
        }

        /// <summary>
        /// Both ears funnel into this method. Exceptions from the throttle are logged and
        /// swallowed, so one failure does not break event delivery.
        /// </summary>
        private void DataChanged()
        {
            if (_isInUpdate)
            {
                return;
            }

            try
            {
                _logger.WriteVerbose("throttling update");
                _throttleStatus = ThrottleStatus.Started;
                _throttleUpdateData.Process(true);
            }
            catch (Exception e)
            {
                _logger.WriteVerbose($"DataChangedLeft exception occurred: {e.Message}");
            }
        }

        private void HandleElementAddedOnNewPage(NewPageInsertedEvent ev)
        {
            // Only the element the new page was created for updates its header; CurrentItem may be
            // null.
            if (InstanceId == ev.ElementId)
            {
                CurrentItem?.ShowHeader(ev.ShowHeader);
            }
        }
        #endregion
        
        #region view model implementation

		public double ActualHeight
		{
			get => GetValue<double>(nameof(ActualHeight));
		    set
			{
				// Zero is ignored, so the stored value keeps the last nonzero size.
				if (value.Equals(0)) return;
				SetValue(nameof(ActualHeight), value);
			}
		}

		public double ActualWidth
		{
            get => GetValue<double>(nameof(ActualWidth));
            set
			{
				if (value.Equals(0)) return;
				SetValue(nameof(ActualWidth), value);
			}
		}

		public IMultipageReportElement Parent
		{
			get => GetValue<IMultipageReportElement>(nameof(Parent));
		    private set => SetValue(nameof(Parent), value);
		}

	    public ICollection<IMultipageReportElement> Children
		{
            get => GetValue<ICollection<IMultipageReportElement>>(nameof(Children));
            private set => SetValue(nameof(Children), value);
		}

        public LSCombinedContainer CurrentItem
		{
            get => GetValue<LSCombinedContainer>(nameof(CurrentItem));
            private set => SetValue(nameof(CurrentItem), value);
		}

        public LSCombinedContainer DesignDataItem
        {
            get => GetValue<LSCombinedContainer>(nameof(DesignDataItem));
            private set => SetValue(nameof(DesignDataItem), value);
        }

        public EarState EarState
		{
			get => GetValue<EarState>(EAR_STATE_SETTING_KEY);
			set => SetValue(EAR_STATE_SETTING_KEY, value);
		}

		public double MinWidth
		{
            get => GetValue<double>(nameof(MinWidth));
            private set => SetValue(nameof(MinWidth), value);
		}

		public double MinHeight => 100;

		/// <summary>
		/// Both ears give 624; any other ear state gives 312.
		/// </summary>
		public double OriginalWidth => EarState == EarState.Both ? 624.00 : 312.00;

		/// <summary>
		/// UpdateLayout returns this NaN when there is neither a data item nor a placeholder.
		/// </summary>
		public double OriginalHeight => double.NaN;

		public string DisplayName => Lang.LSTable();

		public bool ShowIfContent
		{
			get => GetValue<bool>(nameof(ShowIfContent));
			set => SetValue(nameof(ShowIfContent), value);
		}

		public bool HideElement
		{
            get => GetValue<bool>(nameof(HideElement));
            set => SetValue(nameof(HideElement), value);
		}

		public bool IsPrintMode
        {
            get => GetValue<bool>(nameof(IsPrintMode));
            private set => SetValue(nameof(IsPrintMode), value);
        }

		public void Initialize(ReportElementSettingsVO settings)
		{
			SettingsUpdated(settings);
		}

        /// <summary>
        /// The order matters: ParseSettings reads _settings, and UpdateData(false) always runs
        /// regardless of throttle status, unless Children is null.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData(false);
        }

        private void ParseSettings()
        {
            // A missing or unparsable value yields default(EarState).
            EarState = ParseEnumSettings<EarState>(_settings, EAR_STATE_SETTING_KEY);

            // Subscribing per ear and unregistering the other means a change to an ear that is not
            // shown triggers no rebuild.
            if (EarState == EarState.Both || EarState == EarState.Left)
            {
                _ViewModelUpdater?.RegisterUpdatesOnAllDataModel<LoudnessScalingLId>(DataChangedLeft);
            }
            else
            {
                _ViewModelUpdater?.UnregisterForDataModelUpdates<LoudnessScalingLId>();
            }

            if (EarState == EarState.Both || EarState == EarState.Right)
            {
                _ViewModelUpdater?.RegisterUpdatesOnAllDataModel<LoudnessScalingRId>(DataChangedRight);
            }
            else
            {
                _ViewModelUpdater?.UnregisterForDataModelUpdates<LoudnessScalingRId>();
            }

            // 124 per ear, 248 for both. Any other value keeps the previous MinWidth.
            switch (EarState)
            {
                case EarState.Left:
                case EarState.Right:
                    MinWidth = 124.00;
                    break;
                case EarState.Both:
                    MinWidth = 248.00;
                    break;
                //no default
            }

            var markerSize = _settings.GetDoubleSetting(MARKER_SIZE_SETTING_KEY);
            // If the setting is missing, the previous _markerSize is kept; it starts at 0.
            if (markerSize != null)
            {
                _markerSize = (double)markerSize;
            }

            _xAxisCaption = _settings.GetTranslatableSetting(XAXIS_CAPTION_SETTING_KEY);
            _yAxisCaption = _settings.GetTranslatableSetting(YAXIS_CAPTION_SETTING_KEY);
        }

        /// <summary>
        /// Event-driven calls are skipped once the status is Ended. Example: an event sets Started,
        /// then a direct print calls UpdateData(true), which runs and sets Ended; when the
        /// throttled call arrives later it returns here.
        /// </summary>
        private void UpdateData(bool updateByEvent)
        {
            _logger.WriteVerbose($"InsideUpdate");
            if (Children == null)
            {
                return;
            }

            if (updateByEvent && _throttleStatus == ThrottleStatus.Ended)
            {
                return;
            }
                     
            _throttleStatus = ThrottleStatus.Ended;
            // The size is taken before CurrentItem is discarded, so the rebuilt containers get the
            // same size.
            var previousSize = GetSize();

            if (CurrentItem != null)
            {
                // Handlers are detached before the old container is dropped, so it no longer calls
                // back into this view model.
                CurrentItem.RemoveEventHandlers();
                CurrentItem = null;
            }

            var table = UpdateLoudnsessScalingTable(previousSize);

            Children.Clear();
            CurrentItem = table.Item1;
            if (CurrentItem == null)
            {
                _logger.WriteVerbose($"CurrentItem = null");
            }

            if (CurrentItem != null)
            {
                // Real data replaces the placeholder. The callback lets the container reach this
                // element's Children.
                DesignDataItem = null;
                CurrentItem.SetEventHandlers(GetChildren);
                AddChildren(table.Item2);
            }
            else if (DesignDataItem == null)
            {
                InitializeDesignItem(previousSize);
            }

            EnsureElementConditionalVisibility();

            _messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
        }

        private void AddChildren(IList<LSCombinedContainer> newChildren)
        {
            foreach (var child in newChildren)
            {
                Children.Add(CreateElement(child));
            }
        }


        /// <summary>
        /// Each pair gets a new container, and UpdateContourGraph returns extra containers for it.
        /// Pairs whose container is empty are skipped together with their extras. The first
        /// non-empty container becomes the main item (SetParentFlag); later ones are appended to
        /// children, each followed by its extras. Example: pairs A (empty), B and C give main item
        /// B, with children = B's extras, C, C's extras. Null pairs give (null, empty list).
        /// </summary>
        private Tuple<LSCombinedContainer, IList<LSCombinedContainer>> UpdateLoudnsessScalingTable(Size previousSize)
        {
            var pairedMeasurements = GetLoudnessScalingmeasurementPairs();
            LSCombinedContainer combinedContainer = null;
            var children = new List<LSCombinedContainer>();
            if (pairedMeasurements != null)
            {
                foreach (var pair in pairedMeasurements)
                {
                    var container = new LSCombinedContainer(_loudnessSymbolProvider);

                    var containers = container.UpdateContourGraph(EarState, pair, _markerSize, _xAxisCaption,
                        _yAxisCaption, previousSize);

                    if (container.IsEmpty(EarState))
                        _logger.WriteVerbose($"loudnessContourAudiogram is empty");
                    else
                    {
                        if (combinedContainer == null)
                        {
                            combinedContainer = container;
                            combinedContainer.SetParentFlag();
                        }
                        else
                        {
                            children.Add(container);
                        }

                        children.AddRange(containers);
                    }
                }
            }

            return new Tuple<LSCombinedContainer, IList<LSCombinedContainer>>(combinedContainer, children);
        }

        private List<LoudnessScalingmeasurementPair> GetLoudnessScalingmeasurementPairs()
        {
            try
            {
                // The flag is reset in finally, so a throwing repository cannot leave DataChanged
                // permanently disabled.
                _isInUpdate = true;
                return BinauralLoudnessScaling.PairMeasurements(GetAllTest(_repositoryLeft), GetAllTest(_repositoryRight), _logger);
            }
            finally
            {
                _isInUpdate = false;
            }
        }

        #endregion

        #region sizing

        /// <summary>
        /// In print mode the element stays visible only if Children holds at least one entry; a
        /// null or empty collection hides it even when CurrentItem is set.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
            if (IsPrintMode && !(Children?.Count > 0))
            {
                HideElement = true;
                _logger.WriteVerbose(
                    $"Element hidden : IsPrintMode = {IsPrintMode}, CurrentItem = {CurrentItem}, Children = {Children?.Count}");
                return;
            }

            _logger.WriteVerbose("Element not hidden");
            HideElement = false;
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
            EnsureElementConditionalVisibility();
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
            EnsureElementConditionalVisibility();
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            // A direct print with a throttled update still pending forces the rebuild now; passing
            // true is fine because the status is not Ended at this point.
            if (condition.IsDirectPrint && _throttleStatus != ThrottleStatus.Ended)
            {
                UpdateData(true);
            }
        }

        /// <summary>
        /// The height source, in order of priority: the rendered data item, then the placeholder
        /// height, then NaN.
        /// </summary>
        public double UpdateLayout(double savedWidth, double savedHeight)
        {
            if (CurrentItem != null)
            {
                return Render(CurrentItem, savedWidth, savedHeight);
            }

            if (DesignDataItem != null)
            {
                return DesignDataItem.GetHeight();
            }

            return OriginalHeight;
        }

        /// <summary>
        /// Top-level element (Parent null) with a saved size: the container is sized to the saved
        /// width and the saved height minus 2, this view model is templated in a ContentPresenter,
        /// and its rendered height is measured. Without a saved size, the container height is used.
        /// Child element: the container height plus the height of its comment text, wrapped at the
        /// container width. Example: 300 + 40 = 340.
        /// </summary>
        private double Render(LSCombinedContainer container, double savedWidth, double savedHeight)
        {
            double height = 0;
            double margin = 0;
            if (Parent == null)
            {
                if (!double.IsNaN(savedWidth) || !double.IsNaN(savedHeight))
                {
                    container.InitializeSize(new Size(savedWidth, savedHeight - 2));

                    ContentPresenter templatedParent = new ContentPresenter { Content = this };

                    // A missing DataTemplate for this view model makes the measurement impossible,
                    // so it throws.
                    if (!templatedParent.ApplyTemplate()) throw new InvalidDataException("DataTemplate Not Found");

                    margin =  GetRenderedHeight(templatedParent);
                }
                else
                {
                    margin = container.GetHeight();
                }
            }
            else
            {
                var text = container.GetComments(EarState);
                if (!string.IsNullOrEmpty(text))
                {
                    var textBlock = new TextBlock
                    {
                        TextWrapping = TextWrapping.Wrap,
                        MaxWidth = container.GetWidth(),
                        Text = text
                    };
                    height = GetRenderedHeight(textBlock);
                }
                margin = container.GetHeight();
            }

            return margin + height;
        }
         /// <summary>
        /// Get Actual Height of a Element after print means dispaly.
        /// </summary>
        /// <param name="element">element that need to be print</param>
        /// <returns>Actual height of print</returns>
        private double GetRenderedHeight(FrameworkElement element)
        {
            // Measuring with unbounded space and then arranging at the desired size gives the
            // natural height. The child is detached afterwards, because a WPF element can have
            // only one visual parent.
            var viewbox = new Viewbox { Child = element };
            viewbox.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            viewbox.Arrange(new Rect(viewbox.DesiredSize));
            viewbox.UpdateLayout();

            var height = viewbox.ActualHeight;
            viewbox.Child = null;
            return height;
        }

        /// <summary>
        /// The child gets Children = null, so its UpdateData returns immediately. Initialize still
        /// applies the shared settings, which sets EarState and MinWidth. Its null updater means it
        /// never subscribes.
        /// </summary>
        private LSContourGroupViewModel CreateElement(LSCombinedContainer container)
        {
            var element = new LSContourGroupViewModel(_messenger, _logger)
            {
                Parent = this,
                CurrentItem = container,
                Children = null
            };

            element.Initialize(_settings);

            return element;
        }


        #endregion

        #region helpers

        /// <summary>
        /// Fallback used when there is neither a data item nor a placeholder: a height of 316 and
        /// OriginalWidth.
        /// </summary>
        private Size GetSize()
        {
            double height;
            double width;
            if (CurrentItem != null)
            {
                height = CurrentItem.GetHeight();
                width = CurrentItem.GetWidth();
            }
            else if (DesignDataItem != null)
            {
                height = DesignDataItem.GetHeight();
                width = DesignDataItem.GetWidth();
            }
            else
            {
                height = 316;
                width = OriginalWidth;
            }

            return new Size(width, height);
        }

	    /// <summary>
	    /// Descriptors are read in descending key order, and those with a null value are skipped.
	    /// Each remaining descriptor adds one read model.
	    /// </summary>
	    private List<ILoudnessScalingReadModel<T>> GetAllTest<T> (ILoudnessScalingRepository<T> repository) where T:AggregateId
		{
			var result = new List<ILoudnessScalingReadModel<T>>();
			var list = repository.GetDescriptors().OrderByDescending(x => x.Key);
			foreach (var descriptor in list)
			{
				if (descriptor.Value != null)
				{
					var m = repository.GetReadModel(descriptor.Value);
					result.Add(m);
				}
			}
		    return result;
		}

        /// <summary>
        /// Passed to the container, so it always sees the current Children collection.
        /// </summary>
        private ICollection<IMultipageReportElement> GetChildren()
        {
            return Children;
        }
        #endregion

        private T ParseEnumSettings<T>(ReportElementSettingsVO settings, string settingKey) where T : struct
        {
            string earStateValue = settings.GetStringSetting(settingKey);
            // The return value is ignored, so a failed parse or a null string leaves default(T).
            Enum.TryParse<T>(earStateValue, out var value);
            return value;
        }

        [ExcludeFromCodeCoverage]
		private static class Lang
		{
			public static string LSTable()
			{
				// A missing resource key throws instead of returning null.
				var resourceValue = _rm.GetString(@"LSTable");
				if ((resourceValue == null)) {
					throw new InvalidOperationException("Could not find string resource with key: LSTable");
				}
				return resourceValue;
			}
			
			private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable.LSContourGroupViewModel", typeof(LSContourGroupViewModel).Assembly);
		}
	}
}
