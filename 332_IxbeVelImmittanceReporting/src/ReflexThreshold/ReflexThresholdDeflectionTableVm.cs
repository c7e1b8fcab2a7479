/*
 * Presents one ear's reflex test curves as a grid of sixteen deflection graphs, with one row per
 * stimulus output (Initiating and TerminatingOpposite) and one column per signal type. Report
 * settings arrive through Initialize or SettingsUpdated. These store the probe tone, ear, reflex
 * type, view mode and show-only-if-content flag, and then rebuild the graphs from the controller's
 * current reflex model. Messenger events for content changes and active-model changes trigger the
 * same rebuild, FillThresholdValues, which asks the presentation service for one test per cell and
 * turns it into a single curve shape. After each rebuild, and whenever print or design mode is
 * switched, HideElement is recomputed so that an element with no tests can be hidden in print
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.UIElements;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
	/// <summary>
	/// Viewmodel for the Reflex element on the test report.
	/// </summary>
	public class ReflexThresholdDeflectionTableVm : ViewModelBase, IReportElement, IDependency, IHandleShowOnlyIfContent,
													IHandleDesignModeReportElement
	{
		/// <summary>
		/// Supplies the current reflex read model; it is queried fresh on every event, settings
		/// update and visibility check rather than cached here.
		/// </summary>
		private readonly IReflexController _reflexController;
		/// <summary>
		/// Selects which test belongs in each cell and which tests count as content for the
		/// show-only-if-content rule.
		/// </summary>
		private readonly IReflexPresentationService _presentationService;
		private readonly IGUIMessenger _messenger;
		/// <summary>
		/// Probe tone frequency used both to pick tests and to build ProbeToneText; it stays at 226
		/// until a ProbeTone setting arrives, and a later settings call without that key keeps the
		/// last value.
		/// </summary>
		private int _probeTone = 226;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReflexThresholdDeflectionTableVm"/> class.
		/// </summary>
		/// <param name="reflexRepository"></param>
		/// <param name="presentationService"></param>
		/// <param name="messenger"></param>
		public ReflexThresholdDeflectionTableVm(IReflexController reflexRepository,
													IReflexPresentationService presentationService,
													IGUIMessenger messenger)
		{
			_reflexController = reflexRepository;
			_presentationService = presentationService;
			_messenger = messenger;

			// A new Guid per instance, so two copies of this element on one report have distinct
			// ids.
			InstanceId = Guid.NewGuid();

			// Both subscriptions use this instance as the recipient, and both handlers end in
			// FillThresholdValues, so data changes refresh the graphs without a new settings call.
			_messenger.Register<ModelContentChangedEvent<ReflexId>>(this, HandleEvent);
			_messenger.RegisterSpecificType<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
		}

		private void HandleEvent(ModelContentChangedEvent<ReflexId> modelContentChangedEvent)
		{
			// A content change refreshes the graphs only when the changed aggregate is the model
			// currently shown; changes to any other reflex model are ignored.
			var readModel = _reflexController.GetCurrentModel();
			if (readModel == null || readModel.ModelId != modelContentChangedEvent.AggregateId) { return; }

			FillThresholdValues(readModel);
		}
		private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
		{
			// A switch of active model rebuilds for whatever model is now current, with no id
			// check; if there is no current model, the previous graphs stay as they are.
			var readModel = _reflexController.GetCurrentModel();
			if (readModel == null) { return; }

			FillThresholdValues(readModel);
		}

		/// <summary>
		/// Give the element the settings. The element will update its UI appropriately.
		/// </summary>
		/// <param name="settings"></param>
		public void SettingsUpdated(ReportElementSettingsVO settings)
		{
			// A missing ProbeTone setting returns null here, and in that case _probeTone keeps its
			// earlier value (initially 226).
			var probe = settings.GetIntSetting("ProbeTone");
			if (probe != null)
			{
				_probeTone = probe.Value;
			}
			// Rebuilt on every settings call, for example "226" followed by the Hz resource
			// string.
			ProbeToneText = $"{_probeTone} {StringResources.Hz}";

			// RightLeft must be set before FillThresholdValues runs, because that method and the
			// visibility check read it to choose the ear.
			RightLeft = ParseRightLeftSetting(settings);

			var showIfContentResult = settings.GetBooleanSetting("ShowOnlyIfContent");
			// A missing ShowOnlyIfContent setting is treated as false, so the element is then
			// never hidden.
			ShowIfContent = showIfContentResult == null ? false : showIfContentResult.Value;

			var model = _reflexController.GetCurrentModel();
			// With no current model the method stops here, so ReflexType and ViewMode keep their
			// previous values and the graphs are not rebuilt until a model event arrives.
			if (model == null) { return; }

			string reflexTypeAsString = settings.GetStringSetting("ReflexType");
			// An absent or unparseable ReflexType setting falls back to Threshold; this value also
			// drives DisplayName and the curve suppression in CreateShape.
			ReflexType = Enum.TryParse(reflexTypeAsString, out ReflexType reflexTypeSetting)
				? reflexTypeSetting
				: Immittance.Interface.ReflexType.Threshold;

			string viewModes = settings.GetStringSetting("ViewModes");
			// An absent or unparseable ViewModes setting falls back to showing both graph and
			// table.
			this.ViewMode = Enum.TryParse(viewModes, out ViewMode result) ? result : ViewMode.GraphAndTable;

			FillThresholdValues(model);
		}

		private bool ParseRightLeftSetting(ReportElementSettingsVO settings)
		{
			// Enum.TryParse fails on a null or unrecognised string, so a missing RightLeftKey
			// means Left and the result is false.
			var leftRight = Enum.TryParse(settings.GetStringSetting("RightLeftKey"), out Ear ear) ? ear : Ear.Left;

			return leftRight == Ear.Right;
		}

		private void FillThresholdValues(IReflexReadModel reflex)
		{
			// RightLeft true selects Ear.Right and false selects Ear.Left; the visibility check
			// maps it the same way.
			var leftRight = RightLeft ? Ear.Right : Ear.Left;

			// Row 0 cells use StimulusOutput.Initiating across the eight signal types in column
			// order 500, 1000, 2000, 3000 and 4000 Hz, BBN, low-band noise and high-band noise.
			// Each test returned by the presentation service (possibly null) goes to the
			// single-test overload of CreateOrUpdateGraph.
			Row0_500_Graph = CreateOrUpdateGraph(Row0_500_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency500, _probeTone, StimulusOutput.Initiating));
			Row0_1000_Graph = CreateOrUpdateGraph(Row0_1000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency1000, _probeTone, StimulusOutput.Initiating));
			Row0_2000_Graph = CreateOrUpdateGraph(Row0_2000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency2000, _probeTone, StimulusOutput.Initiating));
			Row0_3000_Graph = CreateOrUpdateGraph(Row0_3000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency3000, _probeTone, StimulusOutput.Initiating));
			Row0_4000_Graph = CreateOrUpdateGraph(Row0_4000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency4000, _probeTone, StimulusOutput.Initiating));
			Row0_Bbn_Graph = CreateOrUpdateGraph(Row0_Bbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.BBN, _probeTone, StimulusOutput.Initiating));
			Row0_Lbn_Graph = CreateOrUpdateGraph(Row0_Lbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.LowBandNoise, _probeTone, StimulusOutput.Initiating));
			Row0_Hbn_Graph = CreateOrUpdateGraph(Row0_Hbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.HighBandNoise, _probeTone, StimulusOutput.Initiating));

			// Row 1 repeats the same eight columns with StimulusOutput.TerminatingOpposite,
			// keeping the same ear, reflex type and probe tone as row 0.
			Row1_500_Graph = CreateOrUpdateGraph(Row1_500_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency500, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_1000_Graph = CreateOrUpdateGraph(Row1_1000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency1000, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_2000_Graph = CreateOrUpdateGraph(Row1_2000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency2000, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_3000_Graph = CreateOrUpdateGraph(Row1_3000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency3000, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_4000_Graph = CreateOrUpdateGraph(Row1_4000_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.Frequency4000, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_Bbn_Graph = CreateOrUpdateGraph(Row1_Bbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.BBN, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_Lbn_Graph = CreateOrUpdateGraph(Row1_Lbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.LowBandNoise, _probeTone, StimulusOutput.TerminatingOpposite));
			Row1_Hbn_Graph = CreateOrUpdateGraph(Row1_Hbn_Graph, _presentationService.GetThresholdForPresentation(reflex.Tests, leftRight, ReflexType, ReflexSignalType.HighBandNoise, _probeTone, StimulusOutput.TerminatingOpposite));
			// Visibility depends on the data just loaded, so it is recomputed only after all
			// sixteen cells are filled.
			EnsureShowIfContentVisiblity();
		}
		private ReflexThresholdReportDeflectionGraphVM CreateOrUpdateGraph(ReflexThresholdReportDeflectionGraphVM graph,
			List<IReflexTest> tests, StimulusOutput stimulusOutput, ReflexSignalType reflexSignalType)
		{
			// The first call for a cell creates its graph, and later calls reuse the same graph
			// object with its shapes cleared, so each graph holds exactly one shape afterwards.
			if (graph == null)
			{
				graph = new ReflexThresholdReportDeflectionGraphVM();
			}
			else
			{
				graph.Shapes.Clear();
			}

			graph.Shapes.Add(CreateShape(tests, stimulusOutput, reflexSignalType));

			return graph;
		}
		private ReflexThresholdDeflectionShapeVm CreateShape(List<IReflexTest> tests, StimulusOutput stimulusOutput,
			ReflexSignalType stimulusType)
		{
			// Resolves the cell's test by probe tone, output and signal type from the raw test
			// list, then builds the shape the same way as the single-test path.
			var test = GetMatchingTest(tests, _probeTone, stimulusOutput, stimulusType);

			return CreateShape(test);
		}

		private ReflexThresholdReportDeflectionGraphVM CreateOrUpdateGraph(ReflexThresholdReportDeflectionGraphVM graph,
			IReflexTest test)
		{
			// Same create-or-clear rule as the other overload: a new graph on first use, otherwise
			// the existing one emptied, then exactly one shape added.
			if (graph == null)
			{
				graph = new ReflexThresholdReportDeflectionGraphVM();
			}
			else
			{
				graph.Shapes.Clear();
			}

			graph.Shapes.Add(CreateShape(test));

			return graph;
		}
		private ReflexThresholdDeflectionShapeVm CreateShape(IReflexTest test)
		{
			ReflexThresholdDeflectionShapeVm vm = new ReflexThresholdDeflectionShapeVm();
			// A null test yields a blank shape with no formatting, text or points, so the cell
			// stays empty instead of failing.
			if (test == null)
			{
				return vm;
			}

			Brush color = Brushes.Black;
			// Every curve is drawn in black; the remaining arguments are passed as fixed values.
			vm.SetFormatting(color, 1, null);
			vm.StimulusLevelText = EnumUtil.GetStimulusLevelText(test);
			// NotReachable and TestTerminated both count as no response; any other status leaves
			// IsNoResponse false.
			vm.IsNoResponse = test.ThresholdStatus == ThresholdStatus.NotReachable || test.ThresholdStatus == ThresholdStatus.TestTerminated;
			if (test != null)
			{
				// For screen translated reflex, we don't want to show deflection graph ( which is the fake curve ) when reflex type switch back to normal and abnormal.
				if (ReflexType == ReflexType.NormalAndAbnormal && (test.ThresholdStatus == ThresholdStatus.None || test.ThresholdStatus == ThresholdStatus.NotApplicable))
				{
					// In NormalAndAbnormal mode, a test whose status is None or NotApplicable
					// keeps its stimulus text and no-response flag but gets no curve points or
					// timing.
					return vm;
				}
			}

			// Each curve sample becomes a point with Time on the x axis and Deflection on the y
			// axis, kept in the order of test.Curve.
			var points = new List<Point>();
			foreach (var time in test.Curve)
			{
				points.Add(new Point(time.Time, time.Deflection));
			}

			vm.ValuePoints = points;
			// The timing is cumulative: with PreTime 100, StimTime 500 and PostTime 200, the
			// stimulus spans 100 to 600 and TotalTime is 800.
			vm.StimBeginValue = test.PreTime;
			vm.StimEndValue = test.PreTime + test.StimTime;
			vm.TotalTime = vm.StimEndValue + test.PostTime;
			// Only Initiating output is marked as ipsi; every other output value gives false.
			vm.IsIpsi = test.StimulusOutput == StimulusOutput.Initiating;
			// Keeps a reference to the source test on the shape so that consumers of the shape can
			// reach it.
			vm.CurveTag = test;
			return vm;
		}

		/// <summary>
		/// Give the element the settings. The element will update its UI appropriately.
		/// </summary>
		/// <param name="settings"></param>
		public void Initialize(ReportElementSettingsVO settings)
		{
			// The first setup and later updates follow one path, so defaults and fallbacks behave
			// identically in both.
			SettingsUpdated(settings);
		}

		/// <summary>
		/// Width of the element at page/presentation size <= A4.
		/// </summary>
		public double MinWidth { get { return MinHeight * 2.39; } }

		/// <summary>
		/// Height of the element at page/presentation size <= A4.
		/// </summary>
		public double MinHeight { get { return 90; } }

		/// <summary>
		/// Preferred element width at page/presentation size >= A3.
		/// </summary>
		public double OriginalWidth { get { return this.OriginalHeight * 2.39; } }

		/// <summary>
		/// Preferred element height at page/presentation size >= A3.
		/// </summary>
		public double OriginalHeight { get { return 160; } }

		/// <summary>
		/// The element's display name.
		/// </summary>
		public string DisplayName
		{
			get
			{
				// Any reflex type other than Threshold, such as NormalAndAbnormal, gets the
				// screening table name.
				return ReflexType != ReflexType.Threshold
				 ? IxbeVel.Immittance.Reporting.Properties.Resource.ReflexScreeningDeflectionTable
				 : IxbeVel.Immittance.Reporting.Properties.Resource.ReflexThresholdDeflectionTable;
			}
		}
		/// <summary>
		/// Setting for displaying the table, graphs or both.
		/// </summary>
		public ViewMode ViewMode
		{
			// Backed by the base class value store; it is set only from SettingsUpdated and only
			// when a current model exists.
			get { return GetValue<ViewMode>(nameof(ViewMode)); }
			private set { SetValue<ViewMode>(nameof(ViewMode), value); }
		}
		private static IReflexTest GetMatchingTest(List<IReflexTest> tests, int probeToneFrequency, StimulusOutput stimulusOutput, ReflexSignalType stimulusType)
		{
			// SingleOrDefault returns null when nothing matches and throws
			// InvalidOperationException if two tests share the same probe tone, output and signal
			// type.
			return tests.SingleOrDefault(t => t.ProbeToneFrequency == probeToneFrequency
				 && t.StimulusOutput == stimulusOutput
				 && t.StimulusType == stimulusType);
		}

		/// <summary>
		/// Cell (0,0) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_500_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_500_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_500_Graph), value); } }
		/// <summary>
		/// Cell (0,1) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_1000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_1000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_1000_Graph), value); } }
		/// <summary>
		/// Cell (0,2) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_2000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_2000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_2000_Graph), value); } }
		/// <summary>
		/// Cell (0,3) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_3000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_3000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_3000_Graph), value); } }
		/// <summary>
		/// Cell (0,4) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_4000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_4000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_4000_Graph), value); } }
		/// <summary>
		/// Cell (0,5) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_Bbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Bbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Bbn_Graph), value); } }
		/// <summary>
		/// Cell (0,6) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_Lbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Lbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Lbn_Graph), value); } }
		/// <summary>
		/// Cell (0,7) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row0_Hbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Hbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row0_Hbn_Graph), value); } }

		/// <summary>
		/// Cell (1,0) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_500_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_500_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_500_Graph), value); } }
		/// <summary>
		/// Cell (1,1) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_1000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_1000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_1000_Graph), value); } }
		/// <summary>
		/// Cell (1,2) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_2000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_2000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_2000_Graph), value); } }
		/// <summary>
		/// Cell (1,3) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_3000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_3000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_3000_Graph), value); } }
		/// <summary>
		/// Cell (1,4) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_4000_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_4000_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_4000_Graph), value); } }
		/// <summary>
		/// Cell (1,5) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_Bbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Bbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Bbn_Graph), value); } }
		/// <summary>
		/// Cell (1,6) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_Lbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Lbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Lbn_Graph), value); } }
		/// <summary>
		/// Cell (1,7) value
		/// </summary>
		public ReflexThresholdReportDeflectionGraphVM Row1_Hbn_Graph { get { return GetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Hbn_Graph)); } protected set { SetValue<ReflexThresholdReportDeflectionGraphVM>(nameof(Row1_Hbn_Graph), value); } }

		/// <summary>
		/// Right/left ear.
		/// </summary>
		public bool RightLeft { get { return GetValue<bool>(nameof(RightLeft)); } protected set { SetValue<bool>(nameof(RightLeft), value); } }

		/// <summary>
		/// Text for the probe tone frequency.
		/// </summary>
		public string ProbeToneText { get { return GetValue<string>(nameof(ProbeToneText)); } protected set { SetValue<string>(nameof(ProbeToneText), value); } }

		/// <summary>
		/// Threshold or always screening.
		/// </summary>
		public ReflexType ReflexType { get { return GetValue<ReflexType>(nameof(ReflexType)); } set { SetValue<ReflexType>(nameof(ReflexType), value); } }

		/// <summary>
		/// Instance of this element now in use within the parent that created it.
		/// </summary>
		public Guid InstanceId { get; protected set; }

		/// <summary>
		/// Design mode (false) or print mode (true).
		/// </summary>
		public bool IsPrintMode { get { return GetValue<bool>(nameof(IsPrintMode)); } set { SetValue<bool>(nameof(IsPrintMode), value); EnsureShowIfContentVisiblity(); } }

		/// <summary>
		/// Hide element in print mode.
		/// </summary>
		public bool HideElement { get; private set; }

		/// <summary>
		/// Show only if the current data model has content.
		/// </summary>
		public bool ShowIfContent { get { return GetValue<bool>(nameof(ShowIfContent)); } private set { SetValue<bool>(nameof(ShowIfContent), value); } }

		/// <summary>
		/// Set/attach the element to the design surface and make it interactive.
		/// </summary>
		void IHandleDesignModeReportElement.SwitchToDesignMode()
		{
			// Going through the IsPrintMode setter recomputes HideElement, so design mode always
			// shows the element.
			IsPrintMode = false;
		}

		/// <summary>
		/// Set/attach the element to the print/display document.
		/// </summary>
		void IHandleDesignModeReportElement.SwitchToPrintMode()
		{
			// Entering print mode re-runs the content check, so the element can become hidden here
			// without any data change.
			IsPrintMode = true;
		}

		/// <summary>
		/// This is called from the IsPrintMode setter and after FillThresholdValues, so HideElement
		/// is recomputed when the print or design mode is set and when settings or data change.
		/// </summary>
		private void EnsureShowIfContentVisiblity()
		{
			// The element is hidden only when both flags are true; in every other combination
			// HideElement is false.
			if (ShowIfContent && IsPrintMode)
			{
				var readModel = _reflexController.GetCurrentModel();
				// No current model counts as no content, so in print mode with ShowIfContent set
				// the element is hidden.
				if (readModel == null)
				{
					HideElement = true;
					return;
				}

				var leftRight = RightLeft ? Ear.Right : Ear.Left;

				// Content is judged over every test for the chosen ear and reflex type, not per
				// cell, so a single matching test at any probe tone keeps the element visible.
				var tests = _presentationService.GetTestsForPresentation(readModel.Tests, leftRight, ReflexType);

				// A null or empty list from the presentation service hides the element; one or
				// more tests keep it shown.
				HideElement = IsReflexTestCollectionNullOrEmpty(tests);
			}
			else
			{
				// Reset explicitly so that a previous hidden state does not persist after leaving
				// print mode or turning ShowIfContent off.
				HideElement = false;
			}
		}
		private bool IsReflexTestCollectionNullOrEmpty(List<IReflexTest> tests)
		{
			// The null check comes first, so Count is never read on a null list.
			return tests == null || tests.Count == 0;
		}
	}
}
