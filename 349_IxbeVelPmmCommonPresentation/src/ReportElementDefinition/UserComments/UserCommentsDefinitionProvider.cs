/*
 * Defines a "User Comments" report element for a report builder. It creates the element's view
 * model on request, supplies the element's default settings, and registers the editors a user
 * works with to change those settings. GetDefaultSettings and RegisterSettingsEditors describe the
 * same setting keys: EarState, TestType, FittingMode, the header text key, ShowIfContentKey, and
 * six curve colors and six curve visibilities. Editors come from injected factories and are filled
 * in by Initialize before they go to the registrator. All visible text goes through the nested
 * Lang class, which reads localized strings from an embedded resource and throws when a key is
 * missing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.ViewModel.UserComments;
using IxbeVel.Pmm.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.CommonPresentation.ReportElementDefinition.UserComments
{
    // Each GenerateLangText attribute pairs a resource key with English text, and the keys are the
    // strings the nested Lang methods pass to the resource manager. The class is also marked with
    // RegisterType for both IReportElementDefinitionProvider and IReportElementSettingsProvider.
    [GenerateLangText("DisplayName", "User Comments")]
    [GenerateLangText("Tag_PMM", "PMM")]
    [GenerateLangText("DefaultHeaderText", "User Comments")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("Unaided", "Unaided")]
    [GenerateLangText("Occluded", "Occluded")]
    [GenerateLangText("Aided", "Aided")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("CurveColor_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColor_Description", "Change the color that is used for curves.")]
    [GenerateLangText("CurveVisibility_DisplayName", "Rear curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines the visibility of ear curve")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("TestTypeDisplayName", "Test Type")]
    [GenerateLangText("TestTypeDescription", "Select Test type")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Specify text for legend header.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    [GenerateLangText("Type_AidedResponse", "Aided Response")]
    [GenerateLangText("Type_FreeStyle", "Free Style")]
    [GenerateLangText("Type_NoiseReduction", "Noise Reduction")]
    [GenerateLangText("Type_RECD", "Coupler Difference")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class UserCommentsDefinitionProvider : ElementDefinitionProviderBase
    {
        // Produces the view model that CreateElement returns. A new CreateInstance call is made
        // for each element requested.
        private readonly IObjectFactory<IUserCommentsViewModel> _userCommentsFactory;
        // Shared with the base class through the constructor. Here it builds the curve visibility
        // editor.
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;
        // Used three times, with one CreateInstance call per editor: ear, test type and fitting
        // mode.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        // Builds the editor for the translatable header text.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // Builds the editor for the six curve colors.
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        // The base call evaluates three Lang lookups during construction, so a missing resource
        // string makes the constructor throw InvalidOperationException. The base receives the
        // element's display name, the bool editor factory and the "show only if content" texts.
        public UserCommentsDefinitionProvider(IObjectFactory<IUserCommentsViewModel> userCommentsFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
            : base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            // The factories are stored without null checks, so a null argument only fails later,
            // when that factory is first used.
            _userCommentsFactory = userCommentsFactory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        // Delegates entirely to the injected factory. No settings are applied to the new element
        // here.
        public override IReportElement CreateElement()
        {
            return _userCommentsFactory.CreateInstance();
        }

        // A fixed literal, not derived from the class's namespace, so moving or renaming the class
        // does not change it. GetDefaultSettings stamps it into the settings object together with
        // ElementVersion.
        public override string ElementType => "IxbeVel.Pmm.JalvetroCommonPresentation.ReportElementDefinition.UserComments";

        // Paired with ElementType in the settings object built by GetDefaultSettings.
        public override int ElementVersion => 1;

        // Builds a new settings object on every call, so callers never share one default instance.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // The same key that GetDefaultSettings sets to false, so the "show only if content" option
        // starts off.
        public override string SettingKey => "ShowIfContentKey";

        // Resolved from resources on every read, so the tag follows the current UI culture.
        public override string Tag => Lang.Tag_PMM();

        // Registers the base class editors first, then six editors of its own. The numeric
        // position given with each editor comes from SettingsOrder, not from the order of the
        // calls.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs before the element-specific editors so the base class's own editors are
            // registered too.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            // Uses the same key, "UserComments, Left", and the same default text,
            // Lang.DisplayName, as the translatable setting in GetDefaultSettings. The editor
            // default and the stored default therefore agree.
            var headerTextEditorItem = new SettingEditorItem<string>("UserComments, Left", Lang.HeaderTextDisplayName(), Lang.DisplayName());
            var headerTextEditor = _translatableEditorDefinitionFactory.CreateInstance();
            // The translatable editor is given a one-item array, so it edits this single header
            // string.
            headerTextEditor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), new[] { headerTextEditorItem });
            // HeaderText is the last SettingsOrder member, so it gets position 5 even though it is
            // registered first.
            editorDefinitionRegistrator.RegisterSettingsEditor(headerTextEditor, (int) SettingsOrder.HeaderText);

            // The first entry is the editor's default. With the list as written that is Left,
            // matching "EarState" in GetDefaultSettings, so reordering the list changes the
            // default.
            var earValues = GetValidEarStateValues();
            var earEditor = _enumSettingDefinitionFactory.CreateInstance();
            // First needs a non-empty list. GetValidEarStateValues always returns two entries.
            earEditor.Initialize("EarState", Lang.EarStateDisplayName(), Lang.EarStateDescription(), earValues.First(), earValues.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(earEditor, (int) SettingsOrder.Ear);

            // The default is again the first entry, AidedResponse, which matches the "TestType"
            // value in GetDefaultSettings.
            var testTypeValues = GetValidTestTypeValues();
            var testTypeEditor = _enumSettingDefinitionFactory.CreateInstance();
            testTypeEditor.Initialize("TestType", Lang.TestTypeDisplayName(), Lang.TestTypeDescription(), testTypeValues.First(), testTypeValues.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(testTypeEditor, (int) SettingsOrder.TestType);

            // Builds the fitting mode editor through the public helper, using the same
            // "FittingMode" key that GetDefaultSettings fills.
            editorDefinitionRegistrator.RegisterSettingsEditor(GetFittingModeElementSetting("FittingMode"), (int) SettingsOrder.FittingMode);

            // The keys and hex values are repeated by hand in GetDefaultSettings. Changing one
            // list without the other makes the editor defaults differ from the stored defaults.
            var curveColors = new List<SettingEditorItem<string>>
            {
                new SettingEditorItem<string>("Curve1Color", Lang.Curve1_DisplayName(), "#9400D3", true),
                new SettingEditorItem<string>("Curve2Color", Lang.Curve2_DisplayName(), "#FF8C00", true),
                new SettingEditorItem<string>("Curve3Color", Lang.Curve3_DisplayName(), "#87CEFA", true),
                new SettingEditorItem<string>("Curve4Color", Lang.Curve4_DisplayName(), "#008000", true),
                new SettingEditorItem<string>("Curve5Color", Lang.Curve5_DisplayName(), "#FF69B4", true),
                new SettingEditorItem<string>("Curve6Color", Lang.Curve6_DisplayName(), "#FFFF00", true)
            };

            var curveColorsEditor = _colorSettingEditorDefinitionFactory.CreateInstance();
            // The item list is copied to an array with ToArray, so later changes to the local list
            // would not reach the editor.
            curveColorsEditor.Initialize(Lang.CurveColor_DisplayName(), Lang.CurveColor_Description(), curveColors.ToArray());
            // Position 3 in SettingsOrder.
            editorDefinitionRegistrator.RegisterSettingsEditor(curveColorsEditor, (int) SettingsOrder.CurveColors);

            // All six curves start visible, matching the six true visibility settings in
            // GetDefaultSettings.
            var curveVisibility = new List<SettingEditorItem<bool>>
            {
                new SettingEditorItem<bool>("Curve1Visibility", Lang.Curve1_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve2Visibility", Lang.Curve2_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve3Visibility", Lang.Curve3_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve4Visibility", Lang.Curve4_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve5Visibility", Lang.Curve5_DisplayName(), true, true),
                new SettingEditorItem<bool>("Curve6Visibility", Lang.Curve6_DisplayName(), true, true)
            };

            // Uses the same bool factory that was also handed to the base class.
            var curveVisibilityEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            curveVisibilityEditor.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), curveVisibility.ToArray());
            // Position 4 in SettingsOrder.
            editorDefinitionRegistrator.RegisterSettingsEditor(curveVisibilityEditor, (int) SettingsOrder.CurveVisibility);
        }

        // Builds the stored default values through a fluent chain on a new settings object tagged
        // with ElementType and ElementVersion. Every key here has a matching editor in
        // RegisterSettingsEditors or in the base class.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Enum values are stored by ToString, which gives the member name: Ear.Left becomes
            // "Left" and FittingMode.RealEarAidedResponse becomes "RealEarAidedResponse". These
            // names are the same values the editor lists offer.
            var currentDefinitions = new ReportElementSettingsVO(ElementType, ElementVersion)
                                         .SetStringSetting("EarState", Ear.Left.ToString())
                                         .SetStringSetting("TestType", TestType.AidedResponse.ToString())
                                         .SetStringSetting("FittingMode", FittingMode.RealEarAidedResponse.ToString())
                                         .SetTranslatableSetting("UserComments, Left", Lang.DisplayName())
                                         .SetBooleanSetting("ShowIfContentKey", false)
                                         .SetColorSetting("Curve1Color", "#9400D3")
                                         .SetColorSetting("Curve2Color", "#FF8C00")
                                         .SetColorSetting("Curve3Color", "#87CEFA")
                                         .SetColorSetting("Curve4Color", "#008000")
                                         .SetColorSetting("Curve5Color", "#FF69B4")
                                         .SetColorSetting("Curve6Color", "#FFFF00")
                                         .SetBooleanSetting("Curve1Visibility", true)
                                         .SetBooleanSetting("Curve2Visibility", true)
                                         .SetBooleanSetting("Curve3Visibility", true)
                                         .SetBooleanSetting("Curve4Visibility", true)
                                         .SetBooleanSetting("Curve5Visibility", true)
                                         .SetBooleanSetting("Curve6Visibility", true);
            // The object holds six color strings, six visibility flags, three enum-name strings,
            // one translatable header and the ShowIfContentKey flag.
            return currentDefinitions;
        }

        // Each entry pairs the enum member name, which is the stored value, with a localized
        // label. The order matters because RegisterSettingsEditors takes the first entry as the
        // default.
        private List<EnumSettingValueVO> GetValidEarStateValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right())
            };
        }

        // Offers three test types. The first, AidedResponse, becomes the editor's default.
        private List<EnumSettingValueVO> GetValidTestTypeValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(TestType.AidedResponse.ToString(), Lang.Type_AidedResponse()),
                new EnumSettingValueVO(TestType.FreeStyle.ToString(), Lang.Type_FreeStyle()),
                new EnumSettingValueVO(TestType.NoiseReduction.ToString(), Lang.Type_NoiseReduction())
            };
        }

        // Public so a caller can build the same fitting mode editor under a different setting key.
        // The default passed in is a separate value object built by GetDefaultFittingModeValue.
        // This overload of Initialize takes an extra true argument that the ear and test type
        // editors do not get.
        public IReportElementSettingsEditorDefinition GetFittingModeElementSetting(string settingKey)
        {
            var fittingModeValues = GetValidFittingModeValues();
            var fittingModeEditor = _enumSettingDefinitionFactory.CreateInstance();
            // Calls Lang on every invocation, so each new editor picks up labels for the current
            // UI culture.
            fittingModeEditor.Initialize(settingKey, Lang.FittingModeDisplayName(), Lang.FittingDescription(), GetDefaultFittingModeValue(), true, fittingModeValues.ToArray());
            return fittingModeEditor;
        }

        // Two choices: RealEarAidedResponse and CouplerResponse, each with a localized label.
        private List<EnumSettingValueVO> GetValidFittingModeValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.RealEarAidedResponse.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.CouplerResponse.ToString(), Lang.FittingModeCoupler())
            };
        }

        // Creates a separate instance with the same value and label as the first entry of
        // GetValidFittingModeValues. If those two places diverge, the editor's default would be a
        // value that is not in its own list.
        private static EnumSettingValueVO GetDefaultFittingModeValue()
        {
            return new EnumSettingValueVO(FittingMode.RealEarAidedResponse.ToString(), Lang.FittingModeRealEar());
        }

        // The members are only ever cast to int for registration, so their declared order gives
        // Ear 0, TestType 1, FittingMode 2, CurveColors 3, CurveVisibility 4 and HeaderText 5.
        private enum SettingsOrder
        {
            Ear,
            TestType,
            FittingMode,
            CurveColors,
            CurveVisibility,
            /// <summary>
            /// Inserting a member before HeaderText would shift the position numbers of every
            /// member after it.
            /// </summary>
            HeaderText,
        }

        // Every method here follows one pattern: look up a key in the resource manager, throw
        // InvalidOperationException when the lookup returns null, otherwise return the string.
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            /// <summary>
            /// Used for the element's name in the base constructor and as the default header text
            /// in both the header editor and the default settings.
            /// </summary>
            public static string DisplayName()
            {
                // ResourceManager.GetString uses the current UI culture and returns null when no
                // resource with this key exists.
                var temp = _rm.GetString("DisplayName");
                if (temp == null)
                {
                    // Throwing here makes a missing resource fail at the call instead of showing a
                    // blank label.
                    throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                }

                return temp;
            }

            /// <summary>
            /// Backs the Tag property.
            /// </summary>
            public static string Tag_PMM()
            {
                var temp = _rm.GetString("Tag_PMM");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Tag_PMM");
                }

                return temp;
            }

            public static string DefaultHeaderText()
            {
                var temp = _rm.GetString("DefaultHeaderText");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultHeaderText");
                }

                return temp;
            }

            /// <summary>
            /// Label for the Left entry in the ear list.
            /// </summary>
            public static string Left()
            {
                var temp = _rm.GetString("Left");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Left");
                }

                return temp;
            }

            /// <summary>
            /// Label for the Right entry in the ear list.
            /// </summary>
            public static string Right()
            {
                var temp = _rm.GetString("Right");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Right");
                }

                return temp;
            }

            public static string Unaided()
            {
                var temp = _rm.GetString("Unaided");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Unaided");
                }

                return temp;
            }

            public static string Occluded()
            {
                var temp = _rm.GetString("Occluded");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Occluded");
                }

                return temp;
            }

            public static string Aided()
            {
                var temp = _rm.GetString("Aided");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Aided");
                }

                return temp;
            }

            /// <summary>
            /// Each Curve display name is shared by the color editor item and the visibility editor
            /// item for the same curve.
            /// </summary>
            public static string Curve1_DisplayName()
            {
                var temp = _rm.GetString("Curve1_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve1_DisplayName");
                }

                return temp;
            }

            public static string Curve2_DisplayName()
            {
                var temp = _rm.GetString("Curve2_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve2_DisplayName");
                }

                return temp;
            }

            public static string Curve3_DisplayName()
            {
                var temp = _rm.GetString("Curve3_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve3_DisplayName");
                }

                return temp;
            }

            public static string Curve4_DisplayName()
            {
                var temp = _rm.GetString("Curve4_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve4_DisplayName");
                }

                return temp;
            }

            public static string Curve5_DisplayName()
            {
                var temp = _rm.GetString("Curve5_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve5_DisplayName");
                }

                return temp;
            }

            public static string Curve6_DisplayName()
            {
                var temp = _rm.GetString("Curve6_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Curve6_DisplayName");
                }

                return temp;
            }

            /// <summary>
            /// Title of the curve color editor.
            /// </summary>
            public static string CurveColor_DisplayName()
            {
                var temp = _rm.GetString("CurveColor_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_DisplayName");
                }

                return temp;
            }

            /// <summary>
            /// Description text for the curve color editor.
            /// </summary>
            public static string CurveColor_Description()
            {
                var temp = _rm.GetString("CurveColor_Description");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveColor_Description");
                }

                return temp;
            }

            /// <summary>
            /// Title of the curve visibility editor.
            /// </summary>
            public static string CurveVisibility_DisplayName()
            {
                var temp = _rm.GetString("CurveVisibility_DisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName");
                }

                return temp;
            }

            public static string CurveVisibility_Description()
            {
                var temp = _rm.GetString("CurveVisibility_Description");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description");
                }

                return temp;
            }

            /// <summary>
            /// Title for the EarState editor.
            /// </summary>
            public static string EarStateDisplayName()
            {
                var temp = _rm.GetString("EarStateDisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
                }

                return temp;
            }

            /// <summary>
            /// Description text for the EarState editor.
            /// </summary>
            public static string EarStateDescription()
            {
                var temp = _rm.GetString("EarStateDescription");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EarStateDescription");
                }

                return temp;
            }

            /// <summary>
            /// Title for the TestType editor.
            /// </summary>
            public static string TestTypeDisplayName()
            {
                var temp = _rm.GetString("TestTypeDisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestTypeDisplayName");
                }

                return temp;
            }

            public static string TestTypeDescription()
            {
                var temp = _rm.GetString("TestTypeDescription");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestTypeDescription");
                }

                return temp;
            }

            /// <summary>
            /// Used as the header editor's title and as the display name of its single item.
            /// </summary>
            public static string HeaderTextDisplayName()
            {
                var temp = _rm.GetString("HeaderTextDisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName");
                }

                return temp;
            }

            public static string HeaderTextDescription()
            {
                var temp = _rm.GetString("HeaderTextDescription");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDescription");
                }

                return temp;
            }

            /// <summary>
            /// Passed to the base constructor, so a missing key here makes construction fail.
            /// </summary>
            public static string ShowOnlyDisplayName()
            {
                var temp = _rm.GetString("ShowOnlyDisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }

                return temp;
            }

            /// <summary>
            /// Also passed to the base constructor during construction.
            /// </summary>
            public static string ShowOnlyDescription()
            {
                var temp = _rm.GetString("ShowOnlyDescription");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }

                return temp;
            }

            /// <summary>
            /// Title for the fitting mode editor built by GetFittingModeElementSetting.
            /// </summary>
            public static string FittingModeDisplayName()
            {
                var temp = _rm.GetString("FittingModeDisplayName");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeDisplayName");
                }

                return temp;
            }

            public static string FittingDescription()
            {
                var temp = _rm.GetString("FittingDescription");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingDescription");
                }

                return temp;
            }

            /// <summary>
            /// Read twice: once for the list entry and once for the separately built default value.
            /// </summary>
            public static string FittingModeRealEar()
            {
                var temp = _rm.GetString("FittingModeRealEar");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeRealEar");
                }

                return temp;
            }

            /// <summary>
            /// Label for the CouplerResponse fitting mode entry.
            /// </summary>
            public static string FittingModeCoupler()
            {
                var temp = _rm.GetString("FittingModeCoupler");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeCoupler");
                }

                return temp;
            }

            /// <summary>
            /// Label for the AidedResponse test type, the first and default entry.
            /// </summary>
            public static string Type_AidedResponse()
            {
                var temp = _rm.GetString("Type_AidedResponse");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Type_AidedResponse");
                }

                return temp;
            }

            /// <summary>
            /// Label for the FreeStyle test type.
            /// </summary>
            public static string Type_FreeStyle()
            {
                var temp = _rm.GetString("Type_FreeStyle");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Type_FreeStyle");
                }

                return temp;
            }

            /// <summary>
            /// Label for the NoiseReduction test type.
            /// </summary>
            public static string Type_NoiseReduction()
            {
                var temp = _rm.GetString("Type_NoiseReduction");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Type_NoiseReduction");
                }

                return temp;
            }

            public static string Type_RECD()
            {
                var temp = _rm.GetString("Type_RECD");
                if (temp == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Type_RECD");
                }

                return temp;
            }

            /// <summary>
            /// The resource base name is the full name of the outer class, loaded from that class's
            /// assembly. The static initializer runs before the field is first used, so every Lang
            /// method can rely on it.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.CommonPresentation.ReportElementDefinition.UserComments.UserCommentsDefinitionProvider", typeof(UserCommentsDefinitionProvider).Assembly);
        }
    }
}
