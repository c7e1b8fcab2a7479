/*
 * Builds a report table of acoustic reflex results for the controller's current reflex model. It
 * shows threshold text for each ear, ipsilateral or contralateral output, and stimulus (500, 1000,
 * 2000 and 4000 tones and broadband noise), plus decay half-deflection times at 500 and 1000.
 * Messenger events and settings updates both lead into FillValues. FillValues filters the model's
 * tests by ear, reflex type and the configured probe tone, keeps one test per output and stimulus
 * type, and writes the bound properties. Settings and the print/design mode switches also decide
 * whether the element hides when there is nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Immittance.Reporting.Properties;

namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
	/// <summary>
	/// Each instance holds its own probe tone and InstanceId, so two tables in one report can
	/// filter on different probe tones.
	/// </summary>
	public class ReflexThresholdTableVm : ViewModelBase, IReportElement, IDependency, IHandleShowOnlyIfContent, IHandleDesignModeReportElement
	{
		private readonly IReflexController _reflexController;
		private readonly IReflexPresentationService _presentationService;
		private readonly IGUIMessenger _messenger;

		/// <summary>
		/// Probe tone in Hz used to filter tests. It starts at 226 and changes only when a settings
		/// update carries a ProbeTone value, so a later update without one keeps the last value.
		/// </summary>
		private int _probeTone = 226;

		public ReflexThresholdTableVm(IReflexController reflexRepository, IReflexPresentationService presentationService, IGUIMessenger messenger)
		{
			_reflexController = reflexRepository;
			_presentationService = presentationService;
			_messenger = messenger;

			InstanceId = Guid.NewGuid();
			// Both subscriptions pass this instance as the recipient. The two HandleEvent
			// overloads differ only in whether the event's model id must match the current model.
			_messenger.Register<ModelContentChangedEvent<ReflexId>>(this, HandleEvent);
			_messenger.RegisterSpecificType<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
		}

		private void HandleEvent(ModelContentChangedEvent<ReflexId> modelContentChangedEvent)
		{
			var reflex = _reflexController.GetCurrentModel();
			// Content changes for a model other than the current one are ignored, as is any change
			// while no model is current.
			if (reflex == null || reflex.ModelId != modelContentChangedEvent.AggregateId)
			{
				return;
			}
			FillValues(reflex);
		}

		private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
		{
			var reflex = _reflexController.GetCurrentModel();
			// Unlike the content handler, there is no id check here: any active-model change
			// refills from whatever model is current. With no current model, the table keeps its
			// previous values.
			if (reflex == null)
			{
				return;
			}
			FillValues(reflex);
		}

		public void SettingsUpdated(ReportElementSettingsVO settings)
		{
			var probeToneSetting = settings.GetIntSetting("ProbeTone");
			if (probeToneSetting != null)
			{
				_probeTone = probeToneSetting.Value;
			}
			// The text is rebuilt even when the setting is absent. With the default it is the
			// ProbeToneColon resource, a space, 226, a space and the Hz resource.
			ProbeToneText = StringResources.ProbeToneColon + " " + _probeTone + " " + StringResources.Hz;

			// A missing ShowDecayKey setting means false. DecayShow also decides whether decay
			// tests count as content in EnsureShowIfContentVisiblity.
			DecayShow = settings.GetBooleanSetting("ShowDecayKey") ?? false;
			// A change here recomputes HideElement when FillValues runs below, that is when a
			// current model exists. Setting IsPrintMode recomputes it as well.
			ShowIfContent = settings.GetBooleanSetting("ShowOnlyIfContent") ?? false;

			var reflex = _reflexController.GetCurrentModel();
			// Without a current model, only the settings-derived properties change; the table
			// values and HideElement stay as they were.
			if (reflex == null)
			{
				return;
			}
			FillValues(reflex);
		}

		private void FillValues(IReflexReadModel reflex)
		{
			FillThresholdValues(reflex);
			FillDecayValues(reflex);
			// Runs last and re-extracts tests from the current model rather than reading the
			// properties just filled.
			EnsureShowIfContentVisiblity();
		}

		private void FillThresholdValues(IReflexReadModel reflex)
		{
			// Ipsi columns take tests whose Ear equals the column side. Each list still holds both
			// outputs, and GetText picks the output.
			var ipsiRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.AC, _probeTone);
			var ipsiLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.AC, _probeTone);
			IpsiRight500 = GetText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_500);
			IpsiRight1000 = GetText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_1000);
			IpsiRight2000 = GetText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_2000);
			IpsiRight4000 = GetText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_4000);
			IpsiRightBbn = GetText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelWidebandNoise_BBN);
			IpsiLeft500 = GetText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_500);
			IpsiLeft1000 = GetText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_1000);
			IpsiLeft2000 = GetText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_2000);
			IpsiLeft4000 = GetText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_4000);
			IpsiLeftBbn = GetText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelWidebandNoise_BBN);

			// Contra columns are filled from the opposite Ear value: ContraRight reads Ear.Left
			// tests and ContraLeft reads Ear.Right tests. The decay values use the same pairing.
			var contraRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.AC, _probeTone);
			var contraLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.AC, _probeTone);
			ContraRight500 = GetText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_500);
			ContraRight1000 = GetText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_1000);
			ContraRight2000 = GetText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_2000);
			ContraRight4000 = GetText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_4000);
			ContraRightBbn = GetText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelWidebandNoise_BBN);
			ContraLeft500 = GetText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_500);
			ContraLeft1000 = GetText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_1000);
			ContraLeft2000 = GetText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_2000);
			ContraLeft4000 = GetText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_4000);
			ContraLeftBbn = GetText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelWidebandNoise_BBN);
		}

		private void FillDecayValues(IReflexReadModel reflex)
		{
			var ipsiRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.Decay, _probeTone);
			var ipsiLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.Decay, _probeTone);
			var contraRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.Decay, _probeTone);
			var contraLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.Decay, _probeTone);
			// Decay is filled only for the 500 and 1000 tones, whatever DecayShow is; there are no
			// decay properties for 2000, 4000 or broadband noise.
			DecayIpsiRight500 = GetDecayText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_500);
			DecayIpsiRight1000 = GetDecayText(ipsiRightTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_1000);
			DecayIpsiLeft500 = GetDecayText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_500);
			DecayIpsiLeft1000 = GetDecayText(ipsiLeftTests, StimulusOutput.Ipsilateral, ReflexSignalType.MidLevelPureTone_1000);
			DecayContraRight500 = GetDecayText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_500);
			DecayContraRight1000 = GetDecayText(contraRightTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_1000);
			DecayContraLeft500 = GetDecayText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_500);
			DecayContraLeft1000 = GetDecayText(contraLeftTests, StimulusOutput.ContraLateral, ReflexSignalType.MidLevelPureTone_1000);
		}

		/// <summary>
		/// Returns at most one test per output and stimulus type, which lets GetMatchingTest use
		/// SingleOrDefault without meeting duplicates. An empty input gives an empty list.
		/// </summary>
		private static List<IReflexTest> ExtractTestsToDisplay(IList<IReflexTest> tests, Ear ear, ReflexType reflextype, int probetone)
		{
			// Sorting by stimulus level first matters. OrderBy is stable, so the later
			// ThresholdStatus sort keeps ascending level among tests with equal status.
			var sortedTests = tests.Where(t => (t.Ear == ear && t.ReflexType == reflextype && t.ProbeToneFrequency == probetone)).OrderBy(s => s.StimulusLevel);

			var testsToDisplay = new List<IReflexTest>();
			// For each output and stimulus type pair, keeps the test with the greatest
			// ThresholdStatus in enum order, and among equal statuses the one with the highest
			// stimulus level. Example: two tests for one pair with the same status at levels 90
			// and 100 keep the one at 100. Groups are never empty, so LastOrDefault never yields
			// null here.
			foreach (var stimTypeGroup in sortedTests.GroupBy(t => t.StimulusOutput).Select(f => f.GroupBy(s => s.StimulusType).Select(stg => stg.OrderBy(l => l.ThresholdStatus).LastOrDefault())))
			{
				foreach (var test in stimTypeGroup)
				{
					testsToDisplay.Add(test);
				}
			}
			return testsToDisplay;
		}

		public void Initialize(ReportElementSettingsVO settings)
		{
			// Initial settings take the same path as later updates, so the first fill happens here
			// if a model is already current.
			SettingsUpdated(settings);
		}

		/// <summary>
		/// Width follows height at a 2.39 ratio: a height of 90 gives a minimum width of 215.1, and
		/// the original height of 160 gives a width of 382.4.
		/// </summary>
		public double MinWidth { get { return MinHeight * 2.39; } }
		public double MinHeight { get { return 90; } }

		public double OriginalWidth { get { return OriginalHeight * 2.39; } }
		public double OriginalHeight { get { return 160; } }

		/// <summary>
		/// Each cell is a DataItem pairing display text with a reduced-strength flag. Values live
		/// in the base class store, keyed by the same string as the property name.
		/// </summary>
		public DataItem IpsiRight500 { get { return GetValue<DataItem>("IpsiRight500"); } protected set { SetValue("IpsiRight500", value); } }
		public DataItem IpsiRight1000 { get { return GetValue<DataItem>("IpsiRight1000"); } protected set { SetValue("IpsiRight1000", value); } }
		public DataItem IpsiRight2000 { get { return GetValue<DataItem>("IpsiRight2000"); } protected set { SetValue("IpsiRight2000", value); } }
		public DataItem IpsiRight4000 { get { return GetValue<DataItem>("IpsiRight4000"); } protected set { SetValue("IpsiRight4000", value); } }
		public DataItem IpsiRightBbn { get { return GetValue<DataItem>("IpsiRightBbn"); } protected set { SetValue("IpsiRightBbn", value); } }
		public DataItem IpsiLeft500 { get { return GetValue<DataItem>("IpsiLeft500"); } protected set { SetValue("IpsiLeft500", value); } }
		public DataItem IpsiLeft1000 { get { return GetValue<DataItem>("IpsiLeft1000"); } protected set { SetValue("IpsiLeft1000", value); } }
		public DataItem IpsiLeft2000 { get { return GetValue<DataItem>("IpsiLeft2000"); } protected set { SetValue("IpsiLeft2000", value); } }
		public DataItem IpsiLeft4000 { get { return GetValue<DataItem>("IpsiLeft4000"); } protected set { SetValue("IpsiLeft4000", value); } }
		public DataItem IpsiLeftBbn { get { return GetValue<DataItem>("IpsiLeftBbn"); } protected set { SetValue("IpsiLeftBbn", value); } }
		public DataItem ContraRight500 { get { return GetValue<DataItem>("ContraRight500"); } protected set { SetValue("ContraRight500", value); } }
		public DataItem ContraRight1000 { get { return GetValue<DataItem>("ContraRight1000"); } protected set { SetValue("ContraRight1000", value); } }
		public DataItem ContraRight2000 { get { return GetValue<DataItem>("ContraRight2000"); } protected set { SetValue("ContraRight2000", value); } }
		public DataItem ContraRight4000 { get { return GetValue<DataItem>("ContraRight4000"); } protected set { SetValue("ContraRight4000", value); } }
		public DataItem ContraRightBbn { get { return GetValue<DataItem>("ContraRightBbn"); } protected set { SetValue("ContraRightBbn", value); } }
		public DataItem ContraLeft500 { get { return GetValue<DataItem>("ContraLeft500"); } protected set { SetValue("ContraLeft500", value); } }
		public DataItem ContraLeft1000 { get { return GetValue<DataItem>("ContraLeft1000"); } protected set { SetValue("ContraLeft1000", value); } }
		public DataItem ContraLeft2000 { get { return GetValue<DataItem>("ContraLeft2000"); } protected set { SetValue("ContraLeft2000", value); } }
		public DataItem ContraLeft4000 { get { return GetValue<DataItem>("ContraLeft4000"); } protected set { SetValue("ContraLeft4000", value); } }
		public DataItem ContraLeftBbn { get { return GetValue<DataItem>("ContraLeftBbn"); } protected set { SetValue("ContraLeftBbn", value); } }
		/// <summary>
		/// Decay cells are plain strings: empty when no test matches, "-" when the half-deflection
		/// time is NaN, and otherwise the time with one decimal.
		/// </summary>
		public string DecayIpsiRight500 { get { return GetValue<string>("DecayIpsiRight500"); } protected set { SetValue("DecayIpsiRight500", value); } }
		public string DecayIpsiRight1000 { get { return GetValue<string>("DecayIpsiRight1000"); } protected set { SetValue("DecayIpsiRight1000", value); } }
		public string DecayIpsiLeft500 { get { return GetValue<string>("DecayIpsiLeft500"); } protected set { SetValue("DecayIpsiLeft500", value); } }
		public string DecayIpsiLeft1000 { get { return GetValue<string>("DecayIpsiLeft1000"); } protected set { SetValue("DecayIpsiLeft1000", value); } }
		public string DecayContraRight500 { get { return GetValue<string>("DecayContraRight500"); } protected set { SetValue("DecayContraRight500", value); } }
		public string DecayContraRight1000 { get { return GetValue<string>("DecayContraRight1000"); } protected set { SetValue("DecayContraRight1000", value); } }
		public string DecayContraLeft500 { get { return GetValue<string>("DecayContraLeft500"); } protected set { SetValue("DecayContraLeft500", value); } }
		public string DecayContraLeft1000 { get { return GetValue<string>("DecayContraLeft1000"); } protected set { SetValue("DecayContraLeft1000", value); } }
		public string ProbeToneText { get { return GetValue<string>("ProbeToneText"); } protected set { SetValue("ProbeToneText", value); } }
		public bool DecayShow { get { return GetValue<bool>("DecayShow"); } protected set { SetValue("DecayShow", value); } }
		public string DisplayName { get { return Properties.Resource.ReflexThresholdTable; } }
		/// <summary>
		/// Set once in the constructor to a new Guid.
		/// </summary>
		public Guid InstanceId { get; protected set; }
		public bool IsPrintMode
		{
			get { return GetValue<bool>("IsPrintMode"); }
			// Setting this recomputes HideElement, as does each FillValues.
			set { SetValue("IsPrintMode", value); EnsureShowIfContentVisiblity(); }
		}
		/// <summary>
		/// Recomputed only by EnsureShowIfContentVisiblity. It is false whenever ShowIfContent or
		/// print mode is off.
		/// </summary>
		public bool HideElement { get; private set; }
		public bool ShowIfContent { get { return GetValue<bool>("ShowIfContent"); } private set { SetValue("ShowIfContent", value); } }

		void IHandleDesignModeReportElement.SwitchToDesignMode()
		{
			// Leaving print mode always clears HideElement through the IsPrintMode setter.
			IsPrintMode = false;
		}

		void IHandleDesignModeReportElement.SwitchToPrintMode()
		{
			IsPrintMode = true;
		}

		private void EnsureShowIfContentVisiblity()
		{
			// Hiding applies only when both ShowOnlyIfContent and print mode are on. In design
			// mode the element always shows.
			if (ShowIfContent && IsPrintMode)
			{
				var reflex = _reflexController.GetCurrentModel();
				if (reflex == null)
				{
					// In print mode with no current model there is nothing to show, so the element
					// hides.
					HideElement = true;
					return;
				}

				// These lists are not filtered by output, so contralateral tests count as content
				// too. The two Ear values cover every test that the contra columns read.
				var ipsiRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.AC, _probeTone);
				var ipsiLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.AC, _probeTone);

				// These stay null when decay is hidden. IsReflexTestCollectionNullOrEmpty treats
				// null as empty, so decay tests then never keep the element visible.
				List<IReflexTest> ipsiDecayRightTests = null;
				List<IReflexTest> ipsiDecayLeftTests = null;
				if (DecayShow)
				{
					ipsiDecayRightTests = ExtractTestsToDisplay(reflex.Tests, Ear.Right, ReflexType.Decay, _probeTone);
					ipsiDecayLeftTests = ExtractTestsToDisplay(reflex.Tests, Ear.Left, ReflexType.Decay, _probeTone);
				}

				// The element hides only if all four lists are empty; a single matching test at
				// the chosen probe tone keeps it visible.
				HideElement = IsReflexTestCollectionNullOrEmpty(ipsiRightTests) &&
				              IsReflexTestCollectionNullOrEmpty(ipsiLeftTests) &&
				              IsReflexTestCollectionNullOrEmpty(ipsiDecayRightTests) &&
				              IsReflexTestCollectionNullOrEmpty(ipsiDecayLeftTests);
			}
			else
			{
				HideElement = false;
			}
		}

		private bool IsReflexTestCollectionNullOrEmpty(List<IReflexTest> tests)
		{
			return tests == null || tests.Count == 0;
		}

		private static IReflexTest GetMatchingTest(List<IReflexTest> tests, int probeToneFrequency, StimulusOutput stimulusOutput, ReflexSignalType stimulusType)
		{
			// SingleOrDefault throws on more than one match. Lists from ExtractTestsToDisplay hold
			// at most one test per output and stimulus type, so this returns that test or null.
			// The probe tone check repeats the filter already applied there.
			return tests.SingleOrDefault(t => t.ProbeToneFrequency == probeToneFrequency && t.StimulusOutput == stimulusOutput && t.StimulusType == stimulusType);
		}

		private DataItem GetText(List<IReflexTest> tests, StimulusOutput stimulusOutput, ReflexSignalType stimulusType)
		{
			var test = GetMatchingTest(tests, _probeTone, stimulusOutput, stimulusType);
			// The flag is true only for LowestLevelAbsent or HighestLevelPresent; a missing test
			// gives false.
			var reducedStrength = test != null && (test.ThresholdStatus == ThresholdStatus.LowestLevelAbsent || test.ThresholdStatus == ThresholdStatus.HighestLevelPresent);
			// A null test is passed to GetStimulusLevelText as it is.
			return new DataItem(EnumUtil.GetStimulusLevelText(test), reducedStrength);
		}

		private string GetDecayText(List<IReflexTest> reflexDecayRightTests, StimulusOutput output, ReflexSignalType type)
		{
			var test = GetMatchingTest(reflexDecayRightTests, _probeTone, output, type);

			if (test == null)
			{
				return "";
			}

			// Invariant culture keeps a dot as the decimal separator on any locale. F1 rounds to
			// one decimal, so 4.56 gives "4.6".
			return double.IsNaN(test.HalfDeflectionTime) ? "-" : test.HalfDeflectionTime.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
