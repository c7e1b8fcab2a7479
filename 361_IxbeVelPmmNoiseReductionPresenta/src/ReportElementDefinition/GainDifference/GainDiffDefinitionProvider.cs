/*
 * Describes a report element that shows noise reduction gain difference curves. It supplies the
 * element's type and version, creates its view model through an injected factory, builds the
 * default settings, and registers the editors through which those settings are changed.
 * GetDefaultSettings and the Register methods must use the same setting keys (EarKey, FittingMode,
 * CurveStyle, Curve1-3Color, Curve1-3Visibility) and the same default values. One supplies the
 * starting values and the other the editors that act on them. All user-facing text comes from the
 * nested Lang class, which reads a resource manager and throws when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGainDifference;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.GainDifference
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    /// <summary>
    /// Each key declared here is read back by the Lang method of the same name, so adding or
    /// renaming a text means changing both the attribute and the matching Lang method.
    /// </summary>
    [GenerateLangText("DisplayName", "Noise Reduction Gain Difference")]
    [GenerateLangText(key: "ShowOnlyIfContent_DisplayName", langText: "Show only if content")]
    [GenerateLangText(key: "ShowOnlyIfContent_Description", langText: "Show element only when data is available.")]
    [GenerateLangText("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangText("FittingDescription", "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText("FittingModeRealEar", "Real Ear")]
    [GenerateLangText("FittingModeCoupler", "Coupler")]
    [GenerateLangText("CurveVisibility_DisplayName", "Curve visibility")]
    [GenerateLangText("CurveVisibility_Description", "Defines visibility of the curve.")]
    [GenerateLangText("CurveColors_DisplayName", "Curve Colors")]
    [GenerateLangText("CurveColors_Description", "Change the color that is used for curves.")]
    [GenerateLangText("CurveDifferenceColor1_DisplayName", "Curve 1-2")]
    [GenerateLangText("CurveDifferenceColor2_DisplayName", "Curve 3-4")]
    [GenerateLangText("CurveDifferenceColor3_DisplayName", "Curve 5-6")]
    [GenerateLangText("CategoryTag", "PMM")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class GainDiffDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Yields a new view model for each CreateElement call; the provider keeps no reference to
        /// the instances it hands out.
        /// </summary>
        private readonly IObjectFactory<INoiseReductionGainDifferenceViewModel> _factory;
        /// <summary>
        /// Produces the editor definition for the FittingMode string setting, one per
        /// RegisterFittingModeSettingEditor call.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditorFactory;
        /// <summary>
        /// Supplies the ready-made ear and curve style editors, each bound to the key string passed
        /// to it.
        /// </summary>
        private readonly INoiseReductionElementSettingsProvider _settingProvider;
        /// <summary>
        /// Same factory instance the constructor hands to the base class for its
        /// show-only-if-content editor; here it also builds the curve visibility editor.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _settingEditorDefinitionFactory;
        /// <summary>
        /// Builds the single editor that groups all three curve colors.
        /// </summary>
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;

        /// <summary>
        /// Also stamped into the settings built by GetDefaultSettings, so ElementType and the
        /// default settings always carry the same identifier.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionGainDifference";
        /// <summary>
        /// Passed into GetDefaultSettings as well, so the reported version and the default
        /// settings' version stay equal.
        /// </summary>
        private const int ELEMENT_VERSION = 1;

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        ///<inheritdoc/>
        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// Looked up on every read, so a missing CategoryTag resource throws here rather than at
        /// construction.
        /// </summary>
        public override string Tag
        {
            get { return Lang.CategoryTag(); }
        }

        /// <summary>
        /// Numeric positions passed with each editor registration: Ear 0, FittingMode 1, CurveStyle
        /// 2, CurveColors 3, CurveVisibility 4. The registration calls run in a different sequence
        /// (ear, curve style, colors, visibility, fitting mode), so only these values carry the
        /// intended order. Inserting a member shifts the value of every member after it.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            FittingMode,
            CurveStyle,
            CurveColors,
            CurveVisibility
        }

        /// <summary>
        /// The base call resolves three Lang strings before the body runs, so a missing DisplayName
        /// or ShowOnlyIfContent resource makes construction throw InvalidOperationException.
        /// </summary>
        public GainDiffDefinitionProvider(IObjectFactory<INoiseReductionGainDifferenceViewModel> factory,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditorFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
            INoiseReductionElementSettingsProvider settingProvider,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory) :
            base(Lang.DisplayName(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyIfContent_DisplayName(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _settingProvider = settingProvider;
            _stringAsEnumSettingEditorFactory = stringAsEnumSettingEditorFactory;
            // Stored under this name for the curve visibility editor; the base class received the
            // same factory as its boolean editor factory.
            _settingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        ///<inheritdoc/>
        public override IReportElement CreateElement()
        {
            // Returns a fresh view model straight from the factory; nothing from the settings is
            // applied at this point.
            return _factory.CreateInstance();
        }

        ///<inheritdoc/>
        public override bool PrepareCreateElement(ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            // Accepts every definition without looking at definition or settingsUpdater, so this
            // provider never blocks element creation.
            return true;
        }

        ///<inheritdoc/>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            // Delegates to GetDefaultSettings, so a new settings object is constructed on every
            // call.
            return GetDefaultSettings();
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Defaults are left ear, all three curves visible, RealEar fitting mode, smooth curve
            // style, and one color per curve. The color strings and the RealEar choice are
            // repeated in RegisterCurveColorSetting and RegisterFittingModeSettingEditor. Changing
            // a default in only one place leaves the editor's default and the stored default
            // disagreeing.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("EarKey", Ear.Left.ToString())
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetStringSetting("FittingMode", FittingMode.RealEar.ToString())
                .SetColorSetting("Curve1Color", "#9400D3")
                .SetColorSetting("Curve2Color", "#87CEFA")
                .SetColorSetting("Curve3Color", "#FF69B4")
                .SetStringSetting("CurveStyle", CurveStyle.Smooth.ToString());
        }

        /// <summary>
        /// Calls the base first so its show-only-if-content editor is registered before these; each
        /// call after that passes its SettingsOrder value as the position.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            // Ear and curve style editors come prebuilt from the settings provider, bound to the
            // same keys used in GetDefaultSettings.
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingProvider.GetEarSetting("EarKey"), (int)SettingsOrder.Ear);
            editorDefinitionRegistrator.RegisterSettingsEditor(_settingProvider.GetCurveStyleSetting("CurveStyle"), (int)SettingsOrder.CurveStyle);
            RegisterCurveColorSetting(editorDefinitionRegistrator);
            RegisterCurveVisibility(editorDefinitionRegistrator);
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator);
        }

        private void RegisterCurveColorSetting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Keys Curve1Color to Curve3Color and their default colors must stay identical to
            // those in GetDefaultSettings; the labels come from the CurveDifferenceColorN texts.
            List<SettingEditorItem<string>> settingList = new List<SettingEditorItem<string>>
                {
                    new SettingEditorItem<string>("Curve1Color",
                        Lang.CurveDifferenceColor1_DisplayName(),
                        "#9400D3",
                        true),
                    new SettingEditorItem<string>("Curve2Color",
                        Lang.CurveDifferenceColor2_DisplayName(),
                        "#87CEFA",
                        true),
                    new SettingEditorItem<string>("Curve3Color",
                        Lang.CurveDifferenceColor3_DisplayName(),
                        "#FF69B4",
                        true)
                };

            // A new editor is taken from the factory and initialized on each registration,
            // grouping the three colors under one CurveColors entry.
            IColorSettingsEditorDefinition setting = _colorSettingEditorDefinitionFactory.CreateInstance();
            setting.Initialize(Lang.CurveColors_DisplayName(), Lang.CurveColors_Description(), settingList.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(setting, (int)SettingsOrder.CurveColors);
        }

        private void RegisterCurveVisibility(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Labels reuse the CurveDifferenceColorN texts (Curve 1-2, Curve 3-4, Curve 5-6), so
            // the visibility and color editors name each curve the same way. Every default here is
            // true, matching GetDefaultSettings.
            List<SettingEditorItem<bool>> settingList = new List<SettingEditorItem<bool>>
                {
                    new SettingEditorItem<bool>("Curve1Visibility",
                        Lang.CurveDifferenceColor1_DisplayName(),
                        true,
                        true),
                    new SettingEditorItem<bool>("Curve2Visibility",
                        Lang.CurveDifferenceColor2_DisplayName(),
                        true,
                        true),
                    new SettingEditorItem<bool>("Curve3Visibility",
                        Lang.CurveDifferenceColor3_DisplayName(),
                        true,
                        true)
                };

            // A second boolean editor obtained from the factory the base class also uses,
            // initialized with the three visibility items.
            IBoolSettingEditorDefinition setting = _settingEditorDefinitionFactory.CreateInstance();
            setting.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(), settingList.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(setting, (int)SettingsOrder.CurveVisibility);
        }

        /// <summary>
        /// Key of the show-only-if-content flag; it is not among the keys GetDefaultSettings sets.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowIfContent"; }
        }

        private void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Option values are the enum names, the same strings GetDefaultSettings stores, so the
            // stored FittingMode text matches exactly one option.
            List<EnumSettingValueVO> elements = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler())
            };
            IStringAsEnumSettingEditorDefinition setting = _stringAsEnumSettingEditorFactory.CreateInstance();
            // elements.First() is RealEar, so the editor's default agrees with GetDefaultSettings;
            // reordering this list would change that default.
            setting.Initialize("FittingMode", Lang.FittingModeDisplayName(), Lang.FittingDescription(), elements.First(), true, elements.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(setting, (int)SettingsOrder.FittingMode);
        }

        /// <summary>
        /// Every method follows one pattern. It reads its key from _rm and throws
        /// InvalidOperationException when the lookup returns null, so a missing text fails loudly
        /// instead of showing blank. No culture is passed, so GetString uses the current UI
        /// culture.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                string value = _rm.GetString("DisplayName");
                if (value == null)
                {
                    // The message names the exact key, which points straight to the missing
                    // resource entry.
                    throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                }
                return value;
            }

            public static string ShowOnlyIfContent_DisplayName()
            {
                string value = _rm.GetString("ShowOnlyIfContent_DisplayName");
                if (value == null)
                {
                    throw new
                   System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent_DisplayName");
                }
                return value;
            }

            public static string ShowOnlyIfContent_Description()
            {
                string value = _rm.GetString("ShowOnlyIfContent_Description");
                if (value == null)
                {
                    throw new
                   System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent_Description");
                }
                return value;
            }

            public static string FittingModeDisplayName()
            {
                string value = _rm.GetString("FittingModeDisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeDisplayName");
                }
                return value;
            }

            public static string FittingDescription()
            {
                string value = _rm.GetString("FittingDescription");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingDescription");
                }
                return value;
            }

            public static string FittingModeRealEar()
            {
                string value = _rm.GetString("FittingModeRealEar");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeRealEar");
                }
                return value;
            }

            public static string FittingModeCoupler()
            {
                string value = _rm.GetString("FittingModeCoupler");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: FittingModeCoupler");
                }
                return value;
            }

            public static string CurveVisibility_DisplayName()
            {
                string value = _rm.GetString("CurveVisibility_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_DisplayName");
                }
                return value;
            }

            public static string CurveVisibility_Description()
            {
                string value = _rm.GetString("CurveVisibility_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveVisibility_Description");
                }
                return value;
            }

            public static string CurveColors_DisplayName()
            {
                string value = _rm.GetString("CurveColors_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveColors_DisplayName");
                }
                return value;
            }

            public static string CurveColors_Description()
            {
                string value = _rm.GetString("CurveColors_Description");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveColors_Description");
                }
                return value;
            }

            public static string CurveDifferenceColor1_DisplayName()
            {
                string value = _rm.GetString("CurveDifferenceColor1_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveDifferenceColor1_DisplayName");
                }
                return value;
            }

            public static string CurveDifferenceColor2_DisplayName()
            {
                string value = _rm.GetString("CurveDifferenceColor2_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveDifferenceColor2_DisplayName");
                }
                return value;
            }

            public static string CurveDifferenceColor3_DisplayName()
            {
                string value = _rm.GetString("CurveDifferenceColor3_DisplayName");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CurveDifferenceColor3_DisplayName");
                }
                return value;
            }

            /// <summary>
            /// Read by the Tag property on each access, not cached.
            /// </summary>
            public static string CategoryTag()
            {
                string value = _rm.GetString("CategoryTag");
                if (value == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: CategoryTag");
                }
                return value;
            }

            /// <summary>
            /// A static field initializer, so _rm is set before any Lang method reads it even
            /// though it is declared last. Its base name and assembly decide which embedded
            /// resources GetString searches.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.GainDifference.GainDiffDefinitionProvider", typeof(GainDiffDefinitionProvider).Assembly);
        }
    }
}
