/*
 * Supplies a report data field whose value is when the HIT test for one ear was measured. That is
 * the later of the current standard test date and free-style test date for that ear, or an empty
 * string while neither has a date. The ear comes from the "Ear" setting, read on Initialize and on
 * SettingsUpdated. Each of the four controllers reports changes through the updater. ValueChanged
 * is raised only for changes on the configured ear, and after every settings update.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Hit.HitPresentation.DataFields
{
    /// <summary>
    /// The "HIT Measurement Data Time" data field: when the HIT test shown for the chosen ear (the
    /// "Ear" setting of MeasurementDateTimeDefinitionProvider) was measured, the later of the
    /// selected standard test and free-style test. Empty while neither holds data.
    /// </summary>
    [RegisterType(typeof(IMeasurementDateTimeDataField))]
    public class MeasurementDateTimeDataField : IMeasurementDateTimeDataField
    {
        private const string EAR_SETTING_KEY = "Ear";

        private readonly ICurrentStandardTestController<StandardTestLId> _standardLeft;
        private readonly ICurrentStandardTestController<StandardTestRId> _standardRight;
        private readonly ICurrentFreeStyleTestController<FreeStyleLId> _freeStyleLeft;
        private readonly ICurrentFreeStyleTestController<FreeStyleRId> _freeStyleRight;
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// Set only through Initialize. An absent or unparsable setting leaves the default Ear
        /// value, since Enum.TryParse writes the default on failure.
        /// </summary>
        private Ear _ear;

        public event EventHandler ValueChanged;

        public MeasurementDateTimeDataField(IGUIMessenger messenger,
            ICurrentStandardTestController<StandardTestLId> standardLeft, ICurrentStandardTestController<StandardTestRId> standardRight,
            ICurrentFreeStyleTestController<FreeStyleLId> freeStyleLeft, ICurrentFreeStyleTestController<FreeStyleRId> freeStyleRight)
        {
            _standardLeft = standardLeft;
            _standardRight = standardRight;
            _freeStyleLeft = freeStyleLeft;
            _freeStyleRight = freeStyleRight;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Each registration names its own ear, so OnValueChanged can drop changes that belong
            // to the other side.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<StandardTestLId>(ev => OnValueChanged(Ear.Left), _standardLeft);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<StandardTestRId>(ev => OnValueChanged(Ear.Right), _standardRight);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<FreeStyleLId>(ev => OnValueChanged(Ear.Left), _freeStyleLeft);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<FreeStyleRId>(ev => OnValueChanged(Ear.Right), _freeStyleRight);
        }

        /// <summary>
        /// The configured ear's enum name, e.g. "Left".
        /// </summary>
        public string DisplayName => _ear.ToString();

        public object Value
        {
            get
            {
                var measured = _ear == Ear.Left
                    ? new[] { MeasuredAt(_standardLeft.CurrentStandardTestData), MeasuredAt(_freeStyleLeft.CurrentFreeStyleTestData) }
                    : new[] { MeasuredAt(_standardRight.CurrentStandardTestData), MeasuredAt(_freeStyleRight.CurrentFreeStyleTestData) };
                // Missing dates are dropped before Max. Max over no nullable values gives null,
                // which leads to the empty string below. E.g. a standard test at 09:00 and a
                // free-style test at 10:30 give 10:30.
                var latest = measured.Where(x => x.HasValue).Max();
                return latest.HasValue ? (object)latest.Value : string.Empty;
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            Enum.TryParse(settings.GetStringSetting(EAR_SETTING_KEY), out _ear);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Initialize(settings);
            // Raised even if the ear did not change, so the shown value is read again under the
            // new settings.
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Null for no selected test or one that has received no data.
        /// </summary>
        private static DateTime? MeasuredAt<TModelId>(IReadModel<TModelId, DateTime> test) where TModelId : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.AggregateId
        {
            // A default DateTime marks a test that has no data yet, so it counts as absent, just
            // like a missing test.
            if (test == null || test.DateOfMeasurement == default(DateTime))
            {
                return null;
            }
            return test.DateOfMeasurement;
        }

        private void OnValueChanged(Ear ear)
        {
            if (ear == _ear)
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
