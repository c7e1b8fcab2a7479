/*
 * Fills a report table of acoustic reflex screening results from the current reflex model and
 * decides whether the element is hidden in print mode. Refills start from three paths: messenger
 * events for the reflex model, settings updates, and Initialize, which just calls SettingsUpdated.
 * Each refill runs UpdateTable for the screening thresholds, then UpdateTableDecayValues for the
 * decay times, which ends by recomputing HideElement. The probe tone from the settings is shared
 * state: every lookup only matches tests at that frequency.
 */
using IxbeVel.Immittance.Reporting.ReflexThreshold;
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;


namespace IxbeVel.Immittance.Reporting.ReflexScreening
{
    /// <summary>
    /// Report element view model whose bindable cells hold screening thresholds for ipsi and contra
    /// stimulation on both ears at 500, 1000, 2000 and 4000 Hz and broadband noise, plus decay
    /// times at 500 and 1000 Hz.
    /// </summary>
    public class ScreeningTableVm : ViewModelBase, IReportElement, IDependency, IHandleShowOnlyIfContent, IHandleDesignModeReportElement
    {
        #region Private Fields

        /// <summary>
        /// Supplies the current reflex model; it is asked again on every refill and visibility
        /// check rather than cached, and may return null.
        /// </summary>
        private readonly IReflexController _reflexController;
        /// <summary>
        /// Selects which tests of a model are shown and picks the threshold test for each table
        /// cell.
        /// </summary>
        private readonly IReflexPresentationService _presentationService;
        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// Probe tone frequency in Hz used for every threshold and decay lookup; 226 stays in force
        /// until a setting supplies another value.
        /// </summary>
        private int _probeTone = 226;

        #endregion

        #region Constructor and Destructor

        public ScreeningTableVm(IReflexController reflexController, IReflexPresentationService presentationService, IGUIMessenger messenger)
        {
            _reflexController = reflexController;
            _presentationService = presentationService;
            _messenger = messenger;
            // A fresh id per instance, so two tables in the same report keep distinct ids.
            InstanceId = Guid.NewGuid();
            // Subscribes both HandleEvent overloads at construction, so the table refreshes while
            // the report is open without any further call.
            _messenger.Register<ModelContentChangedEvent<ReflexId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<ReflexId>>(this, HandleEvent);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Refills the table when the content of a reflex model changes.
        /// </summary>
        private void HandleEvent(ModelContentChangedEvent<ReflexId> modelContentChangedEvent)
        {
            IReflexReadModel reflex = _reflexController.GetCurrentModel();
            // Events for a model other than the current one are ignored, as are all events while
            // no model is current.
            if (reflex == null || reflex.ModelId != modelContentChangedEvent.AggregateId)
            {
                return;
            }

            // UpdateTableDecayValues must run last: it ends with the visibility check, which then
            // sees the freshly filled values.
            UpdateTable(reflex);
            UpdateTableDecayValues(reflex);
        }

        /// <summary>
        /// Refills from whatever model the controller now reports as current; unlike the content
        /// event, no id is compared.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<ReflexId> ev)
        {
            IReflexReadModel reflex = _reflexController.GetCurrentModel();
            if (reflex == null) { return; }

            UpdateTable(reflex);
            UpdateTableDecayValues(reflex);
        }

        /// <summary>
        /// Missing boolean settings mean off: no decay rows and no hiding when empty. Visibility is
        /// recomputed when IsPrintMode is set and after the table is refilled, so changing
        /// ShowOnlyIfContent here updates HideElement when a model exists.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // A missing setting keeps the previous probe tone, so a partial settings object
            // doesn't reset it to 226.
            _probeTone = settings.GetIntSetting("ProbeTone") ?? _probeTone;
            // Label made from the resource prefix, the frequency and the Hz unit resource, for
            // example the prefix, then "226", then the unit.
            ProbeToneText = StringResources.ProbeToneColon +" "+ _probeTone + " " + StringResources.Hz;
            bool? visible = settings.GetBooleanSetting("ShowDecayKey");
            DecayShow = visible ?? false;
            visible = settings.GetBooleanSetting("ShowOnlyIfContent");
            ShowIfContent = visible ?? false;
            // The flags above are stored before the refill so the visibility check at its end uses
            // the new values.
            IReflexReadModel reflex = _reflexController.GetCurrentModel();
            if (reflex == null) { return; }
            UpdateTable(reflex);
            UpdateTableDecayValues(reflex);
        }

