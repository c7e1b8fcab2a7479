/*
 * Builds the view model for a report table that shows one ear's tympanometry results: peak
 * pressure, static admittance, ear canal volume, width, type and probe tone. It fills its bindable
 * strings from the tympanometry controller's current model. They are refilled when report settings
 * are applied, when the current model's content changes or when the active model changes. A
 * general view options update that carries a unit recomputes only the unit label and row header. A
 * hide flag is re-evaluated after each table refill and on each print mode switch.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Reporting.Properties;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Linq;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.UIElements;

namespace IxbeVel.Immittance.Reporting.TympTable
{
    [RegisterResource("Resources.xaml")]
    [RegisterType(typeof(ITympTableReportVM))]
    public class TympTableReportVM : ViewModelBase, ITympTableReportVM
    {
        private readonly ITympController _tympController;
        private IGUIMessenger _messenger;
        private readonly IGeneralViewOptions _generalViewOptions;

        public string SaScRowHeader
        {
            get => GetValue<string>(nameof(SaScRowHeader));
            private set => SetValue(nameof(SaScRowHeader), value);
        }

        public string ScMeasurementUnit
        {
            get => GetValue<string>(nameof(ScMeasurementUnit));
            private set => SetValue(nameof(ScMeasurementUnit), value);
        }

        /// <summary>
        /// Maps AdmittanceUnit values to display strings, built over the StringResources type.
        /// </summary>
        private readonly EnumResourceProvider<AdmittanceUnit> _transducerEnumResourceProvider = new EnumResourceProvider<AdmittanceUnit>(typeof(StringResources));

        public TympTableReportVM(ITympController tympController,
            IGUIMessenger messenger,
            ISettingsRepository measurementSettingsRepository)
        {
            // Each instance gets its own identifier, exposed through InstanceId.
            InstanceId = Guid.NewGuid();

            _tympController = tympController;
            // The cast throws InvalidCastException if the repository returns settings of another
            // type for this id.
            _generalViewOptions = (IGeneralViewOptions)measurementSettingsRepository.GetSettings(GeneralViewOptionModelId.UniqueId);

            _messenger = messenger;

            // All three subscriptions are made for this instance and dispatch by event type to the
            // matching HandleEvent overload.
            _messenger.Register<ModelContentChangedEvent<TympId>>(this, HandleEvent);
            _messenger.RegisterSpecificType<ActiveModelChangedEvent<TympId>>(this, HandleEvent);
            _messenger.Register<GeneralViewOptionsUpdatedEvent>(this, HandleEvent);

            // Starting label and header before any model is seen; CalculateMeasurementUnits
            // overwrites both once a current model exists.
            ScMeasurementUnit = _transducerEnumResourceProvider.GetString(AdmittanceUnit.EquivalentVolume);
            SaScRowHeader = Resource.ScUnit;

        }

        private void HandleEvent(ModelContentChangedEvent<TympId> modelContentChangedEvent)
        {
            var currentModel = _tympController.GetCurrentModel();

            // Content changes of any model other than the current one are ignored, as is any
            // change while no model is current.
            if (currentModel == null || currentModel.ModelId != modelContentChangedEvent.AggregateId)
            {
                return;
            }

            UpdateTable(currentModel);
            CalculateMeasurementUnits(currentModel);
        }

        /// <summary>
        /// With no current model, the values from the previously shown model stay on screen.
        /// </summary>
        private void HandleEvent(ActiveModelChangedEvent<TympId> ev)
        {
            var currentModel = _tympController.GetCurrentModel();
            if (currentModel == null)
            {
                return;
            }

            UpdateTable(currentModel);
            CalculateMeasurementUnits(currentModel);
        }

        private void HandleEvent(GeneralViewOptionsUpdatedEvent ev)
        {
            // Only updates that carry a unit matter, and they touch only the unit label and
            // header, not the table values.
            if(ev.GetUnit().HasValue)
            {
                var currentModel = _tympController.GetCurrentModel();
                if (currentModel == null)
                {
                    return;
                }

                CalculateMeasurementUnits(currentModel);
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            var probeTone = settings.GetIntSetting("ProbeTone");
            var sideString = settings.GetStringSetting("SideKey");
            var ear = new ReportingCommon().StringToEar(sideString);
            // Whenever the side setting maps to Ear.None, the table falls back to the left ear.
            Ear = ear != Immittance.Interface.Ear.None ? ear : Immittance.Interface.Ear.Left;

            // A missing ShowOnlyIfContent setting counts as false, so the element is then never
            // hidden.
            ShowIfContent = settings.GetBooleanSetting("ShowOnlyIfContent") ?? false;

            // Ear and ShowIfContent are stored first because UpdateTable and the visibility check
            // read them.
            var tymp = _tympController.GetCurrentModel();
            if (tymp == null)
                return;

            UpdateTable(tymp);
            CalculateMeasurementUnits(tymp);
        }

        private void UpdateTable(ITympReadModel tymp)
        {
            // Clearing first means a model with no matching test shows empty cells instead of the
            // previous test's values.
            ClearValue();

            // Picks by list order: for tests [Left, Right, Left], all included, and Ear Left, the
            // third is shown. The visibility check instead picks the highest TestId.
            var testToPrint = tymp.Tests.Where(t => t.Included && t.Ear.Equals(Ear)).LastOrDefault();
            if (testToPrint == null)
            {
                EnsureShowIfContentVisiblity();
                return;
            }

            // A zero or negative frequency leaves the probe tone blank; 226 gives "226".
            ProbeTone = testToPrint.ProbeToneFrequency > 0 ? testToPrint.ProbeToneFrequency.ToString() : "";

            var formatter = new TympTestFormatter(testToPrint);
            TppString = formatter.GetTympanicPeakPressure();
            SaString = formatter.GetStaticAdmittance();
            EcvString = formatter.GetEarCanalVolume();
            TwString = formatter.GetTympanicWidth();
            TympTypeString = formatter.GetTympType();
            EnsureShowIfContentVisiblity();
        }

        private void CalculateMeasurementUnits(ITympReadModel tympData)
        {
            // True only if every test, of either ear and included or not, is at 226 Hz; an empty
            // test list also gives true.
            var isHFT = tympData.Tests.All(x => x.ProbeToneFrequency == 226);

            // For 226 Hz-only data the unit comes from the view options, or
            // DefaultValueConstants.DefaultUnit when that has no value; any other frequency forces
            // the acoustic unit.
            ScMeasurementUnit = _transducerEnumResourceProvider.GetString(isHFT ? (AdmittanceUnit?)_generalViewOptions.Unit ?? DefaultValueConstants.DefaultUnit : AdmittanceUnit.Acoustic);

            // Example: 226 Hz-only data with the acoustic unit selected gets the Sa header; mixed
            // 226 and 1000 Hz data always gets Sa.
            if (isHFT && _generalViewOptions.Unit != AdmittanceUnit.Acoustic)
            {
                SaScRowHeader = Resource.ScUnit;

            }
            else
            {
                SaScRowHeader = Resource.SaUnit;

            }
        }

        /// <summary>
        /// Ear, the unit label and the row header are not reset here.
        /// </summary>
        private void ClearValue()
        {
            ProbeTone = string.Empty;
            TppString = string.Empty;
            SaString = string.Empty;
            EcvString = string.Empty;
            TwString = string.Empty;
            TympTypeString = string.Empty;
        }

        public string DisplayName => Resource.TympTable;

        public double MinHeight => 70;

        /// <summary>
        /// Width keeps a 1.23 ratio to height: 70 gives 86.1, and 160 gives 196.8.
        /// </summary>
        public double MinWidth => MinHeight * 1.23;

        public double OriginalHeight => 160;

        public double OriginalWidth => OriginalHeight * 1.23;

        public Guid InstanceId { get; private set; }

        public string ProbeTone
        {
            get => GetValue<string>(nameof(ProbeTone));
            private set => SetValue(nameof(ProbeTone), value);
        }

        public Ear Ear
        {
            get => GetValue<Ear>(nameof(Ear));
            internal set => SetValue(nameof(Ear), value);
        }

        public string SaString
        {
            get => GetValue<string>(nameof(SaString));
            private set => SetValue(nameof(SaString), value);
        }

        public string TppString
        {
            get => GetValue<string>(nameof(TppString));
            private set => SetValue(nameof(TppString), value);
        }

        public string EcvString
        {
            get => GetValue<string>(nameof(EcvString));
            private set => SetValue(nameof(EcvString), value);
        }

        public string TwString
        {
            get => GetValue<string>(nameof(TwString));
            private set => SetValue(nameof(TwString), value);
        }

        public string TympTypeString
        {
            get => GetValue<string>(nameof(TympTypeString));
            private set => SetValue(nameof(TympTypeString), value);
        }

        public bool IsPrintMode
        {
            get => GetValue<bool>(nameof(IsPrintMode));
            set
            {
                SetValue(nameof(IsPrintMode), value);
                // Visibility is re-evaluated when the print mode changes and after each table
                // update, so also when data or settings change.
                EnsureShowIfContentVisiblity();
            }
        }

        /// <summary>
        /// Unlike the other state, this is a plain auto-property and is not stored through
        /// SetValue.
        /// </summary>
        public bool HideElement { get; private set; }

        public bool ShowIfContent
        {
            get => GetValue<bool>(nameof(ShowIfContent));
            private set => SetValue(nameof(ShowIfContent), value);
        }


        void IHandleDesignModeReportElement.SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        void IHandleDesignModeReportElement.SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        void EnsureShowIfContentVisiblity()
        {
            // Hiding applies only when ShowOnlyIfContent is set and the element is in print mode;
            // in design mode it always shows.
            if (ShowIfContent && IsPrintMode)
            {
                // Reads the controller's current model afresh rather than taking the model that
                // UpdateTable received.
                var tympData = _tympController.GetCurrentModel();
                if (tympData == null)
                {
                    HideElement = true;
                    return;
                }
                
                if (tympData.Tests == null)
                {
                    HideElement = true;
                    return;
                }

                HideElement = IsTympTestNullOrEmpty(tympData.Tests);
            }
            else
            {
                HideElement = false;
            }
        }

        bool IsTympTestNullOrEmpty(System.Collections.Generic.IList<ITympTest> tests)
        {
            // The included test for Ear with the highest TestId decides visibility; no such test,
            // a null curve or an empty curve hides the element.
            var test = tests.Where(t => t.Included && t.Ear.Equals(Ear)).OrderByDescending(t => t.TestId).FirstOrDefault();
            if (test == null)
            {
                return true;
            }

            if (test.Curve == null)
            {
                return true;
            }

            if (test.Curve.Count() == 0)
            {
                return true;
            }

            return false;
        }
    }
}
