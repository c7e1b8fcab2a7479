using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph
{
    /// <summary>
    ///     This class provides the functionality to DPIO Graph Report element to get the List of Report Element Definition
    /// </summary>
    internal abstract class IDpIoReportElementSettingsProviderContract : IDpIoReportElementSettingsProvider
    {
        /// <summary>
        ///     This method is used to collect the report element settings required for the XAXis caption property
        /// </summary>
        /// <param name="settingKey">caption property name like as "XAXis"</param>
        public IReportElementSettingsEditorDefinition GetXAxisCaptionReportElementSetting(string settingKey)
        {
            // Every caller gets null here, so code reading the X axis caption setting through this
            // type has to handle a null definition.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the YAxis caption property
        /// </summary>
        /// <param name="settingKey">caption property name "YAxis"</param>
        public IReportElementSettingsEditorDefinition GetYAxisCaptionReportElementSetting(string settingKey)
        {
            // This returns null for any key, so the Y axis caption editor is absent whenever this
            // type serves the interface.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the ViewMode property
        /// </summary>
        /// <param name="settingKey">ViewMode property name "ViewMode"</param>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            // The view mode setting definition is null here, so a report element that builds its
            // editors from this provider gets no view mode editor.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the normative data selection property
        /// </summary>
        /// <param name="settingKey">Normative Datat Selection property name like as "NormativeDataSelection"</param>
        public IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(string settingKey)
        {
            // The normative data selection editor resolves to null regardless of the key passed
            // in.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the curve color property
        /// </summary>
        /// <param name="settingKey">Curve Color property name like "CurveColor"</param>
        /// <param name="curveId"> CurveId like "1","2","3"</param>
        public IReportElementSettingsEditorDefinition GetCurveColorElementSetting(string settingKey, int curveId)
        {
            // The curve id is ignored, so every curve gets the same null color setting, not a
            // per-curve definition.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the displayed Dp Type selection property
        /// </summary>
        /// <param name="settingKey">Displayed Dp Type selection property name like as "DisplayedDpType"</param>
        public IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey)
        {
            // The displayed DP type selection definition is null for every key.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the overlay selection properties
        /// </summary>
        /// <param name="normativeDataKey">Normative Data Key from IODPElementSettingDefinition</param>
        /// <param name="noiseFloorKey">Noise Floor Key from IODPElementSettingDefinition</param>
        /// <param name="oneStdDeviationKey">One Std Deviation Key from IODPElementSettingDefinition</param>
        /// <param name="twoStdDeviationKey">Two Std Deviation Key from IODPElementSettingDefinition</param>
        /// <param name="internalNoiseLvKey">Internal noise Level Key from IODPElementSettingDefinition</param>
        /// <param name="showHistoricData">Show Historic Data Key from IODpElementSettingDefinition</param>
        public IReportElementSettingsEditorDefinition GetOverlaySelectionElementSetting(string normativeDataKey,
            string noiseFloorKey, string oneStdDeviationKey, string twoStdDeviationKey, string internalNoiseLvKey,
            string showHistoricData)
        {
            // None of the six overlay keys are read, so the same null result comes back whichever
            // keys are passed.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the  curves drawing according to the
        ///     visibility properties
        /// </summary>
        /// <param name="curveVisibilityKey">Curves visibility key from IODPElementSettingDefinition</param>
        /// <param name="curve1Key">Curve1 Key from IODPElementSettingDefinition</param>
        /// <param name="curve2Key">Curve2 Key from IODPElementSettingDefinition</param>
        /// <param name="curve3Key">Curve3 Key from IODPElementSettingDefinition</param>
        public IReportElementSettingsEditorDefinition GetCurveVisibilityElementSetting(
            string curveVisibilityKey, string curve1Key, string curve2Key, string curve3Key, string curve4Key,
            string curve5Key, string curve6Key)
        {
            // The seven visibility keys are ignored, so the result does not vary with the curves
            // that are named.
            return null;
        }

        /// <summary>
        ///     This method is used to collect the report element settings required for the scale factor calculations
        /// </summary>
        /// <param name="graphSettingsKey">Graph Settings key from IODPElementSettingDefinition</param>
        /// <param name="dpoutputScaleMax">DPOuput Y Scale Max Key from IODPElementSettingDefinition</param>
        /// <param name="dpoutputScaleMin">DPOutput Y Scale Min Key form IODPElementSettingDefinition</param>
        /// <param name="inputScaleMax">Input X Scale Max Key form IODPElementSettingDefinition</param>
        /// <param name="inputScaleMin">Input X Scale Min Key form IODPElementSettingDefinition</param>
        public IReportElementSettingsEditorDefinition GetGraphSettingsElementSetting(string graphSettingsKey,
            string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax, string inputScaleMin)
        {
            // None of the four scale keys are read, so no scale limits reach the graph settings
            // editor from here.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default XAxis caption property
        /// </summary>
        public string GetDefaultXAxisCaption()
        {
            // The default X axis caption is null, so any caption fallback has to come from the
            // caller.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default YAxis caption property
        /// </summary>
        public string GetDefaultYAxisCaption()
        {
            // The default Y axis caption is null, so any caption fallback has to come from the
            // caller.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Normative Data property
        /// </summary>
        public string GetDefaultNormativeData()
        {
            // The default normative data name is null, so a selection initialised from it starts
            // with no value.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Normative related data
        /// </summary>
        public IDpIoNormativeData GetDefaultNormative()
        {
            // No normative data object is supplied, so callers that read curves or limits from it
            // must check for null first.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default ViewMode property
        /// </summary>
        public string GetDefaultViewMode()
        {
            // The default view mode is null, so any view mode default has to be chosen by the
            // caller.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default CurveColor property
        /// </summary>
        /// <param name="curveId">curveId like "1","2","3"</param>
        public string GetDefaultCurveColor(int curveId)
        {
            // The curve id has no effect, so all curves share a null default color.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Displayed Dp Type property
        /// </summary>
        public string GetDefaultDPType()
        {
            // The default displayed DP type is null, so any DP type default has to be chosen by
            // the caller.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Overlay Selection Data
        /// </summary>
        /// <param name="normativeDataKey">NormativeDataKey used to get the Normative Data.In our case it is "Normative Data"</param>
        /// <param name="noiseFloorKey">noiseFloorKey used to get the Noise Floor.In our case it is "Noise Floor</param>
        /// <param name="oneStdDeviationKey">OneStdDeviationKey used to get the One std Devaition. In our case it is "One Std Deviation" </param>
        /// <param name="twoStdDeviationKey">twoStdDeviationKey used to get the Two Std Devaition. In our case it is "Two Std Deviation"</param>
        /// <param name="internalNoiseLvKey">internalNoiseLvKey used to get the Internal Noise Level. In our case it is "Internal Noise Level"</param>
        /// <param name="showHistoricDataKey">ShowHistoricDataKey used to get the ShowHistoricData.In our case it is "showHistoricData" </param>
        public SettingEditorItem<bool>[] GetDefaultOverlaySelectionData(string normativeDataKey, string noiseFloorKey,
            string oneStdDeviationKey, string twoStdDeviationKey, string internalNoiseLvKey, string showHistoricDataKey)
        {
            // Callers get a null array, not an empty one, so looping over it without a null check
            // throws.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Curve Visibilty Data
        /// </summary>
        /// <param name="curve1Key">Curve1 used to get the DPOae L1 . In our case it is "DPOae L1"</param>
        /// <param name="curve2Key">Curve1 used to get the DPOae L2 . In our case it is "DPOae L2"</param>
        /// <param name="curve3Key">Curve1 used to get the DPIO L1 . In our case it is "DPIO L1"</param>
        /// <param name="curve4Key">Curve1 used to get the DPIO L2 . In our case it is "DPIO L2"</param>
        /// <param name="curve5Key">Curve1 used to get the DPIO L3 . In our case it is "DPIO L3"</param>
        /// <param name="curve6Key">Curve1 used to get the DPIO L4 . In our case it is "DPIO L4"</param>
        public SettingEditorItem<bool>[] GetDefaultCurveVisibiltyData(string curve1Key, string curve2Key, string curve3Key,
            string curve4Key, string curve5Key, string curve6Key)
        {
            // As with the overlay defaults, this is a null array, so enumerating it directly
            // throws.
            return null;
        }

        /// <summary>
        ///     This mehtod is used to get the default Graph Settings Data
        /// </summary>
        /// <param name="dpoutputScaleMax">DpoutputScaleMax used to get the DpOuput Scale Max. In our case it is "dpOutputYScaleMax"</param>
        /// <param name="dpoutputScaleMin">DpoutputScaleMin used to get the DpOuput Scale Min. In our case it is "dpOutputYScaleMin"</param>
        /// <param name="inputScaleMax"> inputscaleMax used to get the Input Scale Max. In our case it is "InputYScaleMax"</param>
        /// <param name="inputScaleMin"> inputscaleMin used to get the Input Scale Min. In our case it is "InputYScaleMin"</param>
        public SettingEditorItem<int>[] GetDefaultGraphSettingsData(string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax,
            string inputScaleMin)
        {
            // The integer scale defaults come back as a null array, so no minimum or maximum
            // values can be read from it.
            return null;
        }

    }
}
