/*
 * Keeps a three-column tympanometry summary for one ear in sync with the current tymp model, for
 * use as a report element. Settings set the ear and the show-only-if-content flag, then rebuild
 * the table. Messenger events for model content, active model and general view options also
 * refresh it, each reading the model again from the controller. The rebuild clears all columns and
 * refills them from the newest matching tests. It then recalculates the measurement-unit labels
 * and whether the element should hide in print mode.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using System;
using System.Linq;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.UIElements;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Math = System.Math;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    [RegisterType(typeof(ITympTableExReportVM))]
    [RegisterResource("Resources.xaml")]
    public class TympTableExReportVM : ViewModelBase, ITympTableExReportVM
    {
        /// <summary>
        /// Source of the current tymp model; every refresh path reads the model from here rather
        /// than from the event.
        /// </summary>
        private readonly ITympController _tympController;
        private IGUIMessenger _messenger;
        private readonly IGeneralViewOptions _generalViewOptions;
        public string SaScRowHeader
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }
        public string ScMeasurementUnit
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// Always three columns, exposed as-is through Columns, so refreshes change these column
        /// objects in place instead of replacing them.
        /// </summary>
        private TympTableExColumnVM[] _columns = new TympTableExColumnVM[]
        {
            new TympTableExColumnVM(),
            new TympTableExColumnVM(),
            new TympTableExColumnVM()
        };

        private readonly EnumResourceProvider<AdmittanceUnit> _transducerEnumResourceProvider = new EnumResourceProvider<AdmittanceUnit>(typeof(StringResources));
        /// <summary>
        /// Sets defaults shared by both constructors: a fresh instance id and the right ear until
        /// settings say otherwise.
        /// </summary>
        protected TympTableExReportVM()
        {
            InstanceId = Guid.NewGuid();
            Ear = Ear.Right;
        }

        public TympTableExReportVM(ITympController tympController, IGUIMessenger messenger, 
            ISettingsRepository measurementSettingsRepository) : this()
        {
            _tympController = tympController;
            // The general view options are fetched once here; later reads of Unit see this same
            // object.
            _generalViewOptions = (IGeneralViewOptions)measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
            _messenger = messenger;
            _messenger.Register<ModelContentChangedEvent<TympId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);
            // Starting labels are the ml unit with the Sc header; CalculateMeasurementUnits
            // replaces them once a model is available.
            ScMeasurementUnit = _transducerEnumResourceProvider.GetString(AdmittanceUnit.ml);
            SaScRowHeader = IxbeVel.Immittance.Reporting.Properties.Resource.ScUnit;
        }

        private void HandleEvent(ModelContentChangedEvent<TympId> modelContentChangedEvent)
        {
            ITympReadModel currentTymp = _tympController.GetCurrentModel();
            // Content changes to a model other than the current one are ignored.
            if (currentTymp == null || currentTymp.ModelId != modelContentChangedEvent.AggregateId)
            { return; }

            UpdateTable(currentTymp);
            CalculateMeasurementUnits(currentTymp);
        }
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            ITympReadModel currentTymp = _tympController.GetCurrentModel();
            if (currentTymp == null)
            { return; }

            UpdateTable(currentTymp);
            CalculateMeasurementUnits(currentTymp);
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // The table is not rebuilt here; only the unit labels are recalculated, and only when
            // the event carries a unit.
            if (ev.GetUnit() != null)
            {
                var currentTymp = _tympController.GetCurrentModel();
                if (currentTymp == null)
                { return; }
                CalculateMeasurementUnits(currentTymp);
            }
        }
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var side = settings.GetStringSetting("SideKey");
            Ear element = new ReportingCommon().StringToEar(side);
            // An unrecognised side that maps to Ear.None falls back to the right ear.
            Ear = element != Ear.None ? element : Ear.Right;
            // A missing flag counts as false, so the element is never hidden by default.
            ShowIfContent = settings.GetBooleanSetting("ShowOnlyIfContent") ?? false;
            UpdateTable();
        }
        
        private void UpdateTable()
        {
            ITympReadModel currentTymp = _tympController.GetCurrentModel();
            if (currentTymp == null)
            { return; }

            UpdateTable(currentTymp);
            CalculateMeasurementUnits(currentTymp);
        }

        private void CalculateMeasurementUnits(ITympReadModel tympData)
        {
            // All() is true for an empty test list, so a model with no tests is handled as a 226
            // Hz measurement.
            bool measuredIn226Hz = tympData.Tests.All(x => x.ProbeToneFrequency == 226);

            // At 226 Hz the label uses the configured unit, or the default unit when none is set;
            // any other probe tone forces mmho.
            var measurementUnit = _transducerEnumResourceProvider.GetString(
                measuredIn226Hz
                ? (_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit)
                : AdmittanceUnit.mmho);

            ScMeasurementUnit = measurementUnit;
            if (!measuredIn226Hz)
            {
                SaScRowHeader = IxbeVel.Immittance.Reporting.Properties.Resource.SaUnit;
                return;
            }

            // This check reads the raw Unit, so a null Unit reaches the Sc header below whichever
            // default unit was used for the label.
            if (_generalViewOptions.Unit == AdmittanceUnit.mmho)
            {
                SaScRowHeader = IxbeVel.Immittance.Reporting.Properties.Resource.SaUnit;
                return;
            }

            SaScRowHeader = IxbeVel.Immittance.Reporting.Properties.Resource.ScUnit;
        }

        private void UpdateTable(ITympReadModel tymp)
        {
            ClearColumnsValue();
            // Takes the last three included tests for this ear in list order, last first. For
            // example, with matching tests t1 to t5 the columns get t5, t4 and t3; with only one
            // match, the other two columns stay cleared.
            var columnValuesToShow = tymp.Tests.Where(t => t.Included && t.Ear == Ear).Reverse().Take(_columns.Length);
            int cnt = 0;
            foreach (var eachResult in columnValuesToShow)
            {
                _columns[cnt].UpdateValues(eachResult);
                _columns[cnt].LineBrush = GetSideColorBrush(eachResult.Ear, cnt);
                cnt++;
            }
            EnsureShowIfContentVisiblity();
        }

        private void ClearColumnsValue()
        {
            if (_columns != null)
            {
                foreach (var column in _columns)
                {
                    column.ClearValues();
                }
            }
        }
        
        private Brush GetSideColorBrush(Ear side, int cnt)
        {
            byte[] blue = { 255, 150, 92 };

            // The ear's integer value picks the colour from the three entries below.
            int colorIndex = Convert.ToInt32(side);
            Color[] colors = new[]{Colors.Black, Colors.Blue, Colors.Red };
            var color = colors[colorIndex];
            // The column index picks the alpha value and is clamped to the last entry, so any
            // column past the table's length reuses that last value.
            color.A = blue[Math.Min(cnt, blue.Length -1)];
            return new SolidColorBrush(color);
        }

        public string DisplayName {get {return IxbeVel.Immittance.Reporting.Properties.Resource.TympTableEx; }}
        public double MinHeight { get { return 70; } }
        /// <summary>
        /// Width keeps a fixed 1.23 ratio to height, for example 70 gives 86.1 and 160 gives 196.8.
        /// </summary>
        public double MinWidth { get { return MinHeight * 1.23; } }
        public double OriginalHeight { get { return 160; } }
        public double OriginalWidth { get { return OriginalHeight * 1.23; } }
        public Guid InstanceId { get; private set; }
        public TympTableExColumnVM[] Columns
        {
            get { return _columns; }
        }
        public Ear Ear 
        {
            get { return GetValue<Ear>(); }
            set { SetValue(value);}
        }
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            set
            {
                SetValue(value);
                // Visibility is recomputed when the print mode changes and after each table
                // update, so later data or side changes also update HideElement.
                EnsureShowIfContentVisiblity();
            }
        }
        public bool HideElement { get; private set; }

        public bool ShowIfContent {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }
/// <summary>
/// The element is hidden only when show-only-if-content is on and the report is in print mode. It
/// hides when there is no model, when the model has no test list, or when the model has no included
/// test for this ear.
/// </summary>
private void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                ITympReadModel currentConfirmedTymp = _tympController.GetCurrentModel();
                if (currentConfirmedTymp == null || currentConfirmedTymp.Tests == null)
                {
                    HideElement = true;
                    return;
                }
                HideElement = IsTypeTestNullOrEmpty(currentConfirmedTymp.Tests);
            }
            else
            {
                HideElement = false; ;
            }
        }

        private bool IsTypeTestNullOrEmpty(System.Collections.Generic.IList<ITympTest> tests)
        {
            var tympTests = tests.Where(t => t.Included && t.Ear == Ear).OrderByDescending(t => t.TestId)
                .ToList();
            return !tympTests.Any();
        }
    }
}
