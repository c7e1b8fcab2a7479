/*
 * Drives the report element that shows multiple-frequency reflex Y recorder curves for one ear as
 * a table spread over report pages. The public constructor builds the top-level element, which
 * subscribes to model content, active model and general view option events. On each rebuild it
 * filters the current reflex tests, keeps the first as its own CurrentItem and wraps each later
 * test in a child instance made by the private constructor. Children share the parent's settings
 * object and react only to new-page events. With no matching tests, a placeholder DesignDataItem
 * is shown instead.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace IxbeVel.Immittance.Reporting.YRecorder
{
	[RegisterResource("Resources.xaml")]
	[RegisterType(typeof(IYRecorderTableReportVM))]
	public class YRecorderTableReportVM : ViewModelBase, IYRecorderTableReportVM
	{
		private readonly IReflexController _reflexController;
		private readonly IGUIMessenger _messenger;
		private ReportElementSettingsVO _settings;

		private AdmittanceUnit _configurationAdmittanceUnit;
		/// <summary>
		/// Turns AdmittanceUnit values into display labels taken from StringResources for the unit
		/// column.
		/// </summary>
		private readonly EnumResourceProvider<AdmittanceUnit> _admittanceUnitResourceProvider = new EnumResourceProvider<AdmittanceUnit>(typeof(StringResources));
		private readonly ISettingsRepository _settingsRepository;

		public Guid InstanceId { get; private set; }
		public double MinWidth => 200;

		public double MinHeight => 200;
		public double OriginalWidth => 650;

		public double OriginalHeight => 200;

		public double ActualHeight
		{
			get { return GetValue<double>(); }
			set
			{
				SetValue(value);
				UpdateGraphSize();
			}
		}

		public double ActualWidth
		{
			get { return GetValue<double>(); }
			set
			{
				SetValue(value);
				UpdateGraphSize();
			}
		}

		/// <summary>
		/// Leaves 95 units of the element width for the rest of the row, so an ActualWidth of 650
		/// gives a graph width of 555. Zero or unset widths are ignored, which keeps the graph at
		/// its previous width.
		/// </summary>
		private void UpdateGraphSize()
		{
			if (CurrentItem != null && ActualWidth > 0)
			{
				CurrentItem.Graph.Width = (ActualWidth - 95);
			}
			if (DesignDataItem != null && ActualWidth > 0)
			{
				DesignDataItem.Graph.Width = (ActualWidth - 95);
			}
		}

		public Ear ViewMode
		{
			get { return GetValue<Ear>(); }
			private set { SetValue(value); }
		}

		public AdmittanceUnit AdmittanceUnit
		{
			get { return GetValue<AdmittanceUnit>(); }
			private set { SetValue(value); }
		}

		public bool IsPrintMode
		{
			get { return GetValue<bool>(); }
			private set {
				SetValue(value);
				EnsureShowIfContentVisiblity();
			}
		}

		public bool UseWyswygSetting
		{
			get { return GetValue<bool>(); }
			set { SetValue(value); }
		}

		/// <summary>
		/// Set only by EnsureShowIfContentVisiblity, and not raised as a bindable property change.
		/// </summary>
		public bool HideElement { get; private set; }
		public bool ShowIfContent { 
			get { return GetValue<bool>(); } 
			private set{ SetValue(value); } }

		/// <summary>
		/// Child constructor: it leaves the reflex controller and Children null, so UpdateData
		/// returns at once on a child. It subscribes only to page insertion events.
		/// </summary>
		private YRecorderTableReportVM(IGUIMessenger messenger, ISettingsRepository settingsRepository)
		{
			InstanceId = Guid.NewGuid();
			_messenger = messenger;
			_settingsRepository = settingsRepository;
			_messenger.Register<NewPageInsertedEvent>(this, ChildAddedOnNewPage);
		}

		public YRecorderTableReportVM(IReflexController reflexController, IGUIMessenger messenger, ISettingsRepository settingsRepository)
		{
			InstanceId = Guid.NewGuid();
			DisplayName = Resource.YRecorderTable;
			Children = new ObservableCollection<IMultipageReportElement>();

			_reflexController = reflexController;
			_messenger = messenger;
			_settingsRepository = settingsRepository;
			_messenger.Register<ModelContentChangedEvent<ReflexId>>(this, DataChangedEventHandler);
			_messenger.RegisterSpecificType<ActiveModelChangedEvent<ReflexId>>(this, ActiveModelChangedEventHandler);
			_messenger.Register<GeneralViewOptionsUpdatedEvent>(this, ViewOptionsUpdatedEventHandler);
			InitializeDesignData();
		}

		/// <summary>
		/// Ignores content changes for any reflex model other than the current one, so edits to
		/// other models do not rebuild this table.
		/// </summary>
		private void DataChangedEventHandler(ModelContentChangedEvent<ReflexId> ev)
		{
			var reflex = _reflexController.GetCurrentModel();
			if (reflex == null || reflex.ModelId != ev.AggregateId)
			{
				return;
			}
			UpdateData(reflex);
		}

		private void ActiveModelChangedEventHandler(ActiveModelChangedEvent<ReflexId> obj)
		{
			UpdateData();
		}

		public void Initialize(ReportElementSettingsVO settings)
		{
			SettingsUpdated(settings);
		}

		/// <summary>
		/// Settings must be stored before ParseSettings reads them, and parsing must come first so
		/// UpdateData builds items with the new ear and unit.
		/// </summary>
		public void SettingsUpdated(ReportElementSettingsVO settings)
		{
			_settings = settings;
			ParseSettings();
			UpdateData();
		}

		void ParseSettings()
		{
			var viewModeString = _settings.GetStringSetting("SideKey");
			ViewMode = new ReportingCommon().StringToEar(viewModeString);
			// In WYSIWYG mode the unit comes from the general view options; otherwise it comes
			// from the element's template settings.
			if (UseWyswygSetting)
			{
				ParseWysiwygSettings();
			}
			else
			{
				ParseTemplateSetting();
			}
		}

		private void ParseTemplateSetting()
		{
			var admittanceUnitString = _settings.GetStringSetting("AdmittanceUnit");
			AdmittanceUnit admittanceUnit;
			// A missing or unparsable value falls back to mmho.
			AdmittanceUnit = Enum.TryParse(admittanceUnitString, out admittanceUnit) ? admittanceUnit : AdmittanceUnit.mmho;
		}

		private void ParseWysiwygSettings()
		{
			var configuration = (IGeneralViewOptions)_settingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
			// Falls back to the template setting when the view options are absent or hold no unit.
			if (configuration == null || configuration.Unit == null)
			{
				ParseTemplateSetting();
				return;
			}
			AdmittanceUnit = configuration.Unit ?? DefaultValueConstants.DefaultUnit;
		}

		private void UpdateData(IReflexReadModel reflex)
		{
			if (Children == null)
			{
				return;
			}

			// Cleared first so that, after GetYRecorderTableItems runs, CurrentItem is non-null
			// only if at least one test matched.
			CurrentItem = null;
			if (reflex == null || reflex.Tests == null)
			{
				return;
			}
			var reflexTests = reflex.Tests.Where(t => t.ReflexType == ReflexType.MultipleFrequency && t.Ear == ViewMode);
			var childElements = GetYRecorderTableItems(reflexTests);
			// True whenever any test matched, even a single one that produced no children. For
			// three matching tests, CurrentItem gets the first and two children are added; for
			// zero, the design-data branches run.
			if (childElements != null && (childElements.Count > 0 || CurrentItem != null))
			{
				// Detaches the items from the old children before they are dropped.
				foreach (var child in Children)
				{
					((YRecorderTableReportVM)child).CurrentItem = null;
				}
				Children.Clear();
				foreach (var reportElement in childElements)
				{
					Children.Add(reportElement);
				}
				DesignDataItem = null;
				_messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
			}
			else if (DesignDataItem == null)
			{
				// Recreates the placeholder and empties Children only when no placeholder exists,
				// so repeated empty updates do not send page events again.
				InitializeDesignData();
				Children.Clear();
				_messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
			}
			else
			{
				// Otherwise the existing placeholder is only retargeted to the current ear.
				DesignDataItem.YRecorderEar = ViewMode;
			}
		}

		/// <summary>
		/// The first test becomes this element's CurrentItem with its header visible; each later
		/// test becomes a child element. A child is created for the first test too, but it is not
		/// added.
		/// </summary>
		private ICollection<IMultipageReportElement> GetYRecorderTableItems(IEnumerable<IReflexTest> tests)
		{
			var isFirst = false;
			var childElements = new ObservableCollection<IMultipageReportElement>();

			foreach (var test in tests)
			{
				var tableItem = CreateYRecorderTableItem(test);
				var child = CreateChildElement(tableItem);
				if (!isFirst)
				{
					CurrentItem = tableItem;
					isFirst = true;
					CurrentItem.IsHeaderVisible = true;
				}
				else
				{
					childElements.Add(child);
				}
			}
			return childElements;
		}

		/// <summary>
		/// The child shares this element's settings object and points back to this element through
		/// Parent, which ChildAddedOnNewPage relies on.
		/// </summary>
		private YRecorderTableReportVM CreateChildElement(YRecorderTableItem tableItem)
		{
			var childElement = new YRecorderTableReportVM(_messenger, _settingsRepository)
			{
				Parent = this,
				CurrentItem = tableItem
			};
			childElement.InitializeChildElementSetting(_settings);
			return childElement;
		}

		private void InitializeChildElementSetting(ReportElementSettingsVO settings)
		{
			_settings = settings;
		}

		private YRecorderTableItem CreateYRecorderTableItem(IReflexTest test)
		{
			var fakeCurve = new LineShape(CurveTypes.straight);
			// The right ear is drawn in blue and every other ear value in red.
			Brush ShapeColor = ((test.Ear == Ear.Right) ? Brushes.Blue : Brushes.Red);
			fakeCurve.SetFormatting(ShapeColor, 2, 0, null);
			var points = new List<ISymbol>();
			// Each curve point is mapped with its time on the X axis and its deflection on the Y
			// axis.
			Array.ForEach(test.Curve.ToArray(), p => points.Add(new ImmittanceShapeSymbol(p.Time, p.Deflection, null)));
			fakeCurve.SetLine(points);

			var graphVm = new YRecorderGraphVM();
			graphVm.AddShape(fakeCurve);
			// The unit label shows the configured admittance unit only when ProbeToneFrequency is
			// 226, and the daPa label otherwise. TestDuration is the rounded time of the last
			// point, so a last time of 12.6 gives 13, and an empty curve gives 0.
			var item = new YRecorderTableItem()
			{
				Graph = graphVm,
				YRecorderEar = ViewMode,
				AdmittanceUnit = test.ProbeToneFrequency == 226 ? _admittanceUnitResourceProvider.GetString(AdmittanceUnit) : _admittanceUnitResourceProvider.GetString(AdmittanceUnit.daPa),
				TestDuration = points.Count > 0 ? Math.Round(points.Last().X) : 0,
			};

			return item;
		}

		private void UpdateData()
		{
			var reflex = _reflexController.GetCurrentModel();
			UpdateData(reflex);
		}

		/// <summary>
		/// Placeholder shown while there is no matching data; it uses a fixed graph width of 530
		/// with the header visible.
		/// </summary>
		private void InitializeDesignData()
		{
			DesignDataItem = new YRecorderTableItem();
			DesignDataItem.YRecorderEar = ViewMode;
			DesignDataItem.Graph = new YRecorderGraphVM();
			DesignDataItem.Graph.Width = 530;
			DesignDataItem.IsHeaderVisible = true;
			DesignDataItem.TestDuration = 0;
		}

		/// <summary>
		/// Only child elements react. The child whose id matches the inserted page's element turns
		/// on its header.
		/// </summary>
		private void ChildAddedOnNewPage(NewPageInsertedEvent ev)
		{
			if (Parent == null)
			{
				return;
			}
			if (InstanceId == ev.ElementId)
			{
				CurrentItem.IsHeaderVisible = true;
			}
		}

		public string DisplayName
		{
			get { return GetValue<string>(); }
			private set { SetValue(value); }
		}

		public IMultipageReportElement Parent { get; private set; }
		public ICollection<IMultipageReportElement> Children
		{
			get { return GetValue<ICollection<IMultipageReportElement>>(); }
			private set { SetValue(value); }
		}

		public YRecorderTableItem CurrentItem
		{
			get { return GetValue<YRecorderTableItem>(); }
			private set { SetValue(value); }
		}

		public YRecorderTableItem DesignDataItem
		{
			get { return GetValue<YRecorderTableItem>(); }
			private set { SetValue(value); }
		}

		/// <summary>
		/// Stores the new unit, defaulting to mmho, but applies it only in WYSIWYG mode before
		/// rebuilding the items.
		/// </summary>
		private void ViewOptionsUpdatedEventHandler(GeneralViewOptionsUpdatedEvent ev)
		{
			_configurationAdmittanceUnit = ev.GetUnit() ?? AdmittanceUnit.mmho;
			if (UseWyswygSetting)
			{
				AdmittanceUnit = _configurationAdmittanceUnit;
			}
			UpdateData();
		}

		public void SwitchToDesignMode()
		{
			IsPrintMode = false;
		}

		public void SwitchToPrintMode()
		{
			IsPrintMode = true;
		}

		/// <summary>
		/// The WYSIWYG flag must be set before ParseSettings, because ParseSettings branches on it.
		/// A null condition leaves everything unchanged.
		/// </summary>
		public void PrintConditionChanged(IReportPrintCondition condition)
		{
			if (condition == null)
			{
				return;
			}
			UseWyswygSetting = !condition.UseTemplateDefinedSettings;
			ParseSettings();
			UpdateData();
		}

		private void EnsureShowIfContentVisiblity()
		{
			// Outside print mode, or when ShowIfContent is off, the element is never hidden.
			if (ShowIfContent && IsPrintMode)
			{
				var reflex = _reflexController.GetCurrentModel();

				if (reflex == null || reflex.Tests == null)
				{
					HideElement = true;
					return;
				}
				// IsTestNullOrEmpty returns true when tests exist for the shown ear, so the
				// element stays visible then and is hidden otherwise.
				HideElement = !IsTestNullOrEmpty(reflex.Tests);
			}
			else
			{
				HideElement = false;
			}
		}

		/// <summary>
		/// Returns true when at least one test matches ViewMode, and false for an empty list or a
		/// list with no tests for that ear.
		/// </summary>
		private bool IsTestNullOrEmpty(IList<IReflexTest> tests)
		{
			if (tests.Where(x => x.Ear == ViewMode).Count() > 0)
			{
				return true;
			}
			return false;
		}
	}
}
