/*
 * Builds the rows of a report table of tympanometry tests from the controller's current model and
 * keeps them current. Report settings pass through SettingsUpdated into ParseSettings, which sets
 * the ear selection, row limit and show-only-if-content flag, and then into UpdateData, which
 * rebuilds DataRows, recomputes the unit labels and sends a size-changed event. Messenger events
 * for content changes, active-model changes and general view option updates re-enter either
 * UpdateData or only the unit calculation. HideElement is recomputed whenever rows are rebuilt or
 * the print mode changes, so it must run after DataRows has been filled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    /// <summary>
    /// Each instance gets its own InstanceId in the constructor and builds its rows independently
    /// from the shared controller.
    /// </summary>
    [RegisterResource("Resources.xaml")]
    [RegisterType(typeof(ITympTableDynamicVm))]
    public class TympTableDynamicReportVm : ViewModelBase, ITympTableDynamicVm, IDynamicSizeReportElement, IHandleShowOnlyIfContent, IHandleDesignModeReportElement
    {
        private readonly ITympController _tympController;
        private readonly IGUIMessenger _messenger;
        private readonly EnumResourceProvider<AdmittanceUnit> _transducerEnumResourceProvider = new EnumResourceProvider<AdmittanceUnit>(typeof(StringResources));
        private IGeneralViewOptions _generalViewOptions;
        /// <summary>
        /// Row budget from the MaxNumberOfRows setting, default 10; it only limits rows when both
        /// ears are shown.
        /// </summary>
        private int _maxNoOfRows;
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Ear selection from the TympEar setting: LeftEar or RightEar shows one ear,
        /// BinauralLateral shows both.
        /// </summary>
        private Ear _tympEar;

        public Guid InstanceId { get; private set; }
        /// <summary>
        /// Constant size bounds; unlike Height they never change with the number of rows.
        /// </summary>
        public double MinWidth => 350;
        public double MinHeight => 150;
        public double OriginalWidth => 440;
        public double OriginalHeight => 210;
        public string DisplayName => Properties.Resource.TympTableDynamic;

        public string SaScColumnName
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public double Height
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public ObservableCollection<TympTableDynamicRowVm> DataRows
        {
            get => GetValue<ObservableCollection<TympTableDynamicRowVm>>();
            private set => SetValue(value);
        }

        public bool IsMeasurementRowVisible
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        public string ScMeasurementUnit
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public bool HideElement { get; private set; }

        public bool ShowIfContent
        {
            get => GetValue<bool>();
            private set => SetValue(value);
        }

        /// <summary>
        /// Changing the mode recomputes HideElement, so an empty table can be hidden only while
        /// printing.
        /// </summary>
        public bool IsPrintMode
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                EnsureShowIfContentVisiblity();
            }
        }


        /// <summary>
        /// Reads the general view options once and keeps that object for later unit lookups. Until
        /// data arrives, the unit shows the Ml label and the column header shows ScUnit.
        /// </summary>
        public TympTableDynamicReportVm(ITympController tympController,
                                     IGUIMessenger messenger, ISettingsRepository measurementSettingsRepository)
        {
            InstanceId = Guid.NewGuid();
            _tympController = tympController;
            _messenger = messenger;
            _generalViewOptions =
                (IGeneralViewOptions) measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);
            // The content-change handler filters by model id, while the active-model handler
            // rebuilds unconditionally.
            messenger.Register<ModelContentChangedEvent<TympId>>(this, TympDataChangedEventHandler);
            messenger.RegisterSpecificType<ActiveModelChangedEvent<TympId>>(this, ActiveModelChangedEventHandler);
            messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);

            ScMeasurementUnit =
                _transducerEnumResourceProvider.GetString(AdmittanceUnit.Ml);

            SaScColumnName = Properties.Resource.ScUnit;
        }

        /// <summary>
        /// The first load takes the same path as later settings edits: store, parse, then rebuild
        /// the rows.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            // Parsing must come before UpdateData because the ear selection and row limit decide
            // which rows are built.
            ParseSettings();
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

        private void ParseSettings()
        {
            string tympEarSetting = _settings.GetStringSetting("TympEar");
            // A missing or unparsable ear setting, or Ear.None (the editor's both ears), falls back
            // to both ears, which also enables the shared row budget in GetNumberOfCurvesToPrint.
            _tympEar = Enum.TryParse(tympEarSetting, out Ear tympEar) && tympEar != Ear.None ? tympEar : Ear.BinauralLateral;

            int? maxNoOfRows =
                _settings.GetIntSetting("MaxNumberOfRows");
            // A missing MaxNumberOfRows setting falls back to 10 rows.
            _maxNoOfRows = maxNoOfRows.HasValue ? maxNoOfRows.Value : 10;

            bool? showIfContent =
                _settings.GetBooleanSetting("ShowOnlyIfContent");

            // A missing ShowOnlyIfContent setting counts as off, so the element is then never
            // hidden.
            ShowIfContent = showIfContent.HasValue && showIfContent.Value;
        }

        private void TympDataChangedEventHandler(ModelContentChangedEvent<TympId> ev)
        {
            ITympReadModel tymp = _tympController.GetCurrentModel();
            // Ignores changes to models other than the current one, and does nothing when there is
            // no current model.
            if (tymp != null && ev.AggregateId == tymp.ModelId)
            {
                UpdateData();
            }
        }

        private void ActiveModelChangedEventHandler(ActiveModelChangedEvent<TympId> obj)
        {
            UpdateData();
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // Only an update that carries a unit matters; the rows stay as they are and only the
            // unit label and column name are recomputed, with the unit read from the stored view
            // options rather than from the event.
            if (ev.GetUnit().HasValue)
            {
                ITympReadModel tymp = _tympController.GetCurrentModel();
                if (tymp != null)
                {
                    CalculateMeasurementUnits(tymp);
                }
            }
        }

        private void UpdateData()
        {
            // A new collection is assigned instead of clearing the old one, so the DataRows
            // property change is raised even when no rows follow.
            DataRows = new ObservableCollection<TympTableDynamicRowVm>();
            ITympReadModel tymp = _tympController.GetCurrentModel();

            // With no current model the table stays empty and the unit labels keep their previous
            // values.
            if (tymp == null)
            {
                EnsureShowIfContentVisiblity();
                return;
            }

            // int.MaxValue means no limit, which applies when a single ear is shown; only the
            // both-ears case uses the shared budget.
            var maxLines = new Tuple<int, int>(int.MaxValue, int.MaxValue);
            //Get nr of curves to show for each ear when in case of Binaural
            if (_tympEar == Ear.BinauralLateral)
            {
                maxLines = GetNumberOfCurvesToPrint(tymp);
            }

            // Left rows are added before right rows, so DataRows lists the left ear first, and
            // each ear is numbered from 1.
            if (_tympEar == Ear.BinauralLateral || _tympEar == Ear.LeftEar)
            {
                AddTympData(tymp, Ear.LeftEar, maxLines.Item1);
            }

            if (_tympEar == Ear.BinauralLateral || _tympEar == Ear.RightEar)
            {
                AddTympData(tymp, Ear.RightEar, maxLines.Item2);
            }
            
            // This runs after the rows are added because IsMeasurementRowVisible reads
            // DataRows.Count.
            CalculateMeasurementUnits(tymp);
            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));

            // NaN is WPF's automatic size, so a bound height follows the new row count instead of
            // an earlier fixed value.
            Height = double.NaN;
            EnsureShowIfContentVisiblity();
        }

        private void CalculateMeasurementUnits(ITympReadModel tympData)
        {
            // The SA branch applies only when every test, included or not, has ProbeToneFrequency
            // 226, and an empty test list also counts as true. It uses the view option unit, or
            // DefaultUnit when none is set; otherwise the label is Mmho.
            bool isSa = tympData.Tests.All(x => x.ProbeToneFrequency == 226);
            IsMeasurementRowVisible = DataRows.Count > 0;
            ScMeasurementUnit = _transducerEnumResourceProvider.GetString(isSa
                ? _generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit
                : AdmittanceUnit.Mmho);

            SaScColumnName = isSa ? Properties.Resource.ScUnit : Properties.Resource.SaUnit;
        }


        /// <summary>
        /// Splits _maxNoOfRows between the ears, left first, counting only Included tests. With 10
        /// rows: 3 left tests give (3, 7); 12 left and 2 right give (9, 1), which keeps one row for
        /// the right ear; 12 left and no right give (10, 0). Exactly 10 left tests also falls to
        /// the second case.
        /// </summary>
        private Tuple<int, int> GetNumberOfCurvesToPrint(ITympReadModel tympData)
        {
            int numberOfLeftCurves =
                tympData.Tests.Count(t => t.Included && t.Ear == Ear.LeftEar);
            int numberOfRightCurves =
                tympData.Tests.Count(t => t.Included && t.Ear == Ear.RightEar);

            if (numberOfLeftCurves < _maxNoOfRows)
            {
                return new Tuple<int, int>(numberOfLeftCurves, _maxNoOfRows - numberOfLeftCurves);
            }

            if (numberOfRightCurves > 0)
            {
                return new Tuple<int, int>(_maxNoOfRows - 1, 1);
            }

            return new Tuple<int, int>(_maxNoOfRows , 0);
        }

        private void AddTympData(ITympReadModel tympData, Ear ear, int maxNumberOfRows)
        {
            // Reverse before Take keeps the last tests in the model's order: with a limit of 2 and
            // tests A, B, C the rows are C then B. A limit of 0 gives no rows.
            var selectedTests = tympData.Tests.Where(t =>
                                                         t.Included && t.Ear == ear)
                .Reverse().Take(maxNumberOfRows);

            // Materialized once, so Any and the loop do not both run the query.
            ITympTest[] tests = selectedTests as ITympTest[] ?? selectedTests.ToArray();
            
            if (!tests.Any())
            {
                return;
            }

            // Numbering restarts at 1 for each ear and follows the reversed order.
            int i = 1;
            
            foreach (ITympTest test in tests)
            {
                DataRows.Add(new TympTableDynamicRowVm(
                        (short) i++, test.Ear, test.OriginalDerivedValues.Tpp,
                        test.OriginalDerivedValues.ECV,
                        test.OriginalDerivedValues.StaticAdmittance,
                        test.OriginalDerivedValues.Tw, test.OriginalDerivedValues.TympType, test.ProbeToneFrequency, test.IsRunning));
            }
        }

        /// <summary>
        /// Hides the element only in print mode with ShowOnlyIfContent on and no rows; in design
        /// mode it always stays visible.
        /// </summary>
        private void EnsureShowIfContentVisiblity()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = DataRows == null || DataRows.Count == 0;
            }
            else
            {
                HideElement = false;
            }
        }

    }
}
