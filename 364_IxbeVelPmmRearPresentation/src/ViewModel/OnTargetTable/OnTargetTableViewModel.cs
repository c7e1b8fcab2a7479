/*
 * Builds a five-row table for one ear. Each row gives, at nine fixed frequencies, how far a
 * measured curve lies from its target curve. The constructor subscribes to messenger events and
 * reads the rear configuration and header background. Initialize or SettingsUpdated then stores
 * the element settings, parses them, and calls UpdateData, which replaces the whole row collection
 * and recomputes visibility. Current-data events rebuild the table only for the displayed ear and
 * its own controller. Fitting-mode and curve-colour events act only when UseWyswygSettings is set.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Media;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.CommonPresentation.Interface;
    using IxbeVel.Pmm.CommonPresentation.Utility;
    using IxbeVel.Pmm.CommonPresentation.ViewModel;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;    
    using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
    using IxbeVel.Pmm.RearConfigurationModel.Interface;
    using IxbeVel.Pmm.RearModel.Interface;  
    using IxbeVel.Pmm.RearPresentation.Interface;       
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

    [GenerateLangText("Name", "OnTarget Table")]
    [RegisterType(typeof(IOnTargetTableViewModel))]
    [RegisterResource("ViewModel\\OnTargetTable\\Resources.xaml")]
    public class OnTargetTableViewModel : RemElementViewModelBase, IOnTargetTableViewModel, IReportElement, IHandleDesignModeReportElement
    {
        private readonly ICurrentRearController<RearLId> _currentRearLeftController;
        private readonly ICurrentRearController<RearRId> _currentRearRightController;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Turns an Ear value into its localised text, which ParseSettings appends to the header.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(AidedResponseResources));
        /// <summary>
        /// Assigned only by SettingsUpdated, and every Parse method reads it. Initialize must
        /// therefore run before parsed values mean anything.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Read once in the constructor. The as-cast yields null for any other configuration type,
        /// and the later readers guard that with ?. so they fall back to the element's own
        /// settings.
        /// </summary>
        private IRearConfiguration _rearConfiguration;
        
        /// <summary>
        /// Keys into the element settings, read by ParseSettings, ParseFittingMode and
        /// ParseCurveColorSettings.
        /// </summary>
        public const string REAR_VIEWMODE_KEY = "OnTargetTableViewMode";
        public const string REAR_FITTINGMODE_KEY = "OnTargetTableFittingMode";
        public static string REAR_GRAPH_EAR_SETTING_KEY = "OnTargetTableEar";
        public const string SHOW_IF_CONTENT_KEY = "ShowIfCOntentKey";        
        public const string OnTarget_CURVE1_COLOR_SETTING_KEY = "OnTargetCurve1Color";
        public const string OnTarget_CURVE2_COLOR_SETTING_KEY = "OnTargetCurve2Color";
        public const string OnTarget_CURVE3_COLOR_SETTING_KEY = "OnTargetCurve3Color";
        public const string OnTarget_CURVE4_COLOR_SETTING_KEY = "OnTargetCurve4Color";
        public const string OnTarget_CURVE5_COLOR_SETTING_KEY = "OnTargetCurve5Color";
        /// <summary>
        /// Row labels are this prefix plus a one-based number, so CurveId 0 is labelled "OnTarget
        /// 1".
        /// </summary>
        private const string TARGET_HEADER = "OnTarget ";
        /// <summary>
        /// Indexed by CurveId cast to Curves. It is set in ParseCurveColorSettings, so parsing must
        /// come before UpdateData colours any computed row.
        /// </summary>
        private ICurveColors _curveColors;
        public string HeaderText
        {
            get
            {
                return this.GetValue<string>();
            }

            private set
            {
                this.SetValue(value);
            }
        }

        public Guid InstanceId { get; private set; }        

        /// <summary>
        /// Fixed size bounds for the element: at least 200 by 160, with a default size of 450 by
        /// 180.
        /// </summary>
        public double MinWidth
        {
            get { return 200; }
        }

        public double MinHeight
        {
            get { return 160; }
        }

        public double OriginalWidth
        {
            get { return 450; }
        }

        public double OriginalHeight
        {
            get { return 180; }
        }

        public string DisplayName
        {
            get
            {
                return OnTargetTableViewModel.Lang.Name();
            }
        }

        public ObservableCollection<TargetTableDataRowItem> TargetTableDataCollection
        {
            get
            {
                return this.GetValue<ObservableCollection<TargetTableDataRowItem>>();
            }

            set
            {
                this.SetValue(value);
            }
        }

        /// <summary>
        /// The table collection stays unset until Initialize, because no settings are known here.
        /// </summary>
        public OnTargetTableViewModel(
            ICurrentRearController<RearLId> currentRearControllerLeftLeft,
            ICurrentRearController<RearRId> currentRearControllerRight,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IMessenger messenger,
            ILogger logger)
            : base(configurationRepository, logger)
        {            
            this._currentRearLeftController = currentRearControllerLeftLeft;
            this._currentRearRightController = currentRearControllerRight;
            this._messenger = messenger;
            this.InstanceId = Guid.NewGuid();
            // Both ears' events reach this instance. The handlers drop the ones for the ear not
            // shown or for another controller.
            this._messenger.Register<CurrentRearChangedEvent<RearLId>>(this, this.HandleLeftDataChangedEvent);            
            this._messenger.Register<CurrentRearChangedEvent<RearRId>>(this, this.HandleRightDataChangedEvent);        
            this._messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, this.FittingModeChanged);
            this._messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, this.CurveColorChangedEvent);
            // Loaded before any settings are parsed, so ParseSettings can read FittingMode and
            // CurveColors from it.
            this.InitalizeRearConfiguration();
            this.ReadGlobalConfiguration();            
        }

        public SolidColorBrush HeaderBackground
        {
            get
            {
                return this.GetValue<SolidColorBrush>("HeaderBackground");
            }

            private set
            {
                this.SetValue(value);
            }
        }

        /// <summary>
        /// HeaderBackground stays unset when no global configuration exists.
        /// </summary>
        private void ReadGlobalConfiguration()
        {
            if (GlobalConfiguration != null)
            {
                this.HeaderBackground = new SolidColorBrush(this.GlobalConfiguration.ReportElement.HeaderBackground);
            }
        }

        private void InitalizeRearConfiguration()
        {
            this._rearConfiguration = this.ConfigurationRepository.GetConfiguration(RearConfigurationId.UniqueId) as IRearConfiguration;
        }

        /// <summary>
        /// With UseWyswygSettings on, the event's fitting mode overrides the stored setting (see
        /// ParseFittingMode) and the table is rebuilt. Otherwise the event is ignored.
        /// </summary>
        private void FittingModeChanged(FittingModeUpdatedEvent<RearConfigurationId> obj)
        {
            if (!this.UseWyswygSettings)
            {
                return;
            }

            this.ParseFittingMode(obj.FittingMode);
            this.UpdateData();
        }

        /// <summary>
        /// Rebuilds only while the right ear is shown and the event comes from the injected right
        /// controller. Events from other controllers leave the table unchanged.
        /// </summary>
        private void HandleRightDataChangedEvent(CurrentRearChangedEvent<RearRId> obj)
        {
            if (this.EarState == Ear.RIGHT && obj.ControllerId == this._currentRearRightController.ControllerId)
            {
                this.UpdateData();
            }            
        }

        private void HandleLeftDataChangedEvent(CurrentRearChangedEvent<RearLId> obj)
        {
            if (this.EarState == Ear.LEFT && obj.ControllerId == this._currentRearLeftController.ControllerId)
            {
                this.UpdateData();
            }                     
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            this.SettingsUpdated(settings);
        }

        /// <summary>
        /// Initialize uses the same path: store the settings, parse them, then rebuild. Parsing
        /// must precede UpdateData because the rebuild reads EarState, ResponseType,
        /// CurrentFittingMode and _curveColors.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            this._settings = settings;
            this.ParseSettings();
            this.UpdateData();
        }

        protected override void ParseSettings()
        {
            // The ear is parsed first because the header text below depends on it.
            this.EarState = PmmExtensions.ParseEnumSetting<Ear>(REAR_GRAPH_EAR_SETTING_KEY, this._settings);
            this.ResponseType = PmmExtensions.ParseEnumSetting<ViewModes>(REAR_VIEWMODE_KEY, this._settings);
            this.ShowIfContent = PmmExtensions.GetBoolSettingValue(SHOW_IF_CONTENT_KEY, this._settings);
            // Any ear value other than LEFT gets the right-ear label.
            this.HeaderText = string.Format("{0} {1}", OnTargetTableViewModel.Lang.Name(), this.EarState == Ear.LEFT ? this._earResourceProvider.GetString(Ear.LEFT) : this._earResourceProvider.GetString(Ear.RIGHT));
            // With no rear configuration this passes null, so the stored fitting-mode setting is
            // used.
            this.ParseFittingMode(this._rearConfiguration?.FittingMode);
            this.ParseCurveColorSettings();
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // The fitting mode given is used only when UseWyswygSettings is on and it has a value.
            // In every other case the stored REAR_FITTINGMODE_KEY setting applies.
            this.CurrentFittingMode = this.UseWyswygSettings && fittingMode.HasValue ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>(REAR_FITTINGMODE_KEY, this._settings);
        }

        /// <summary>
        /// A new collection replaces the old one instead of being mutated, so the property setter
        /// sees the change. Visibility is then recomputed from the new rows.
        /// </summary>
        protected override void UpdateData()
        {
            var collection = this.AddTargetTableDataValues();
            this.TargetTableDataCollection = new ObservableCollection<TargetTableDataRowItem>(collection);
            this.EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// The element is hidden only when ShowIfContent is set, the view is in print mode, and
        /// every row reports IsEmpty. In every other case it stays shown.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (this.ShowIfContent && this.IsPrintMode)
            {
                this.HideElement = !this.TargetTableDataCollection.Any(rowItem => !rowItem.IsEmpty());
            }
            else
            {
                this.HideElement = false;
            }
        }

        private List<TargetTableDataRowItem> InitializeTargetTableDataRowItems()
        {         
            // Exactly five placeholder rows, with indexes 0 to 4 matching CurveId. Each slot keeps
            // its label even when no measurement fills it.
            return new List<TargetTableDataRowItem>
                       {
                           new TargetTableDataRowItem(TARGET_HEADER + 1, 0),
                           new TargetTableDataRowItem(TARGET_HEADER + 2, 1),
                           new TargetTableDataRowItem(TARGET_HEADER + 3, 2),
                           new TargetTableDataRowItem(TARGET_HEADER + 4, 3),
                           new TargetTableDataRowItem(TARGET_HEADER + 5, 4)
                       };
        }

        /// <summary>
        /// Starts from the placeholders and overwrites slot CurveId with a computed row for each
        /// measurement in the current fitting mode. With no current test, the five placeholders are
        /// returned. CurveId must lie in 0..4 to index a slot. When two measurements share a
        /// CurveId, the later one wins.
        /// </summary>
        private List<TargetTableDataRowItem> AddTargetTableDataValues()
        {
            var targetTableRows = this.InitializeTargetTableDataRowItems();
            var currentRearTest = this.GetCurrentRearTest();
            if (currentRearTest == null)
            {
                return targetTableRows;
            }
            foreach (var rearMeasurement in currentRearTest.Measurements.Where(x => x.Conditions.FittingMode == this.CurrentFittingMode))
            {
                TargetTableDataRowItem targetTableDataRowItem = null;
                // AR compares Curve without subtracting input, AG compares Curve with input
                // subtracted, and IG uses ReirCurve with input subtracted. Any other mode leaves
                // the row null, so the placeholder stays.
                switch (this.ResponseType)
                {
                    case ViewModes.AR:
                        targetTableDataRowItem = this.GetTargetTableData(rearMeasurement.ArTargetCurve, rearMeasurement.Curve, rearMeasurement.CurveId, true);
                        break;
                    case ViewModes.AG:
                        targetTableDataRowItem = this.GetTargetTableData(rearMeasurement.AgTargetCurve, rearMeasurement.Curve, rearMeasurement.CurveId, false);
                        break;
                    case ViewModes.IG:
                        targetTableDataRowItem = this.GetTargetTableData(rearMeasurement.IgTargetCurve, rearMeasurement.ReirCurve, rearMeasurement.CurveId, false);
                        break;
                }
                // Null means the target curve was missing or empty, so that slot keeps its
                // placeholder.
                if (targetTableDataRowItem != null)
                {
                    this.UpdateCurveColors(rearMeasurement.CurveId, targetTableDataRowItem);
                    targetTableRows[rearMeasurement.CurveId] = targetTableDataRowItem;
                }
            }
            return targetTableRows;
        }

        /// <summary>
        /// The fill brush comes from the colour for this curve index. The label brush is black when
        /// the colour's perceived brightness is above 170 and white otherwise, so a brightness of
        /// exactly 170 gives white text.
        /// </summary>
        private void UpdateCurveColors(int curveColorIndex, TargetTableDataRowItem targetTableDataRowItem)
        {
            targetTableDataRowItem.CurveColor = new SolidColorBrush(this._curveColors[(Curves)curveColorIndex]);
                        var brightness = this._curveColors[(Curves)curveColorIndex].GetPerceivedBrightness();
            targetTableDataRowItem.RowHeaderColor = brightness > 170 ? new SolidColorBrush(Colors.Black) : new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Picks the controller that matches the displayed ear. Returns null when the ear is
        /// neither LEFT nor RIGHT, or when that controller or its current data is missing.
        /// </summary>
        private RearTest GetCurrentRearTest()
        {
            if (this.EarState == Ear.LEFT && this._currentRearLeftController != null && this._currentRearLeftController.CurrentRearData != null)
            {
                return this._currentRearLeftController.CurrentRearData;
            }

            if (this.EarState == Ear.RIGHT && this._currentRearRightController != null && this._currentRearRightController.CurrentRearData != null)
            {
                return this._currentRearRightController.CurrentRearData;
            }

            return null;
        }

        /// <summary>
        /// Produces one row of nine deviations, at 250, 500, 750, 1000, 1500, 2000, 3000, 4000 and
        /// 6000. The row is labelled with CurveId + 1.
        /// </summary>
        private TargetTableDataRowItem GetTargetTableData(
            IEnumerable<TargetCurvePoint> targetCurves, 
            IEnumerable<MeasurementPoint> curvePoints,
            int curveID,
            bool responseResult)
        {            
            // A null sequence gives null, which ?? turns into true. An empty sequence gives
            // !false, which is also true. Only a non-empty target skips this return.
            if (!targetCurves?.Any() ?? true)
            {
                return null;
            }

            var target250 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 250, responseResult);
            var target500 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 500, responseResult);
            var target750 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 750, responseResult);
            var target1000 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 1000, responseResult);
            var target1500 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 1500, responseResult);
            var target2000 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 2000, responseResult);
            var target3000 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 3000, responseResult);
            var target4000 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 4000, responseResult);
            var target6000 = this.CalculateTargetValueForFreq(targetCurves, curvePoints, 6000, responseResult);

            return new TargetTableDataRowItem(TARGET_HEADER + (curveID + 1), curveID, target250, target500, target750, target1000, target1500, target2000, target3000, target4000, target6000);
        }

        /// <summary>
        /// Like FittingModeChanged, this acts only with UseWyswygSettings on. It then re-reads the
        /// colours and rebuilds.
        /// </summary>
        private void CurveColorChangedEvent(CurveColorChangedEvent<RearConfigurationId> obj)
        {
            if (!this.UseWyswygSettings)
            {
                return;
            }

            this.ParseCurveColorSettings();
            this.UpdateData();
        }

        /// <summary>
        /// Reads five hex colours from the element settings. It then leaves
        /// PmmConfiguration.GetPreferredValue to choose between those and the configuration's
        /// colours, based on UseWyswygSettings.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            var curve1 = this._settings.GetColorSetting(OnTarget_CURVE1_COLOR_SETTING_KEY);
            var curve2 = this._settings.GetColorSetting(OnTarget_CURVE2_COLOR_SETTING_KEY);
            var curve3 = this._settings.GetColorSetting(OnTarget_CURVE3_COLOR_SETTING_KEY);
            var curve4 = this._settings.GetColorSetting(OnTarget_CURVE4_COLOR_SETTING_KEY);
            var curve5 = this._settings.GetColorSetting(OnTarget_CURVE5_COLOR_SETTING_KEY);

            var curveColors = new CurveColors
            {
                    { Curves.Curve1, curve1.GetColorFromHexValue() },
                    { Curves.Curve2, curve2.GetColorFromHexValue() },
                    { Curves.Curve3, curve3.GetColorFromHexValue() },
                    { Curves.Curve4, curve4.GetColorFromHexValue() },
                    { Curves.Curve5, curve5.GetColorFromHexValue() },
            };
            this._curveColors = PmmConfiguration.GetPreferredValue<ICurveColors>(this._rearConfiguration?.CurveColors, curveColors, this.UseWyswygSettings);
        }

        /// <summary>
        /// Uses an exact target point at the frequency when one exists, and otherwise interpolates
        /// the target curve. The measured output and input are found the same way. The result is
        /// round(output - input) minus round(target), with halves rounded away from zero. For
        /// example, output 65.4, input 40 and target 25.6 give 25 - 26 = -1. In AR mode input is 0,
        /// giving 65 - 26 = 39.
        /// </summary>
        private double CalculateTargetValueForFreq(IEnumerable<TargetCurvePoint> targetCurves, IEnumerable<MeasurementPoint> curvePoints, int targetFrequency, bool responseResult)
        {
            double targetValue = 0;
            double output = 0;
            double input = 0;
            
            var targetPoint = targetCurves.FirstOrDefault(x => x.TargetFreq == targetFrequency);
            if (targetPoint != null)
            {
                targetValue = targetPoint.TargetValue;
            }
            else
            {
                targetValue = ((double)targetFrequency).Interpolate(targetCurves.ToCurvePoint());
            }

            // The frequency must equal the integer exactly. Any other point value goes through
            // interpolation.
            var point = curvePoints.FirstOrDefault(x => x.Frequency == targetFrequency);
            if (point != null)
            {
                output = point.Output;
                input = point.Input;
            }
            else
            {
                output = ((double)targetFrequency).Interpolate(curvePoints.ToCurvePoint());
                input = ((double)targetFrequency).Interpolate(curvePoints.ToInputCurvePoint());
            }

            // AR does not take into account input levels
            if (responseResult)
            {
                input = 0;
            }

            return Math.Round(output - input, MidpointRounding.AwayFromZero) - Math.Round(targetValue, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Looks up the display name in the embedded resources.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                // A missing "Name" entry throws InvalidOperationException, so DisplayName and
                // ParseSettings fail instead of showing null.
                var text = _rm.GetString("Name");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }

                return text;
            }

            /// <summary>
            /// The base name must match the embedded resource name exactly, or every lookup returns
            /// null and Name throws.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable.OnTargetTableViewModel", typeof(OnTargetTableViewModel).Assembly);
        }
    }
}
