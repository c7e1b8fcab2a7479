/*
 * A report element view model that shows which hearing instrument and test-box components were
 * used in one ear's Standard or FreeStyle test. Settings arrive through Initialize or
 * SettingsUpdated. ParseSettings then reads the ear, the test type, the header and the
 * show-only-if-content flag, and ResolveControllers re-points the data-change subscription at the
 * single controller matching that ear and type. Each data-change event runs UpdateData. It resets
 * the six displayed fields to localized defaults, overwrites them from the current test's data set
 * when one exists, and recomputes HideElement. Switching to print or design mode also recomputes
 * HideElement, because hiding applies only in print mode with ShowIfContent set.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using Jalvetro.Tools.CustomTool.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;

namespace IxbeVel.Hit.HitPresentation.ViewModel.MeasurementComponentsTable
{
    /// <summary>
    /// Each GenerateLangText key here matches a Lang accessor at the bottom of the class, and
    /// GetText throws if the resource lookup for that key returns null.
    /// </summary>
    [GenerateLangText("DisplayName", "Measurement Components Table")]
    [GenerateLangText("DefaultHearingInstrumentType", "None")]
    [GenerateLangText("DefaultHearingInstrumentSrNo", "None")]
    [GenerateLangText("DefaultHearingInstrumentBattery", "Not available")]
    [GenerateLangText("DefaultAuricalHitCouplerUsed", "Not available")]
    [GenerateLangText("DefaultAuricalHitSrNo", "Not available")]
    [GenerateLangText("DefaultAuricalHitCouplerMicSrNo", "Not available")]
    [RegisterResource("ViewModel\\MeasurementComponentsTable\\Resource.xaml")]
    [RegisterType(typeof(IMeasurementComponentsTableViewModel))]
    public class MeasurementComponentsTableViewModel : ViewModelBase, IMeasurementComponentsTableViewModel
    {
        
        /// <summary>
        /// A new Guid is assigned in the constructor, so every instance gets its own id.
        /// </summary>
        public Guid InstanceId { get; }

        public string DisplayName => Lang.DisplayName();

        /// <summary>
        /// Settings key that ParseSettings reads the test type from.
        /// </summary>
        public const string HitTestTypeSettingKey = "HitTestType";

        /// <summary>
        /// Set only by ParseSettings; together with EarState it selects which of the four
        /// controllers is used everywhere else in the class.
        /// </summary>
        public HitTestTypes TestType
        {
            get { return GetValue<HitTestTypes>("TestType"); }
            private set { SetValue("TestType", value); }
        }

        public Ear EarState
        {
            get { return GetValue<Ear>("EarState"); }
            private set { SetValue("EarState", value); }
        }

        public string HeaderText
        {
            get { return GetValue<string>("HeaderText"); }
            private set { SetValue("HeaderText", value); }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            private set { SetValue("ShowIfContent", value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>("HideElement"); }
            private set { SetValue("HideElement", value); }
        }

        /// <summary>
        /// The setter reruns the visibility check, so HideElement follows a print/design switch
        /// immediately instead of waiting for the next data event.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            set
            {
                SetValue("IsPrintMode", value);
                EnsureElementConditionalVisibility();
            }
        }

        /// <summary>
        /// The minimum and original sizes are fixed and identical, 490 by 80.
        /// </summary>
        public double MinWidth { get; } = 490;

        public double MinHeight { get; } = 80;

        public double OriginalWidth { get; } = 490;

        public double OriginalHeight { get; } = 80;

        public string InstrumentType
        {
            get { return GetValue<string>("InstrumentType"); }
            private set { SetValue("InstrumentType", value); }
        }
        public string InstrumentSerialNo
        {
            get { return GetValue<string>("InstrumentSerialNo"); }
            private set { SetValue("InstrumentSerialNo", value); }
        }
        public string InstrumentBattery
        {
            get { return GetValue<string>("InstrumentBattery"); }
            private set { SetValue("InstrumentBattery", value); }
        }
        public string AuricalHitCoupler
        {
            get { return GetValue<string>("AuricalHitCoupler"); }
            private set { SetValue("AuricalHitCoupler", value); }
        }
        public string AuricalHitSerialNo
        {
            get { return GetValue<string>("AuricalHitSerialNo"); }
            private set { SetValue("AuricalHitSerialNo", value); }
        }

        public string AuricalHitCouplerMicSerialNo
        {
            get { return GetValue<string>("AuricalHitCouplerMicSerialNo"); }
            private set { SetValue("AuricalHitCouplerMicSerialNo", value); }
        }

        /// <summary>
        /// Translate enum values into display text from StringResources: the ear for the header,
        /// and battery and coupler for the table cells.
        /// </summary>
        readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        readonly EnumResourceProvider<Battery> _batteryEnumResourceProvider = new EnumResourceProvider<Battery>(typeof(StringResources));
        readonly EnumResourceProvider<CouplerType> _couplerEnumResourceProvider = new EnumResourceProvider<CouplerType>(typeof(StringResources));
        /// <summary>
        /// Resolved lazily the first time their ear/type combination is selected, then cached;
        /// combinations never selected leave their field null, which GetCurrentTest tolerates
        /// through the null-conditional access.
        /// </summary>
        ICurrentStandardTestController<StandardTestLId> _leftController;
        ICurrentStandardTestController<StandardTestRId> _rightController;
        ICurrentFreeStyleTestController<FreeStyleLId> _leftFreeStyleController;
        ICurrentFreeStyleTestController<FreeStyleRId> _rightFreeStyleController;
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// The constructor only stores dependencies; no controller is resolved and no update is
        /// registered until Initialize supplies settings.
        /// </summary>
        public MeasurementComponentsTableViewModel(IGUIMessenger messenger, ILazyResolve lazyResolve)
        {
            InstanceId = Guid.NewGuid();
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _lazyResolve = lazyResolve;
        }
        readonly ILazyResolve _lazyResolve;
        readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// All four registrations are dropped first, so a settings change from, say, Left to Right
        /// does not leave the old subscription alive. The four conditions are mutually exclusive,
        /// so at most one is registered afterwards. For example, Standard plus Right registers only
        /// StandardTestRId with _rightController, and a type or ear matching none of the branches
        /// leaves nothing registered.
        /// </summary>
        private void ResolveControllers()
        {
            _viewModelUpdater.UnregisterForDataModelUpdates<StandardTestLId>();
            _viewModelUpdater.UnregisterForDataModelUpdates<StandardTestRId>();
            _viewModelUpdater.UnregisterForDataModelUpdates<FreeStyleLId>();
            _viewModelUpdater.UnregisterForDataModelUpdates<FreeStyleRId>();
            if (this.TestType == HitTestTypes.Standard && this.EarState == Ear.Left)
            {
                // Resolve once and reuse the instance on later settings updates.
                if ( _leftController == null )
                {
                    _leftController = _lazyResolve.Resolve<ICurrentStandardTestController<StandardTestLId>>();
                }

                _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<StandardTestLId>(StandardTestLeftDataChanged,
                    _leftController);
            }

            if (this.TestType == HitTestTypes.Standard && this.EarState == Ear.Right)
            {
                if ( _rightController == null )
                {
                    _rightController = _lazyResolve.Resolve<ICurrentStandardTestController<StandardTestRId>>();
                }

                _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<StandardTestRId>(StandardTestRightDataChanged,
                    _rightController);
            }

            if (this.TestType == HitTestTypes.FreeStyle && this.EarState == Ear.Left)
            {
                if ( _leftFreeStyleController == null )
                {
                    _leftFreeStyleController = _lazyResolve.Resolve<ICurrentFreeStyleTestController<FreeStyleLId>>();
                }

                _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<FreeStyleLId>(FreeStyleTestLeftDataChanged,
                    _leftFreeStyleController);
            }

            if (this.TestType == HitTestTypes.FreeStyle && this.EarState == Ear.Right)
            {
                if ( _rightFreeStyleController == null )
                {
                    _rightFreeStyleController = _lazyResolve.Resolve<ICurrentFreeStyleTestController<FreeStyleRId>>();
                }

                _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<FreeStyleRId>(FreeStyleTestRightDataChanged,
                    _rightFreeStyleController);
            }
        }

        /// <summary>
        /// ParseSettings must run before the triggers so that the registrations already reflect the
        /// new ear and type. TriggerUpdate is then called for all four id types, not just the one
        /// selected.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            _viewModelUpdater.TriggerUpdate<StandardTestLId>();
            _viewModelUpdater.TriggerUpdate<StandardTestRId>();
            _viewModelUpdater.TriggerUpdate<FreeStyleLId>();
            _viewModelUpdater.TriggerUpdate<FreeStyleRId>();
        }

        /// <summary>
        /// Initialization follows exactly the same path as a later settings change.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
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
        /// Order matters. EarState is set before HeaderText because the header embeds the ear's
        /// display text, for example the header setting followed by " - " and the Left text.
        /// ResolveControllers runs last because it reads both TestType and EarState.
        /// </summary>
        private void ParseSettings()
        {
            EarState = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<Ear>("Ear", _settings);
            TestType = IxbeVel.Hit.Interface.Extensions.ParseEnumSetting<HitTestTypes>(HitTestTypeSettingKey, _settings);
            var headerSetting = _settings.GetTranslatableSetting("HeaderText");
            HeaderText = $"{headerSetting} - {_earEnumResourceProvider.GetString(EarState)}";
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting("ShowOnlyIfContent"));
            ResolveControllers();
        }

        /// <summary>
        /// All four handlers ignore the event payload and do a full refresh through UpdateData.
        /// </summary>
        private void StandardTestLeftDataChanged(EventBase<StandardTestLId> ev)
        {
            UpdateData();
        }

        private void StandardTestRightDataChanged(EventBase<StandardTestRId> ev)
        {
            UpdateData();
        }

        private void FreeStyleTestLeftDataChanged(EventBase<FreeStyleLId> ev)
        {
            UpdateData();
        }

        private void FreeStyleTestRightDataChanged(EventBase<FreeStyleRId> ev)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // Resetting to the default texts first means that when no data set is found, the table
            // shows the defaults instead of values left over from a previous test.
            UpdateInstrumenDetails(
                Lang.DefaultHearingInstrumentType(), 
                Lang.DefaultHearingInstrumentSrNo(),
                Lang.DefaultHearingInstrumentBattery(), 
                Lang.DefaultAuricalHitCouplerUsed(), 
                Lang.DefaultAuricalHitSrNo(), 
                Lang.DefaultAuricalHitCouplerMicSrNo());

            // Stays null when the test type is neither Standard nor FreeStyle, or when the
            // selected read model has no data set.
            HitTest dataSet = null;
            if (this.TestType == HitTestTypes.Standard)
            {
                if (this.EarState == Ear.Left)
                {
                    // The read-model type requested here must match the branch that GetCurrentTest
                    // picks for the same TestType and EarState; otherwise the cast inside it
                    // fails.
                    var standardTestLReadModel = GetCurrentTest<IStandardTestReadModel<StandardTestLId>>();
                    if (standardTestLReadModel.DataSet != null)
                    {
                        dataSet = standardTestLReadModel.DataSet;
                    }
                }
                else
                {
                    // Any ear other than Left takes this branch.
                    var standardTestRReadModel = GetCurrentTest<IStandardTestReadModel<StandardTestRId>>();
                    if (standardTestRReadModel.DataSet != null)
                    {
                        dataSet = standardTestRReadModel.DataSet;
                    }
                }
            }
            else if (this.TestType == HitTestTypes.FreeStyle)
            {
                if (this.EarState == Ear.Left)
                {
                    var freeStyleLReadModel = GetCurrentTest<IFreeStyleReadModel<FreeStyleLId>>();
                    if (freeStyleLReadModel.DataSet != null)
                    {
                        dataSet = freeStyleLReadModel.DataSet;
                    }
                }
                else
                {
                    var freeStyleRReadModel = GetCurrentTest<IFreeStyleReadModel<FreeStyleRId>>();
                    if (freeStyleRReadModel.DataSet != null)
                    {
                        dataSet = freeStyleRReadModel.DataSet;
                    }
                }
            }

            // Real values replace the defaults, with the battery and coupler enums translated to
            // display text.
            if (dataSet != null)
            {
                UpdateInstrumenDetails(
                    dataSet.HearingInstrumentData.TypeName,
                    dataSet.HearingInstrumentData.SerialNo,
                    _batteryEnumResourceProvider.GetString(dataSet.Battery),
                    _couplerEnumResourceProvider.GetString(dataSet.CouplerType),
                    dataSet.HitBoxSerialNumber,
                    dataSet.HitBoxCouplerMicSerialNumber);
            }

            // FreeStyle tests always blank the coupler cell, overriding both the default text and
            // any data value. Empty still counts as no content in the visibility check.
            if (this.TestType == HitTestTypes.FreeStyle)
            {
                AuricalHitCoupler = string.Empty;
            }
            // Visibility is recomputed after every data refresh, since HideElement depends on the
            // values just written.
            EnsureElementConditionalVisibility();
        }

        private void UpdateInstrumenDetails(string type, string serialNo, string battery, string coupler, string hitSrNo, string micSrNo)
        {
            InstrumentType = type;
            InstrumentSerialNo = serialNo;
            InstrumentBattery = battery;
            AuricalHitCoupler = coupler;
            AuricalHitSerialNo = hitSrNo;
            AuricalHitCouplerMicSerialNo = micSrNo;
        }

        /// <summary>
        /// Maps the current TestType and EarState to the cached controller's current test data and
        /// casts it through object to T. It returns default(T), which is null for the interface
        /// types used, when no combination matches or the controller was never resolved. The caller
        /// must ask for the T that fits that combination.
        /// </summary>
        private T GetCurrentTest<T>()
        {
            T currentTest = default(T);

            if (this.TestType == HitTestTypes.Standard && this.EarState == Ear.Left)
            {
                currentTest = (T) (object) _leftController?.CurrentStandardTestData;
            }
            else if (this.TestType == HitTestTypes.Standard && this.EarState == Ear.Right)
            {
                currentTest = (T) (object) _rightController?.CurrentStandardTestData;
            }
            else if (this.TestType == HitTestTypes.FreeStyle && this.EarState == Ear.Left)
            {
                currentTest = (T) (object) _leftFreeStyleController?.CurrentFreeStyleTestData;
            }
            else if (this.TestType == HitTestTypes.FreeStyle && this.EarState == Ear.Right)
            {
                currentTest = (T) (object) _rightFreeStyleController?.CurrentFreeStyleTestData;
            }

            return currentTest;
        }

        /// <summary>
        /// Hides the element only in print mode with ShowIfContent set and when all six fields are
        /// empty or equal to their default text. Battery and coupler are trimmed before comparing.
        /// For example, a FreeStyle element with no data set has an empty coupler and defaults
        /// elsewhere, so it is hidden. In design mode it is always shown.
        /// </summary>
        private void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = IsEmptyOrDefault(InstrumentType, Lang.DefaultHearingInstrumentType())
                              && IsEmptyOrDefault(InstrumentSerialNo, Lang.DefaultHearingInstrumentSrNo())
                              && IsEmptyOrDefault(InstrumentBattery.Trim(), Lang.DefaultHearingInstrumentBattery())
                              && IsEmptyOrDefault(AuricalHitCoupler.Trim(), Lang.DefaultAuricalHitCouplerUsed())
                              && IsEmptyOrDefault(AuricalHitSerialNo, Lang.DefaultAuricalHitSrNo())
                              && IsEmptyOrDefault(AuricalHitCouplerMicSerialNo, Lang.DefaultAuricalHitCouplerMicSrNo());
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// True for null, for an empty string, or for an exact match with the localized default;
        /// whitespace-only values count only if the caller trims them.
        /// </summary>
        private bool IsEmptyOrDefault(string value, string defaultValue)
        {
            return String.IsNullOrEmpty(value) || value == defaultValue;
        }

        /// <summary>
        /// Localized texts come from the resource set named after this class's full name, loaded
        /// from this assembly.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Hit.HitPresentation.ViewModel.MeasurementComponentsTable.MeasurementComponentsTableViewModel",
                typeof(MeasurementComponentsTableViewModel).Assembly);

            public static string DisplayName() => GetText("DisplayName");

            public static string DefaultHearingInstrumentType() => GetText("DefaultHearingInstrumentType");

            public static string DefaultHearingInstrumentSrNo() => GetText("DefaultHearingInstrumentSrNo");

            public static string DefaultHearingInstrumentBattery() => GetText("DefaultHearingInstrumentBattery");

            public static string DefaultAuricalHitCouplerUsed() => GetText("DefaultAuricalHitCouplerUsed");

            public static string DefaultAuricalHitSrNo() => GetText("DefaultAuricalHitSrNo");

            public static string DefaultAuricalHitCouplerMicSrNo() => GetText("DefaultAuricalHitCouplerMicSrNo");

            /// <summary>
            /// A missing key raises InvalidOperationException instead of returning null, so a gap
            /// in the resources shows up at first use rather than as a blank cell.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException($"Could not find string resource with key: {key}");
                }
                return text;
            }
        }
    }
}
