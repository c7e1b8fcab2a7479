/*
 * Drives a report element that shows a sentence score table for either the selected QuickSIN or
 * the selected LIPread data, chosen by a report setting. Settings passed to Initialize or
 * SettingsUpdated pick the test type. Selection changes in either controller, received through two
 * ViewModelUpdater registrations, rebuild the data. Each rebuild puts the first test into this
 * element's CurrentItem and wraps every further test in a child element of the multipage report.
 * It then announces the change with a MultiPageDataUpdatedEvent carrying InstanceId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using IxbeVel.Audiometry.SentenceTestPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable
{
	[GenerateLangText("DisplayName_Text", "Sentence Table")]
	[RegisterResource(@"ViewModel\QuickSinScoreTable\Resources.xaml")]
	[RegisterType(typeof(IQuickSinScoreTableViewModel))]
	public class QuickSinScoreTableViewModel
		: ViewModelBase, IQuickSinScoreTableViewModel
	{
		/// <summary>
		/// Setting key whose string value ParseSettings parses into TestType.
		/// </summary>
		public const string TABLE_TESTTYPE_SETTING_KEY = "QuickSinLipReadTestType";
		public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

		private readonly IGUIMessenger _messenger;
		private readonly ICurrentQuickSinController _quickSinController;
		private readonly ICurrentLipReadController _lipReadController;
		private ReportElementSettingsVO _settings;
		private TestType _selectedTest;

		private const double MIN_HEIGHT = 22;
		private const double MIN_WIDTH = 220;
		private const double ORIGINAL_HEIGHT = Double.NaN;
		private const double ORIGINAL_WIDTH = 450;

		public double MinWidth { get { return MIN_WIDTH; } }
		public double MinHeight { get { return MIN_HEIGHT; } }
		public double OriginalWidth { get { return ORIGINAL_WIDTH; } }
		public double OriginalHeight { get { return ORIGINAL_HEIGHT; } }

		public string DisplayName
		{
			get { return Lang.DisplayName_Text(); }
		}

		public double ActualHeight
		{
			get { return GetValue<double>("ActualHeight"); }
			set { SetValue("ActualHeight", value); }
		}

		public QuickSinScoreData CurrentItem
		{
			get { return GetValue<QuickSinScoreData>("CurrentItem"); }
			private set { SetValue("CurrentItem", value); }
		}

		/// <summary>
		/// Placeholder row with the no-data caption and an empty sentence list, set once by
		/// InitializeDesignData.
		/// </summary>
		public QuickSinScoreData DesingDataItem
		{
			get { return GetValue<QuickSinScoreData>("DesingDataItem"); }
			private set { SetValue("DesingDataItem", value); }
		}

		public bool IsPrintMode
		{
			get { return GetValue<bool>("IsPrintMode"); }
			private set { SetValue("IsPrintMode", value); }
		}

		/// <summary>
		/// Set only on children made by CreateChild, where it points at the creating element; it
		/// stays null on an element built by the public constructor.
		/// </summary>
		public IMultipageReportElement Parent { get; private set; }

		/// <summary>
		/// Identifies this element in MultiPageDataUpdatedEvent; it is assigned only by the public
		/// constructor.
		/// </summary>
		public System.Guid InstanceId { get; private set; }

		public System.Collections.Generic.ICollection<IMultipageReportElement> Children
		{
			get { return GetValue<ICollection<IMultipageReportElement>>("Children"); }
			private set { SetValue("Children", value); }
		}

		/// <summary>
		/// Used by CreateChild: such children get no controllers, messenger or updaters and never
		/// assign Children, so they only carry a CurrentItem.
		/// </summary>
		private QuickSinScoreTableViewModel()
		{
		}

		/// <summary>
		/// Both controllers are registered, so a selection change in either one rebuilds the table
		/// even when the other test type is selected.
		/// </summary>
		public QuickSinScoreTableViewModel(ICurrentQuickSinController quickSinController, ICurrentLipReadController lipReadController, IGUIMessenger messenger)
		{
			InstanceId=System.Guid.NewGuid();
			Children = new ObservableCollection<IMultipageReportElement>();
			_quickSinController = quickSinController;
			_lipReadController = lipReadController;
			_messenger = messenger;
			_viewModelQuickSinUpdater = new ViewModelUpdater(messenger);
			_viewModelQuickSinUpdater.RegisterUpdatesOnSelectedDataModel<QuickSinId>(CurrentQuickSinChanged, _quickSinController);
			_viewModelLipReadUpdater = new ViewModelUpdater(messenger);
			_viewModelLipReadUpdater.RegisterUpdatesOnSelectedDataModel<LipReadId>(CurrentLipReadChanged, _lipReadController);
			InitializeDesignData();
		}

		private void InitializeDesignData()
		{
			DesingDataItem = new QuickSinScoreData();
			DesingDataItem.SentenceList = new ObservableCollection<Sentenses> {};
		}

		public void Initialize(ReportElementSettingsVO settings)
		{
			SettingsUpdated(settings);
		}

		/// <summary>
		/// Order matters: the test type must be parsed before UpdateData reads it.
		/// </summary>
		public void SettingsUpdated(ReportElementSettingsVO settings)
		{
			_settings = settings;
			ParseSettings();
			UpdateData();
		}
		
		public void ParseSettings()
		{
			// The TryParse result is ignored. A missing or unparseable value leaves _selectedTest
			// at the default TestType value. A type other than QuickSIN or LIPread makes
			// GetTableItemFromTest return null, so the table is cleared.
			Enum.TryParse(_settings.GetStringSetting(TABLE_TESTTYPE_SETTING_KEY), out _selectedTest);
		}

		public void CurrentQuickSinChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<QuickSinId> ev)
		{
			UpdateData();
		}

		public void CurrentLipReadChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<LipReadId> ev)
		{
			UpdateData();
		}

		private readonly ViewModelUpdater _viewModelQuickSinUpdater;
		private readonly ViewModelUpdater _viewModelLipReadUpdater;

		public void SwitchToDesignMode() { IsPrintMode = false; }
		public void SwitchToPrintMode() { IsPrintMode = true; }

		private void UpdateData()
		{
			// Cleared first because the Get...FromTest methods set CurrentItem as a side effect;
			// after them, a non-null CurrentItem means at least one test was found.
			CurrentItem = null;
			// Clears the table when the selected test type has no current data set.
			if (Children == null ||
				(_selectedTest == TestType.QuickSIN && _quickSinController.CurrentAudiogram == null) ||
				(_selectedTest == TestType.LIPread && _lipReadController.CurrentAudiogram == null))
			{
				ClearMultiPageChilds();
				return;
			}
			var newChilds = GetTableItemFromTest();

			// A single test leaves newChilds empty but sets CurrentItem, so both are checked.
			// Example: three tests give CurrentItem = test 1 and two children holding tests 2 and
			// 3.
			if (newChilds != null && (newChilds.Count > 0 || CurrentItem != null))
			{
				// Old children are emptied before removal so that views still bound to them show
				// nothing.
				foreach (var child in Children)
				{
					((QuickSinScoreTableViewModel)child).CurrentItem = null;
				}
				Children.Clear();

				foreach (var newChild in newChilds)
					Children.Add(newChild);
				// Sent only when the child set was replaced, so listeners keyed on InstanceId can
				// reread Children.
				this._messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
			}
			else
			{
				ClearMultiPageChilds();
			}
		}

		/// <summary>
		/// Handles every empty outcome. Unlike the replace path, it tolerates a null Children and
		/// always sends the update event.
		/// </summary>
		private void ClearMultiPageChilds()
		{
			CurrentItem = null;
			if (Children != null)
			{
				foreach (var child in Children)
				{
					((QuickSinScoreTableViewModel)child).CurrentItem = null;
				}
				Children.Clear();
			}
			this._messenger.Send(new MultiPageDataUpdatedEvent(InstanceId));
		}

		/// <summary>
		/// Callers must already have checked that the selected controller's CurrentAudiogram is
		/// non-null. Any other test type returns null.
		/// </summary>
		private ICollection<IMultipageReportElement> GetTableItemFromTest()
		{
			switch (_selectedTest)
			{
				case TestType.QuickSIN:
					return GetQuickSinScoreTableItemsFromTest(_quickSinController.CurrentAudiogram.QuickSinTests);
				case TestType.LIPread:
					return GetLipReadSentenceTableItemsFromTest(_lipReadController.CurrentAudiogram.LipReadTests);
			}
			return null;
		}

		/// <summary>
		/// Tests keep the order of the data set, and testCount numbers them from 1. The first item
		/// becomes CurrentItem instead of a child. An empty sequence returns an empty collection
		/// and leaves CurrentItem null.
		/// </summary>
		private ObservableCollection<IMultipageReportElement> GetQuickSinScoreTableItemsFromTest(IEnumerable<QuickSinTest> tests)
		{
			bool isFirstItemInPool=false;
			var childCollection = new ObservableCollection<IMultipageReportElement>();
			var testCount = 1;
			foreach(var test in tests)
			{
				var tableItem = new QuickSinScoreData(test, testCount);
				var child=CreateChild(tableItem);
				if (!isFirstItemInPool)
				{
					CurrentItem = tableItem;
					isFirstItemInPool = true;
				}
				else
					childCollection.Add(child);
				testCount++;
			}
			return childCollection;
		}

		private ObservableCollection<IMultipageReportElement> GetLipReadSentenceTableItemsFromTest(IEnumerable<LipReadTest> tests)
		{
			// Newest test first by LipReadDateTime, so count 1 labels the most recent test; ToList
			// fixes that order before the loop.
			tests = tests.OrderByDescending(f => f.LipReadDateTime).ToList();
			bool isFirstItemInPool = false;
			var childCollection = new ObservableCollection<IMultipageReportElement>();
			var testCount = 1;
			foreach (var test in tests)
			{
				var tableItem = new QuickSinScoreData(test, testCount);
				var child = CreateChild(tableItem);
				if (!isFirstItemInPool)
				{
					CurrentItem = tableItem;
					isFirstItemInPool = true;
				}
				else
					childCollection.Add(child);
				testCount++;
			}
			return childCollection;
		}

		/// <summary>
		/// The child holds one row and points back through Parent; it does not listen to the
		/// controllers.
		/// </summary>
		private QuickSinScoreTableViewModel CreateChild(QuickSinScoreData item)
		{
			return new QuickSinScoreTableViewModel
			{
				Parent = this,
				CurrentItem = item,
			};
		}

		/// <summary>
		/// DisplayName_Text throws InvalidOperationException instead of returning null when its
		/// resource is missing.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private static class Lang
		{
			private static System.Resources.ResourceManager _resourceManager =
				new System.Resources.ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable.QuickSinScoreTableViewModel", typeof(QuickSinScoreTableViewModel).Assembly);

			public static string DisplayName_Text()
			{
				var text = _resourceManager.GetString("DisplayName_Text");
				if (text == null)
				{
					throw new InvalidOperationException("Could not find string resource with key: DisplayName_Text");
				}
				return text;
			}
		}
	}
}
