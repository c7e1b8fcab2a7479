/*
 * Builds the report-builder editor definitions for the DP I/O graph's settings and supplies the
 * default values those editors start from. Each public Get...Setting method asks an injected
 * object factory for a fresh editor of the right kind (string, string-as-enum, color, bool or
 * int). It then fills that editor through Initialize with a key or item array, a localized title
 * and description, and a default value or option list, and returns it. Several editors take their
 * default from the same GetDefault... helper that callers can also use on its own. Normative-data
 * options come from the injected provider at call time, while the ear, DP and overlay lists are
 * fixed in code. Every caption is read by key through the nested Lang class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.Interface;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph
{


    // Each key that the Lang methods below read appears in these attributes with an English text.
    // For example, DefaultXAxisCaption is paired with "DP I/O" and DefaultYAxisCaption with empty
    // text.
    [RegisterType(typeof(IDpIoReportElementSettingsProvider))]
    [GenerateLangText("DefaultYAxisCaption", "")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis Caption")]
    [GenerateLangText("YAxisCaptionSetting_Description", "The caption to show next to the Y-axis, leaving it empty will remove the caption.")]
    [GenerateLangText("DefaultXAxisCaption", "DP I/O")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis Caption")]
    [GenerateLangText("XAxisCaptionSetting_Description", "The caption to show next to the X-axis, leaving it empty will remove the caption.")]
    [GenerateLangText("DpTableViewModeStateDisplayName", "Ear")]
    [GenerateLangText("DpTableViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("LeftEarCaption", "Left")]
    [GenerateLangText("RightEarCaption", "Right")]
    [GenerateLangText("DPTypeDisplayName", "Displayed DP")]
    [GenerateLangText("DPTypeDescription", "Show either the DP1(2F1 - F2) or the DP2(2F2 - F1) results in the DP-gram.")]
    [GenerateLangText("DpType1Caption", "DP1")]
    [GenerateLangText("DpType2Caption", "DP2")]
    [GenerateLangText("NormativeDataSelectionDisplayName", "Normative Data Selection")]
    [GenerateLangText("NormativeDataSelectionDescription", "Defines a normative data set.")]
    [GenerateLangText("OverLaySelectionDisplayName", "Overlay Selection")]
    [GenerateLangText("OverLaySelectionDescription", "Defines the overlay selection.")]
    [GenerateLangText("OverLaySelection_NormativeData", "Normative Data")]
    [GenerateLangText("OverLaySelection_NoiseFloor", "Noise Floor")]
    [GenerateLangText("OverLaySelection_OneStdDeviation", "One Standard Deviation")]
    [GenerateLangText("OverLaySelection_TwoStdDeviation", "Two Standard Deviation")]
    [GenerateLangText("OverLaySelection_InternalNoiseLevel", "Internal Noise Level")]
    [GenerateLangText("OverlaySelection_HistoricData", "Compare Data")]



    [GenerateLangText("CurveVisibility_DisplayName", "Ear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve1Color_Description", "Change the color that is used for curve 1.")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve2Color_Description", "Change the color that is used for curve 2.")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve3Color_Description", "Change the color that is used for curve 3.")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve4Color_Description", "Change the color that is used for curve 4.")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve5Color_Description", "Change the color that is used for curve 5.")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("Curve6Color_Description", "Change the color that is used for curve 6.")]
    [GenerateLangText("GraphSettings_DisplayName", "Graph Settings")]
    [GenerateLangText("GraphSettings_Description", "Defines the graph settings.")]
    [GenerateLangText("GraphSettings_DpOutputScaleMax", "DP Output-Scale Maximum")]
    [GenerateLangText("GraphSettings_DpOutputScaleMin", "DP Output-Scale Minimum")]
    [GenerateLangText("GraphSettings_InputScaleMax", "Input-Scale Maximum")]
    [GenerateLangText("GraphSettings_InputScaleMin", "Input-Scale Minimum")]




    public class DpIoReportElementSettingsProvider : IDpIoReportElementSettingsProvider, IGlobalSingletonDependency
    {
        // Asked once per axis-caption call for a string editor, which is then initialized and
        // handed back to the caller.
        private readonly IObjectFactory<IStringSettingEditorDefinition> _stringEditorDefinitionFactory;
        
        // Source of the three choice-list editors: ear, normative data and displayed DP. Their
        // Initialize calls do not all take the same argument list.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;

        // Supplies the six curve color editors. GetCurveColorElementSetting asks for an instance
        // before it checks the curve id.
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        // Queried at call time for the normative-data sets. Its list may be null or empty, and
        // each reader in this class checks for both before it touches an entry.
        private readonly IDpIoNormativeDataProvider _normativeDataProvider;
        // Bool editors for the overlay and curve-visibility groups. These carry a key on each item
        // rather than one setting key for the editor.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        // Int editor for the four graph scale values. Like the bool editors, it is initialized
        // with an item array instead of a single key.
        private readonly IObjectFactory<IIntSettingEditorDefinition> _intSettingEditorDefinitionFactory;
        // Takes all six collaborators from the caller. The parameter order differs from the field
        // order, so the assignments below match by name, not position. No argument is checked for
        // null; a null one surfaces only when the first method using it runs.
        public DpIoReportElementSettingsProvider(IObjectFactory<IStringSettingEditorDefinition> stringSettingFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IDpIoNormativeDataProvider normativeDataProvider,
            IObjectFactory<IIntSettingEditorDefinition> intSettingEditorDefinitionFactory)
        {

            this._stringEditorDefinitionFactory = stringSettingFactory;
            this._normativeDataProvider = normativeDataProvider;
            this._enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            this._colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            this._intSettingEditorDefinitionFactory = intSettingEditorDefinitionFactory;
            this._boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;

        }

        // Returns a free-text editor for the X-axis caption. Its starting value is the
        // DefaultXAxisCaption resource, the same text GetDefaultXAxisCaption returns.
        public IReportElementSettingsEditorDefinition GetXAxisCaptionReportElementSetting(string settingKey)
        {
            // A new editor is requested from the factory on each call and fully configured before
            // this method returns it.
            var editorDefinition = _stringEditorDefinitionFactory.CreateInstance();
            // Arguments go in the order key, display name, description, default text.
            editorDefinition.Initialize(settingKey, Lang.XAxisCaptionSetting_DisplayName(),
                Lang.XAxisCaptionSetting_Description(), Lang.DefaultXAxisCaption());
            return editorDefinition;
        }

        // Mirrors the X-axis method with the Y-axis resource keys. The attribute list declares
        // DefaultYAxisCaption with empty text, while the X caption has a text.
        public IReportElementSettingsEditorDefinition GetYAxisCaptionReportElementSetting(string settingKey)
        {
            var editorDefinition = _stringEditorDefinitionFactory.CreateInstance();
            editorDefinition.Initialize(settingKey, Lang.YAxisCaptionSetting_DisplayName(),
                Lang.YAxisCaptionSetting_Description(), Lang.DefaultYAxisCaption());
            return editorDefinition;
        }

        // Builds the ear chooser. The options are the LeftEar and RightEar enum names with
        // localized captions. The default pairs GetDefaultViewMode's key with the left-ear
        // caption, so it matches the first option.
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey) {
            string displayName = Lang.DpTableViewModeStateDisplayName();
            string description = Lang.DpTableViewModeDescription();
            List<EnumSettingValueVO> values = GetValidViewModeValues();
             var editorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // Unlike the normative-data and displayed-DP editors, this call passes no boolean
            // between the default value and the option array.
            editorDefinition.Initialize(settingKey, displayName, description, GetDefaultDpTableViewModeValue(),values.ToArray());
            return editorDefinition;
        }

        // Offers one choice per normative-data set the provider holds at this moment, each keyed
        // and captioned by its Name.
        public IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> values = GetValidNormativeDataValues();
            // Used when the provider has no sets: the literal "No data" becomes both key and
            // caption of the default, while the option array passed on is empty. With sets named A
            // and B, the default is A, the first option.
            string defaultValue = "No data";
            if (values.Count > 0)
            {
                // In case there is a value to take, take the first normative data displayed in the combobox
                defaultValue = values.First().ValueKey;
            }
            // The default is rebuilt from the key alone, so it carries the name as caption but not
            // the data object that each option entry holds.
            var editorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            editorDefinition.Initialize(settingKey, Lang.NormativeDataSelectionDisplayName(), Lang.NormativeDataSelectionDescription(),
                new EnumSettingValueVO(defaultValue, defaultValue),true, values.ToArray());
            return editorDefinition;
        }

        // Returns a color editor for one of the six curves. The caption pair is chosen by id, and
        // the starting color comes from GetDefaultCurveColor for the same id.
        public IReportElementSettingsEditorDefinition GetCurveColorElementSetting(string settingKey,int curveId)
        {
            // Created before the id is checked. For an invalid id this instance stays
            // uninitialized and is dropped when the exception below leaves the method.
            var editorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();

            // Valid ids run from 1 to 6. A new curve needs a case here and a matching case in
            // GetDefaultCurveColor; otherwise that method throws for the new id.
            switch (curveId) {
                // The cases differ only in which caption methods they call. The default color
                // always follows the same id, and the final argument is true in all six.
                case 1:
                    editorDefinition.Initialize(settingKey, Lang.Curve1_DisplayName(),
                                    Lang.Curve1Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;
                case 2:
                    editorDefinition.Initialize(settingKey, Lang.Curve2_DisplayName(),
                                    Lang.Curve2Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;
                case 3:
                    editorDefinition.Initialize(settingKey, Lang.Curve3_DisplayName(),
                                    Lang.Curve3Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;
                case 4:
                    editorDefinition.Initialize(settingKey, Lang.Curve4_DisplayName(),
                                    Lang.Curve4Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;
                case 5:
                    editorDefinition.Initialize(settingKey, Lang.Curve5_DisplayName(),
                                    Lang.Curve5Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;
                case 6:
                    editorDefinition.Initialize(settingKey, Lang.Curve6_DisplayName(),
                                    Lang.Curve6Color_Description(), GetDefaultCurveColor(curveId), true);
                    break;

                default:
                    // Any id outside 1 to 6, including 0 and negative values, ends here. The
                    // message matches the one GetDefaultCurveColor throws.
                    throw new ArgumentException("Invalid curve id.");
            }
            return editorDefinition;
        }

        // Lets the report choose which DP result the graph shows. The options are the Dp1 and Dp2
        // enum names with their localized captions.
        public IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey)
        {
            List<EnumSettingValueVO> values = GetValidDisplayedDpTypeValues();
            // Start as empty strings and are replaced by the first option when the list has
            // entries.
            string elementKey = string.Empty;
            string elementCaption = string.Empty;
            // The list built above always holds two entries. The default therefore becomes the Dp1
            // enum name paired with the DpType1Caption text.
            if(values.Count > 0)
            {
                elementKey = values.First().ValueKey;
                elementCaption = values.First().DisplayMember;
            }
            // Created only after the default is chosen, then given the key, title, description,
            // default, true and the two options.
            var editorDefinition = _enumSettingDefinitionFactory.CreateInstance();
            editorDefinition.Initialize(settingKey, Lang.DPTypeDisplayName(), Lang.DPTypeDescription(),
            new EnumSettingValueVO(elementKey, elementCaption), true, values.ToArray());
            return editorDefinition;
        }

        // Builds the overlay group: a single bool editor carrying six items, each with its own
        // caller-supplied key. The key arguments name the individual toggles, not the group.
        public IReportElementSettingsEditorDefinition GetOverlaySelectionElementSetting(string normativeDataKey, string noiseFloorKey,string oneStdDeviationKey,
                                                            string twoStdDeviationKey, string internalNoiseLvKey, string showHistoricDataKey)
        {
            var editorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            // No setting key goes to Initialize here; the item array supplies the keys. Normative
            // data and noise floor start on, and the other four start off.
            editorDefinition.Initialize(Lang.OverLaySelectionDisplayName(), Lang.OverLaySelectionDescription(),GetDefaultOverlaySelectionData(normativeDataKey,noiseFloorKey,oneStdDeviationKey,twoStdDeviationKey,internalNoiseLvKey, showHistoricDataKey));
            return editorDefinition;
        }

        // Builds the curve-visibility group from six per-curve keys. All six items start as true.
        public IReportElementSettingsEditorDefinition GetCurveVisibilityElementSetting(string curveVisibilityKey, string curve1Key, string curve2Key, string curve3Key, string curve4Key, string curve5Key, string curve6Key)
        {
            var editorDefinition = _boolSettingEditorDefinitionFactory.CreateInstance();
            // The item captions reuse the Curve1 to Curve6 display names that also title the color
            // editors, so both groups show the same curve labels.
            editorDefinition.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), GetDefaultCurveVisibiltyData(curve1Key,curve2Key,curve3Key,curve4Key,curve5Key,curve6Key));
            return editorDefinition;
        }

        // Builds one int editor holding the four scale values. As with the bool groups, the keys
        // travel on the items from GetDefaultGraphSettingsData.
        public IReportElementSettingsEditorDefinition GetGraphSettingsElementSetting(string graphSettingsKey, string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax, string inputScaleMin)
        {
            var editorDefinition = _intSettingEditorDefinitionFactory.CreateInstance();
            editorDefinition.Initialize(Lang.GraphSettings_DisplayName(), Lang.GraphSettings_Description(), GetDefaultGraphSettingsData(dpoutputScaleMax,dpoutputScaleMin,inputScaleMax,inputScaleMin));
            return editorDefinition;
        }

        // Returns the same resource text the X-axis editor starts from, for callers that need the
        // default without building an editor.
        public string GetDefaultXAxisCaption()
        {
            return Lang.DefaultXAxisCaption();
        }

        // Returns the resource text the Y-axis editor starts from.
        public string GetDefaultYAxisCaption()
        {
            return Lang.DefaultYAxisCaption();
        }

        // Returns the enum name of LeftEar. This is the key of the first view-mode option and of
        // the view-mode editor's default.
        public string GetDefaultViewMode() {
            return OaeViewMode.LeftEar.ToString();
        }

        // Gives the Name of the provider's first normative-data set, which is the entry the
        // selection editor defaults to when sets exist. With a null or empty list it returns
        // string.Empty.
        public string GetDefaultNormativeData()
        {
            // The provider is asked again for each check and again for the lookup. The result
            // assumes its list does not change between these calls.
            if(_normativeDataProvider.GetNormDataOptions() == null || _normativeDataProvider.GetNormDataOptions().Count<=0)
            {
                return string.Empty;
            }
            return  _normativeDataProvider.GetNormDataOptions()[0].Name;
        }

        // Resolves the default set itself. The same null-or-empty guard returns null; otherwise
        // the first set's Name is looked up through GetNormativeDataByName.
        public IDpIoNormativeData GetDefaultNormative()
        {
            if (_normativeDataProvider.GetNormDataOptions() == null || _normativeDataProvider.GetNormDataOptions().Count <= 0)
            {
                return null;
            }
            // Goes through the name rather than returning the first list entry, so the object
            // returned is whatever the provider maps that name to.
            return _normativeDataProvider.GetNormativeDataByName(GetDefaultNormativeData());
        }

        // Maps a curve id from 1 to 6 to its starting color as a #RRGGBB hex string. These are the
        // values the curve color editors are initialized with.
        public string GetDefaultCurveColor(int curveId)
        {
            switch (curveId) {
                case 1:
                    return "#9400D3";
                case 2:
                    return "#FF8C00";
                case 3:
                    return "#87CEFA";
                case 4:
                    return "#008000";
                case 5:
                    return "#FF69B4";
                case 6:
                    return "#FFFF00";
                default:
                    // Same range and message as GetCurveColorElementSetting, so both methods
                    // reject exactly the same ids.
                    throw new ArgumentException("Invalid curve id.");
            }
        }

        // Returns the localized DpType1Caption text, not the Dp1 enum name that the displayed-DP
        // editor uses as its key.
        public string GetDefaultDPType()
        {
            return Lang.DpType1Caption();
        }

        // Builds the six overlay toggles in a fixed order. Each item gets the caller's key, a
        // localized caption, a starting value, and a fourth argument that is true for all.
        // Normative data and noise floor start true; both deviation items, internal noise level
        // and compare data start false.
        public SettingEditorItem<bool>[] GetDefaultOverlaySelectionData(string normativeDataKey, string noiseFloorKey, string oneStdDeviationKey, string twoStdDeviationKey, string internalNoiseLvKey, string showHistoricDataKey)
        {
            return new SettingEditorItem<bool>[]
            {
                new SettingEditorItem<bool>(normativeDataKey,Lang.OverLaySelection_NormativeData(),true,true),
                new SettingEditorItem<bool>(noiseFloorKey,Lang.OverLaySelection_NoiseFloor(), true,true),
                new SettingEditorItem<bool>(oneStdDeviationKey,Lang.OverLaySelection_OneStdDeviation(),false,true),
                new SettingEditorItem<bool>(twoStdDeviationKey,Lang.OverLaySelection_TwoStdDeviation(),false,true),
                new SettingEditorItem<bool>(internalNoiseLvKey, Lang.OverLaySelection_InternalNoiseLevel(), false, true),
                new SettingEditorItem<bool>(showHistoricDataKey, Lang.OverlaySelection_HistoricData(), false, true)
            };
        }

        // Six curve toggles in curve-id order, each keyed by the caller and captioned with its
        // curve display name. All start true, and the fourth argument is true throughout.
        public SettingEditorItem<bool>[] GetDefaultCurveVisibiltyData(string curve1Key, string curve2Key, string curve3Key, string curve4Key, string curve5Key, string curve6Key)
        {
            return new SettingEditorItem<bool>[]
            {
                new SettingEditorItem<bool>(curve1Key,Lang.Curve1_DisplayName(),true,true),
                new SettingEditorItem<bool>(curve2Key,Lang.Curve2_DisplayName(), true,true),
                new SettingEditorItem<bool>(curve3Key,Lang.Curve3_DisplayName(),true,true),
                new SettingEditorItem<bool>(curve4Key,Lang.Curve4_DisplayName(),true,true),
                new SettingEditorItem<bool>(curve5Key, Lang.Curve5_DisplayName(), true, true),
                new SettingEditorItem<bool>(curve6Key, Lang.Curve6_DisplayName(), true, true)
            };
        }

        // Four int items, each with the caller's key, a caption, a default, true, and two trailing
        // numbers. Each default lies within its pair: output max 30 within 20 to 60, output min
        // -30 at the low end of -30 to 10, input max 75 within 40 to 80, and input min 35 within 0
        // to 40.
        public SettingEditorItem<int>[] GetDefaultGraphSettingsData(string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax, string inputScaleMin)
        {
            return new SettingEditorItem<int>[]
            {
                new SettingEditorItem<int>(dpoutputScaleMax,Lang.GraphSettings_DpOutputScaleMax(),30,true,20,60),
                new SettingEditorItem<int>(dpoutputScaleMin,Lang.GraphSettings_DpOutputScaleMin(), -30,true,-30,10),
                new SettingEditorItem<int>(inputScaleMax,Lang.GraphSettings_InputScaleMax(),75,true,40,80),
                new SettingEditorItem<int>(inputScaleMin,Lang.GraphSettings_InputScaleMin(), 35,true,0,40)
            };
        }

        // Fixed two-option list with the left ear first. The default built by
        // GetDefaultDpTableViewModeValue matches this first entry.
        private List<EnumSettingValueVO> GetValidViewModeValues()
        {

            return new List<EnumSettingValueVO>()
                        {
                            new EnumSettingValueVO(OaeViewMode.LeftEar.ToString(), Lang.LeftEarCaption()),
                            new EnumSettingValueVO(OaeViewMode.RightEar.ToString(), Lang.RightEarCaption())
                        };
        }

        /// <summary>
        /// There can be multiple normative-data entries.
        /// Grab them from the normative-data provider and convert them to a list.
        /// </summary>
        private List<EnumSettingValueVO> GetValidNormativeDataValues()
        {
            // Always returns a list, empty when the provider gives null or no sets, so callers can
            // test Count without a null check.
            List<EnumSettingValueVO> resultList = new List<EnumSettingValueVO>();
            List<IDpIoNormativeData> normativeData = _normativeDataProvider.GetNormDataOptions();
            if (normativeData != null && normativeData.Count > 0)
            {
                // Each set becomes one option whose key and caption are both its Name and whose
                // third argument is the set object. Two sets sharing a Name would give two options
                // with the same key.
                resultList.AddRange(normativeData.Select(t => new EnumSettingValueVO(t.Name, t.Name, t)));
            }
            return resultList;
        }


        // Takes the key from GetDefaultViewMode but hard-codes the left-ear caption. If the
        // default view mode changed, this caption would have to change with it.
        private EnumSettingValueVO GetDefaultDpTableViewModeValue()
        {
            return new EnumSettingValueVO(GetDefaultViewMode(), Lang.LeftEarCaption());
        }

        // Fixed list with Dp1 first. GetDisplayedDpElementSetting takes its default from this
        // first entry.
        private List<EnumSettingValueVO> GetValidDisplayedDpTypeValues()
        {
            return new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(DisplayDp.Dp1.ToString(),Lang.DpType1Caption()),
                new EnumSettingValueVO(DisplayDp.Dp2.ToString(), Lang.DpType2Caption())
            };
        }


        





		// Nested helper that reads each caption by key through _rm. Being private, it serves only
		// the provider's methods, and each method looks its text up again on every call.
		[ExcludeFromCodeCoverage]
        private static class Lang {
            //% "DefaultYAxisCaption"
            public static string DefaultYAxisCaption() {
                // GetString looks the key up for the current UI culture. A key with no entry
                // yields null, which the check below turns into an InvalidOperationException
                // naming the key; an entry with empty text is returned unchanged.
                string text = _rm.GetString("DefaultYAxisCaption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultYAxisCaption");
                }
                return text;
            }
            //% "YAxisCaptionSetting_DisplayName"
            public static string YAxisCaptionSetting_DisplayName() {
                string text = _rm.GetString("YAxisCaptionSetting_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_DisplayName");
                }
                return text;
            }
            //% "YAxisCaptionSetting_Description"
            public static string YAxisCaptionSetting_Description() {
                string text = _rm.GetString("YAxisCaptionSetting_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: YAxisCaptionSetting_Description");
                }
                return text;
            }
            //% "DefaultXAxisCaption"
            public static string DefaultXAxisCaption() {
                // Read by both the X-axis editor and GetDefaultXAxisCaption, so changing this
                // resource changes both.
                string text = _rm.GetString("DefaultXAxisCaption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultXAxisCaption");
                }
                return text;
            }
            //% "XAxisCaptionSetting_DisplayName"
            public static string XAxisCaptionSetting_DisplayName() {
                string text = _rm.GetString("XAxisCaptionSetting_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_DisplayName");
                }
                return text;
            }
            //% "XAxisCaptionSetting_Description"
            public static string XAxisCaptionSetting_Description() {
                string text = _rm.GetString("XAxisCaptionSetting_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: XAxisCaptionSetting_Description");
                }
                return text;
            }
            //% "DpTableViewModeStateDisplayName"
            public static string DpTableViewModeStateDisplayName() {
                string text = _rm.GetString("DpTableViewModeStateDisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DpTableViewModeStateDisplayName");
                }
                return text;
            }
            //% "DpTableViewModeDescription"
            public static string DpTableViewModeDescription() {
                string text = _rm.GetString("DpTableViewModeDescription");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DpTableViewModeDescription");
                }
                return text;
            }
            //% "LeftEarCaption"
            public static string LeftEarCaption() {
                // Used twice: as the caption of the first view-mode option and as the caption of
                // the view-mode default.
                string text = _rm.GetString("LeftEarCaption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: LeftEarCaption");
                }
                return text;
            }
            //% "RightEarCaption"
            public static string RightEarCaption() {
                string text = _rm.GetString("RightEarCaption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: RightEarCaption");
                }
                return text;
            }
            //% "DPTypeDisplayName"
            public static string DPTypeDisplayName() {
                string text = _rm.GetString("DPTypeDisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DPTypeDisplayName");
                }
                return text;
            }
            //% "DPTypeDescription"
            public static string DPTypeDescription() {
                string text = _rm.GetString("DPTypeDescription");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DPTypeDescription");
                }
                return text;
            }
            //% "DpType1Caption"
            public static string DpType1Caption() {
                // Feeds both the caption of the Dp1 option and the value GetDefaultDPType returns.
                string text = _rm.GetString("DpType1Caption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DpType1Caption");
                }
                return text;
            }
            //% "DpType2Caption"
            public static string DpType2Caption() {
                string text = _rm.GetString("DpType2Caption");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: DpType2Caption");
                }
                return text;
            }
            //% "NormativeDataSelectionDisplayName"
            public static string NormativeDataSelectionDisplayName() {
                string text = _rm.GetString("NormativeDataSelectionDisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: NormativeDataSelectionDisplayName");
                }
                return text;
            }
            //% "NormativeDataSelectionDescription"
            public static string NormativeDataSelectionDescription() {
                string text = _rm.GetString("NormativeDataSelectionDescription");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: NormativeDataSelectionDescription");
                }
                return text;
            }
            //% "OverLaySelectionDisplayName"
            public static string OverLaySelectionDisplayName() {
                string text = _rm.GetString("OverLaySelectionDisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelectionDisplayName");
                }
                return text;
            }
            //% "OverLaySelectionDescription"
            public static string OverLaySelectionDescription() {
                string text = _rm.GetString("OverLaySelectionDescription");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelectionDescription");
                }
                return text;
            }
            //% "OverLaySelection_NormativeData"
            public static string OverLaySelection_NormativeData() {
                // Caption of the first overlay item, which is one of the two overlay toggles that
                // start true.
                string text = _rm.GetString("OverLaySelection_NormativeData");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelection_NormativeData");
                }
                return text;
            }
            //% "OverLaySelection_NoiseFloor"
            public static string OverLaySelection_NoiseFloor() {
                string text = _rm.GetString("OverLaySelection_NoiseFloor");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelection_NoiseFloor");
                }
                return text;
            }
            //% "OverLaySelection_OneStdDeviation"
            public static string OverLaySelection_OneStdDeviation() {
                string text = _rm.GetString("OverLaySelection_OneStdDeviation");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelection_OneStdDeviation");
                }
                return text;
            }
            //% "OverLaySelection_TwoStdDeviation"
            public static string OverLaySelection_TwoStdDeviation() {
                string text = _rm.GetString("OverLaySelection_TwoStdDeviation");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelection_TwoStdDeviation");
                }
                return text;
            }
            //% "OverLaySelection_InternalNoiseLevel"
            public static string OverLaySelection_InternalNoiseLevel() {
                string text = _rm.GetString("OverLaySelection_InternalNoiseLevel");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverLaySelection_InternalNoiseLevel");
                }
                return text;
            }
            //% "OverlaySelection_HistoricData"
            public static string OverlaySelection_HistoricData()
            {
                string text = _rm.GetString("OverlaySelection_HistoricData");
                if (text == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: OverlaySelection_HistoricData");
                }
                return text;
            }
            //% "CurveVisibility_DisplayName"
            public static string CurveVisibility_DisplayName() {
                string text = _rm.GetString("CurveVisibility_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName");
                }
                return text;
            }
            //% "CurveVisibility_Description"
            public static string CurveVisibility_Description() {
                string text = _rm.GetString("CurveVisibility_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description");
                }
                return text;
            }
            //% "Curve1_DisplayName"
            public static string Curve1_DisplayName() {
                // Appears as the title of the curve 1 color editor and as the caption of the first
                // visibility item.
                string text = _rm.GetString("Curve1_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve1_DisplayName");
                }
                return text;
            }
            //% "Curve1Color_Description"
            public static string Curve1Color_Description() {
                string text = _rm.GetString("Curve1Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve1Color_Description");
                }
                return text;
            }
            //% "Curve2_DisplayName"
            public static string Curve2_DisplayName() {
                string text = _rm.GetString("Curve2_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve2_DisplayName");
                }
                return text;
            }
            //% "Curve2Color_Description"
            public static string Curve2Color_Description() {
                string text = _rm.GetString("Curve2Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve2Color_Description");
                }
                return text;
            }
            //% "Curve3_DisplayName"
            public static string Curve3_DisplayName() {
                string text = _rm.GetString("Curve3_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve3_DisplayName");
                }
                return text;
            }
            //% "Curve3Color_Description"
            public static string Curve3Color_Description() {
                string text = _rm.GetString("Curve3Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve3Color_Description");
                }
                return text;
            }
            //% "Curve4_DisplayName"
            public static string Curve4_DisplayName() {
                string text = _rm.GetString("Curve4_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve4_DisplayName");
                }
                return text;
            }
            //% "Curve4Color_Description"
            public static string Curve4Color_Description() {
                string text = _rm.GetString("Curve4Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve4Color_Description");
                }
                return text;
            }
            //% "Curve5_DisplayName"
            public static string Curve5_DisplayName() {
                string text = _rm.GetString("Curve5_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve5_DisplayName");
                }
                return text;
            }
            //% "Curve5Color_Description"
            public static string Curve5Color_Description() {
                string text = _rm.GetString("Curve5Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve5Color_Description");
                }
                return text;
            }
            //% "Curve6_DisplayName"
            public static string Curve6_DisplayName() {
                string text = _rm.GetString("Curve6_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve6_DisplayName");
                }
                return text;
            }
            //% "Curve6Color_Description"
            public static string Curve6Color_Description() {
                string text = _rm.GetString("Curve6Color_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve6Color_Description");
                }
                return text;
            }
            //% "GraphSettings_DisplayName"
            public static string GraphSettings_DisplayName() {
                string text = _rm.GetString("GraphSettings_DisplayName");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_DisplayName");
                }
                return text;
            }
            //% "GraphSettings_Description"
            public static string GraphSettings_Description() {
                string text = _rm.GetString("GraphSettings_Description");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_Description");
                }
                return text;
            }
            //% "GraphSettings_DpOutputScaleMax"
            public static string GraphSettings_DpOutputScaleMax() {
                // The four GraphSettings scale captions label the int items in this order: output
                // max, output min, input max, input min.
                string text = _rm.GetString("GraphSettings_DpOutputScaleMax");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_DpOutputScaleMax");
                }
                return text;
            }
            //% "GraphSettings_DpOutputScaleMin"
            public static string GraphSettings_DpOutputScaleMin() {
                string text = _rm.GetString("GraphSettings_DpOutputScaleMin");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_DpOutputScaleMin");
                }
                return text;
            }
            //% "GraphSettings_InputScaleMax"
            public static string GraphSettings_InputScaleMax() {
                string text = _rm.GetString("GraphSettings_InputScaleMax");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_InputScaleMax");
                }
                return text;
            }
            //% "GraphSettings_InputScaleMin"
            public static string GraphSettings_InputScaleMin() {
                string text = _rm.GetString("GraphSettings_InputScaleMin");
                if (text == null) {
                    throw new System.InvalidOperationException("Could not find string resource with key: GraphSettings_InputScaleMin");
                }
                return text;
            }


            /// <summary>
            /// Created once, before Lang is first used, from the resources embedded in the
            /// provider's assembly under the provider's full type name. If no resources exist under
            /// that name at all, GetString throws MissingManifestResourceException instead of
            /// returning null, so the null checks above do not cover that case.
            /// </summary>
            private static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager("IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph.DpIoReportElementSettingsProvider", typeof(DpIoReportElementSettingsProvider).Assembly);
        }
    }

}