        /// <summary>
        /// Queries the presentation service once per cell with screening type and the current probe
        /// tone, and wraps each result with GetText.
        /// </summary>
        private void UpdateTable(IReflexReadModel reflex)
        {
            // Right-ear ipsi rows use tests recorded on the right ear.
            IpsiRight500 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency0500Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiRight1000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency1000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiRight2000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency2000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiRight4000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency4000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiRightBbn = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.BroadbandNoise, _probeTone, StimulusOutput.Ipsi));

            IpsiLeft500 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency0500Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiLeft1000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency1000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiLeft2000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency2000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiLeft4000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency4000Hz, _probeTone, StimulusOutput.Ipsi));
            IpsiLeftBbn = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.BroadbandNoise, _probeTone, StimulusOutput.Ipsi));

            // Contra cells for the right side are read from left-ear tests, and those for the left
            // side from right-ear tests; the decay cells below follow the same crossing.
            ContraRight500 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency0500Hz, _probeTone, StimulusOutput.Contra));
            ContraRight1000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency1000Hz, _probeTone, StimulusOutput.Contra));
            ContraRight2000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency2000Hz, _probeTone, StimulusOutput.Contra));
            ContraRight4000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.Frequency4000Hz, _probeTone, StimulusOutput.Contra));
            ContraRightBbn = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Left, ReflexType.Screening, ReflexSignalType.BroadbandNoise, _probeTone, StimulusOutput.Contra));

            ContraLeft500 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency0500Hz, _probeTone, StimulusOutput.Contra));
            ContraLeft1000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency1000Hz, _probeTone, StimulusOutput.Contra));
            ContraLeft2000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency2000Hz, _probeTone, StimulusOutput.Contra));
            ContraLeft4000 = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.Frequency4000Hz, _probeTone, StimulusOutput.Contra));
            ContraLeftBbn = GetText(_presentationService.GetThresholdForPresentation(reflex.Tests, Ear.Right, ReflexType.Screening, ReflexSignalType.BroadbandNoise, _probeTone, StimulusOutput.Contra));
        }

        /// <summary>
        /// Fills the decay cells from decay tests for both ears, whether or not DecayShow is set,
        /// and then recomputes HideElement.
        /// </summary>
        private void UpdateTableDecayValues(IReflexReadModel reflex)
        {
            // The test lists are fetched once per ear and shared by every cell of that ear, then
            // filtered per cell in GetMatchingTest.
            List<IReflexTest> rightTests = _presentationService.GetTestsForPresentation(reflex.Tests, Ear.Right, ReflexType.Decay);
            List<IReflexTest> leftTests = _presentationService.GetTestsForPresentation(reflex.Tests, Ear.Left, ReflexType.Decay);

            DecayIpsiRight500 = GetDecayText(rightTests, StimulusOutput.Ipsi, ReflexSignalType.Frequency0500Hz);
            DecayIpsiRight1000 = GetDecayText(rightTests, StimulusOutput.Ipsi, ReflexSignalType.Frequency1000Hz);

            DecayIpsiLeft500 = GetDecayText(leftTests, StimulusOutput.Ipsi, ReflexSignalType.Frequency0500Hz);
            DecayIpsiLeft1000 = GetDecayText(leftTests, StimulusOutput.Ipsi, ReflexSignalType.Frequency1000Hz);


            // As in UpdateTable, contra decay for the right side comes from left-ear tests.
            DecayContraRight500 = GetDecayText(leftTests, StimulusOutput.Contra, ReflexSignalType.Frequency0500Hz);
            DecayContraRight1000 = GetDecayText(leftTests, StimulusOutput.Contra, ReflexSignalType.Frequency1000Hz);

            DecayContraLeft500 = GetDecayText(rightTests, StimulusOutput.Contra, ReflexSignalType.Frequency0500Hz);
            DecayContraLeft1000 = GetDecayText(rightTests, StimulusOutput.Contra, ReflexSignalType.Frequency1000Hz);
            // Run here so visibility is reevaluated after every refill, whichever path started it.
            EnsureShowIfContentVisiblity();
        }

        #endregion

        #region IReportElement

        /// <summary>
        /// The first fill takes the same path as later settings changes.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        #endregion

        #region Assistant Methods

        /// <summary>
        /// Returns the test for one cell: among tests with the given probe tone, output and
        /// stimulus type, the first that ThresholdStatusUtil.IsTheOne accepts, otherwise the first
        /// match, otherwise null. Example: two matches where only the second passes IsTheOne gives
        /// the second.
        /// </summary>
        private static IReflexTest GetMatchingTest(List<IReflexTest> tests, int probeToneFrequency, StimulusOutput stimulusOutput, ReflexSignalType stimulusType)
        {
            IEnumerable<IReflexTest> matchingTests = tests
                .Where(t => t.ProbeToneFrequency == probeToneFrequency && t.StimulusOutput == stimulusOutput && t.StimulusType == stimulusType);

            // Count is used only to test for a match; Where is lazy, so the filter is evaluated
            // again when First runs.
            IEnumerable<IReflexTest> screeningTests = matchingTests.Where(t => ThresholdStatusUtil.IsTheOne(t.ThresholdStatus));
            if (screeningTests.Count() > 0)
            {
                return screeningTests.First();
            }

            return matchingTests.FirstOrDefault();
        }

        /// <summary>
        /// Wraps a test as a cell value: the stimulus level text from EnumUtil plus a flag marking
        /// an absent reflex.
        /// </summary>
        private DataItem GetText(IReflexTest test)
        {
            // Absent only for the two no-response statuses; a null test, meaning no test for that
            // cell, is not flagged absent.
            bool isAbsent = test != null && (test.ThresholdStatus == ThresholdStatus.NoDeflectionNoResponse || test.ThresholdStatus == ThresholdStatus.NoResponse);
            return new DataItem(EnumUtil.GetStimulusLevelText(test), isAbsent);
        }

        /// <summary>
        /// Formats the half-deflection time of the matching decay test; the three results let the
        /// view tell apart no test, a test without a value, and a measured value.
        /// </summary>
        private string GetDecayText(List<IReflexTest> tests, StimulusOutput stimulusOutput, ReflexSignalType stimulusType)
        {
            IReflexTest test = GetMatchingTest(tests, _probeTone, stimulusOutput, stimulusType);
            if (test == null)
            {
                // No matching test leaves the cell blank.
                return "";
            }

            if (double.IsNaN(test.HalfDeflectionTime))
            {
                // A test whose half-deflection time is NaN, i.e. holds no value, shows a dash.
                return "-";
            }

            // One decimal with the invariant culture, so 3.14 becomes "3.1" with a period even
            // where the system culture uses a decimal comma.
            return test.HalfDeflectionTime.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Each cell is stored through the base class GetValue and SetValue and written only by
        /// UpdateTable.
        /// </summary>
        public DataItem IpsiRight500
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiRight1000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiRight2000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiRight4000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiRightBbn
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }

        public DataItem IpsiLeft500
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiLeft1000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiLeft2000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiLeft4000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem IpsiLeftBbn
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }

        public DataItem ContraRight500
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraRight1000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraRight2000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraRight4000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraRightBbn
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }

        public DataItem ContraLeft500
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraLeft1000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraLeft2000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraLeft4000
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }
        public DataItem ContraLeftBbn
        {
            get { return GetValue<DataItem>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Decay cells are plain strings, unlike the threshold cells, because they carry no absent
        /// flag; their setters are protected rather than private.
        /// </summary>
        public string DecayIpsiRight500
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }
        public string DecayIpsiRight1000
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public string DecayIpsiLeft500
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }
        public string DecayIpsiLeft1000
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public string DecayContraRight500
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }
        public string DecayContraRight1000
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        public string DecayContraLeft500
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }
        public string DecayContraLeft1000
        {
            get { return GetValue<string>(); }
            protected set { SetValue(value); }
        }

        /// <summary>
        /// Set only in SettingsUpdated, so it stays unset until Initialize runs.
        /// </summary>
        public string ProbeToneText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Besides the view, this flag decides whether decay tests count as content when deciding
        /// HideElement.
        /// </summary>
        public bool DecayShow
        {
            get { return GetValue<bool>(); }
            protected set { SetValue(value); }
        }

        #endregion

        #region IReportElement Size

        /// <summary>
        /// Width follows height at a fixed ratio: 90 × 1.58 = 142.2.
        /// </summary>
        public double MinWidth
        {
            get { return MinHeight * 1.58; }
        }

        public double MinHeight
        {
            get { return 90d; }
        }

        /// <summary>
        /// Same ratio at the default size: 160 × 1.58 = 252.8.
        /// </summary>
        public double OriginalWidth
        {
            get { return OriginalHeight * 1.58; }
        }

        public double OriginalHeight
        {
            get { return 160d; }
        }

        public string DisplayName
        {
            get { return Properties.Resource.ReflexScreeningTable; }
        }

        #endregion

        /// <summary>
        /// Assigned once in the constructor and not changed afterwards.
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Setting this, through the design and print mode switches, recomputes HideElement, as
        /// does each refill of the table.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); EnsureShowIfContentVisiblity(); }
        }

        /// <summary>
        /// Result of EnsureShowIfContentVisiblity; it is only assigned there.
        /// </summary>
        public bool HideElement { get; private set; }

        /// <summary>
        /// Set from the ShowOnlyIfContent setting; false when the setting is missing, so the
        /// element is then never hidden.
        /// </summary>
        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        #region IHandleDesignModeReportElement Implementation

        /// <summary>
        /// Design mode always shows the element, since the setter recomputes HideElement and the
        /// check requires print mode.
        /// </summary>
        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        #endregion

        /// <summary>
        /// Hides the element only in print mode with ShowIfContent on, and only if there is no
        /// model or no tests to show.
        /// </summary>
        private void EnsureShowIfContentVisiblity()
        {
            // Outside print mode, or without ShowIfContent, the element is always shown, even with
            // no model.
            if (!ShowIfContent || !IsPrintMode) { HideElement = false; return; }

            var reflex = _reflexController.GetCurrentModel();
            // With no current model there is nothing to print, so the element is hidden.
            if (reflex == null) { HideElement = true; return; }

            var rightTests = _presentationService.GetScreeningTestsForPresentation(reflex.Tests, Ear.Right);
            var leftTests = _presentationService.GetScreeningTestsForPresentation(reflex.Tests, Ear.Left);
            List<IReflexTest> rightDecayTests = null;
            List<IReflexTest> leftDecayTests = null;
            // With DecayShow off the decay lists stay null, which the check below treats as empty,
            // so decay tests alone never keep the element visible.
            if (DecayShow)
            {
                rightDecayTests = _presentationService.GetTestsForPresentation(reflex.Tests, Ear.Right, ReflexType.Decay);
                leftDecayTests = _presentationService.GetTestsForPresentation(reflex.Tests, Ear.Left, ReflexType.Decay);
            }
            // Shown if any one of the four lists has a test; for example one right-ear screening
            // test keeps the element visible even when everything else is empty.
            HideElement = IsReflexTestCollectionNullOrEmpty(rightTests) && 
                IsReflexTestCollectionNullOrEmpty(leftTests) && 
                IsReflexTestCollectionNullOrEmpty(rightDecayTests) && 
                IsReflexTestCollectionNullOrEmpty(leftDecayTests);
        }

        /// <summary>
        /// Null and an empty list are treated alike, which is what lets the unfetched decay lists
        /// count as no content.
        /// </summary>
        private bool IsReflexTestCollectionNullOrEmpty(List<IReflexTest> tests)
        {
            return tests == null || tests.Count == 0;
        }
    }
}
