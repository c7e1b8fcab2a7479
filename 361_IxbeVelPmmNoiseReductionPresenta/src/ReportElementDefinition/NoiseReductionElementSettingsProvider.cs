/*
 * Builds the report-builder setting editors for a noise reduction graph element. Two editors are
 * lists of up to six per-curve items: one for colors and one for visibility. The others are
 * two-option string-as-enum choices for ear, scale, view mode, curve style and fitting mode. Each
 * public method fills an item list, takes a fresh editor from one of three injected factories and
 * initializes it with a localized name and description. Those texts come from the nested Lang
 * class, which reads this class's resources through one shared ResourceManager and throws when a
 * key is absent.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.ReportElementDefinition;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition
{
    // Each attribute pairs a resource key with English text, and every key listed here is the same
    // string a Lang method passes to GetText. Renaming a key in only one place leaves a lookup
    // that finds nothing and throws at run time.
    [GenerateLangTextAttribute("Curve1_DisplayName", "Curve 1")]
    [GenerateLangTextAttribute("Curve2_DisplayName", "Curve 2")]
    [GenerateLangTextAttribute("Curve3_DisplayName", "Curve 3")]
    [GenerateLangTextAttribute("Curve4_DisplayName", "Curve 4")]
    [GenerateLangTextAttribute("Curve5_DisplayName", "Curve 5")]
    [GenerateLangTextAttribute("Curve6_DisplayName", "Curve 6")]
    [GenerateLangTextAttribute("Scale_DisplayName", "Scale")]
    [GenerateLangTextAttribute("Scale_Description", "Choose graph scale to disaply data at.")]
    [GenerateLangTextAttribute("CurveStyle_DisplayName", "Curve style")]
    [GenerateLangTextAttribute("CurveStyle_Description", "Defines smoothness or step style of the curve.")]
    [GenerateLangTextAttribute("CurveStyle_Smooth", "Smooth")]
    [GenerateLangTextAttribute("CurveStyle_Step", "Step")]
    [GenerateLangTextAttribute("ViewMode_Gain", "Gain")]
    [GenerateLangTextAttribute("ViewMode_Response", "Response")]
    [GenerateLangTextAttribute("ViewMode_DisplayName", "View mode")]
    [GenerateLangTextAttribute("ViewMode_Description", "Choose from which mode graph should display data for.")]
    [GenerateLangTextAttribute("Ear_DisplayName", "Ear")]
    [GenerateLangTextAttribute("Ear_Description", "Select ear to show data for.")]
    [GenerateLangTextAttribute("CurveVisibility_DisplayName", "Curve visibility")]
    [GenerateLangTextAttribute("CurveVisibility_Description", "Defines visibility of the curve.")]
    [GenerateLangTextAttribute("CurveColors_DisplayName", "Curve Colors")]
    [GenerateLangTextAttribute("CurveColors_Description", "Change the color that is used for curves.")]
    [GenerateLangTextAttribute("FittingModeRealEar", "Real Ear")]
    [GenerateLangTextAttribute("FittingModeCoupler", "Coupler")]
    [GenerateLangTextAttribute("FittingModeDisplayName", "Fitting Mode")]
    [GenerateLangTextAttribute("FittingDescription",
        "Choose from which fitting mode graph should show data for.")]
    [RegisterType(typeof(INoiseReductionElementSettingsProvider))]
    public class NoiseReductionElementSettingsProvider : INoiseReductionElementSettingsProvider, IGlobalSingletonDependency
    {
        // Supplies the editor returned by GetCurveColorSetting; a new instance is taken on each
        // call.
        private readonly IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        // Ear option labels come from NoiseReductionResources through this provider, not from
        // Lang, so they are looked up in a different resource set than the rest of this class's
        // text.
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(NoiseReductionResources));
        // Shared by all five two-option choice methods; each call gets its own instance, so one
        // returned editor never reuses another's state.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingEditor;
        // Supplies the editor returned by GetCurveVisibilitySetting.
        private IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditor;

        // Only stores the factories and checks none for null, so a null factory shows up only when
        // the method that uses it calls CreateInstance.
        public NoiseReductionElementSettingsProvider(IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditor,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingEditor,
            IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory)
        {
            _boolSettingEditor = boolSettingEditor;
            _stringAsEnumSettingEditor = stringAsEnumSettingEditor;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }

        // Turns each key into a color item named "Curve N" with a fixed starting color, matched by
        // position, and ignores keys past the sixth. For example, keys ("a", "b", "c") give three
        // items: a/Curve 1/#9400D3, b/Curve 2/#FF8C00 and c/Curve 3/#87CEFA. No keys gives an
        // editor with no items, and an explicit null array throws ArgumentNullException from
        // Count().
        public IReportElementSettingsEditorDefinition GetCurveColorSetting(params string[] settingKeys)
        {
            var settingEditorItems = new List<SettingEditorItem<string>>();
            // The checks add up: position i gets an item only when at least i+1 keys exist, so
            // items come out in key order with no gaps.
            if (settingKeys.Count() >= 1)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[0], Lang.Curve1_DisplayName(), "#9400D3", true));
            if (settingKeys.Count() >= 2)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[1], Lang.Curve2_DisplayName(), "#FF8C00", true));
            if (settingKeys.Count() >= 3)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[2], Lang.Curve3_DisplayName(), "#87CEFA", true));
            if (settingKeys.Count() >= 4)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[3], Lang.Curve4_DisplayName(), "#008000", true));
            if (settingKeys.Count() >= 5)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[4], Lang.Curve5_DisplayName(), "#FF69B4", true));
            if (settingKeys.Count() >= 6)
                settingEditorItems.Add(
                    new SettingEditorItem<string>(settingKeys[5], Lang.Curve6_DisplayName(), "#FFFF00", true));
            // The editor is created only after the items are complete, and Initialize receives
            // them as a new array, so later changes to the local list cannot reach it.
            var settingEditorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            settingEditorDefinition.Initialize(Lang.CurveColors_DisplayName(), Lang.CurveColors_Description(),
                settingEditorItems.ToArray());
            return settingEditorDefinition;
        }

        // Same positional rule as the color method: up to six keys, each becoming a "Curve N"
        // item, with true as the value of every item. Extra keys are dropped, and a null array
        // throws at Count().
        public IReportElementSettingsEditorDefinition GetCurveVisibilitySetting(params string[] settingKeys)
        {
            var settingEditorItems = new List<SettingEditorItem<bool>>();
            if (settingKeys.Count() >= 1)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[0], Lang.Curve1_DisplayName(), true, true));
            if (settingKeys.Count() >= 2)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[1], Lang.Curve2_DisplayName(), true, true));
            if (settingKeys.Count() >= 3)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[2], Lang.Curve3_DisplayName(), true, true));
            if (settingKeys.Count() >= 4)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[3], Lang.Curve4_DisplayName(), true, true));
            if (settingKeys.Count() >= 5)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[4], Lang.Curve5_DisplayName(), true, true));
            if (settingKeys.Count() >= 6)
                settingEditorItems.Add(new SettingEditorItem<bool>(settingKeys[5], Lang.Curve6_DisplayName(), true, true));
            // Initialize takes only a display name, a description and the items here; each item
            // carries its own key, unlike the choice editors, which take one setting key.
            var settingEditorDefinition = _boolSettingEditor.CreateInstance();
            settingEditorDefinition.Initialize(Lang.CurveVisibility_DisplayName(), Lang.CurveVisibility_Description(),
                settingEditorItems.ToArray());
            return settingEditorDefinition;
        }

        // Offers Left and Right. The stored value is the enum name, the shown text comes from the
        // Ear resource provider, and the first item (Left) is passed as the default choice.
        public IReportElementSettingsEditorDefinition GetEarSetting(string settingKey)
        {
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earResourceProvider.GetString(Ear.Right))
            };
            var settingEditorDefinition = _stringAsEnumSettingEditor.CreateInstance();
            // Ear and view mode pass false for this flag, while scale, curve style and fitting
            // mode pass true.
            settingEditorDefinition.Initialize(settingKey, Lang.Ear_DisplayName(), Lang.Ear_Description(),
                items.First(), false, items.ToArray());
            return settingEditorDefinition;
        }

        // The shown text for both options is the raw enum name, so unlike the other choices these
        // labels are not localized. Normalized, being first, becomes the default.
        public IReportElementSettingsEditorDefinition GetScaleSetting(string settingKey)
        {
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Scale.Normalized.ToString(), Scale.Normalized.ToString()),
                new EnumSettingValueVO(Scale.YAxis.ToString(), Scale.YAxis.ToString())
            };
            var settingEditorDefinition = _stringAsEnumSettingEditor.CreateInstance();
            settingEditorDefinition.Initialize(settingKey, Lang.Scale_DisplayName(), Lang.Scale_Description(),
                items.First(), true, items.ToArray());
            return settingEditorDefinition;
        }

        // Gain and Response are stored by enum name and shown with Lang text; Gain, listed first,
        // is the default.
        public IReportElementSettingsEditorDefinition GetViewModeSetting(string settingKey)
        {
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ViewModes.Gain.ToString(), Lang.ViewMode_Gain()),
                new EnumSettingValueVO(ViewModes.Response.ToString(), Lang.ViewMode_Response())
            };
            var settingEditorDefinition = _stringAsEnumSettingEditor.CreateInstance();
            settingEditorDefinition.Initialize(settingKey, Lang.ViewMode_DisplayName(), Lang.ViewMode_Description(),
                items.First(), false, items.ToArray());
            return settingEditorDefinition;
        }

        // Smooth is listed first, so it is the default; Step is the other option.
        public IReportElementSettingsEditorDefinition GetCurveStyleSetting(string settingKey)
        {
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(CurveStyle.Smooth.ToString(), Lang.CurveStyle_Smooth()),
                new EnumSettingValueVO(CurveStyle.Step.ToString(), Lang.CurveStyle_Step())
            };
            var settingEditorDefinition = _stringAsEnumSettingEditor.CreateInstance();
            settingEditorDefinition.Initialize(settingKey, Lang.CurveStyle_DisplayName(), Lang.CurveStyle_Description(),
                items.First(), true, items.ToArray());
            return settingEditorDefinition;
        }

        // Offers RealEar and Coupler, stored by enum name.
        public IReportElementSettingsEditorDefinition GetFittingModeSetting(string settingKey)
        {
            var items = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler())
            };
            var settingEditorDefinition = _stringAsEnumSettingEditor.CreateInstance();
            // The default is a separately constructed value with the same key and text as the
            // first item (RealEar), not the list element itself.
            settingEditorDefinition.Initialize(settingKey, Lang.FittingModeDisplayName(), Lang.FittingDescription(),
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()), true,
                items.ToArray());
            return settingEditorDefinition;
        }

        // Thin typed wrappers, one per resource key, so the public methods never spell key
        // strings. Each call resolves its text again, so ResourceManager.GetString picks the
        // language from the thread's current UI culture at call time.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is this class's full name and the resources are read from this class's
            /// own assembly. If no resource set with that name exists there, GetString throws
            /// MissingManifestResourceException, not the exception from GetText.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition.NoiseReductionElementSettingsProvider",
                typeof(NoiseReductionElementSettingsProvider).Assembly);

            /// <summary>
            /// Curve1 to Curve6 name the items at key positions 0 to 5 in both per-curve methods.
            /// </summary>
            public static string Curve1_DisplayName()
            {
                return GetText("Curve1_DisplayName");
            }

            public static string Curve2_DisplayName()
            {
                return GetText("Curve2_DisplayName");
            }

            public static string Curve3_DisplayName()
            {
                return GetText("Curve3_DisplayName");
            }

            public static string Curve4_DisplayName()
            {
                return GetText("Curve4_DisplayName");
            }

            public static string Curve5_DisplayName()
            {
                return GetText("Curve5_DisplayName");
            }

            public static string Curve6_DisplayName()
            {
                return GetText("Curve6_DisplayName");
            }

            /// <summary>
            /// Used only for the scale editor's own title; its option labels skip Lang entirely.
            /// </summary>
            public static string Scale_DisplayName()
            {
                return GetText("Scale_DisplayName");
            }

            public static string Scale_Description()
            {
                return GetText("Scale_Description");
            }

            public static string CurveStyle_DisplayName()
            {
                return GetText("CurveStyle_DisplayName");
            }

            public static string CurveStyle_Description()
            {
                return GetText("CurveStyle_Description");
            }

            public static string CurveStyle_Smooth()
            {
                return GetText("CurveStyle_Smooth");
            }

            public static string CurveStyle_Step()
            {
                return GetText("CurveStyle_Step");
            }

            public static string ViewMode_Gain()
            {
                return GetText("ViewMode_Gain");
            }

            public static string ViewMode_Response()
            {
                return GetText("ViewMode_Response");
            }

            public static string ViewMode_DisplayName()
            {
                return GetText("ViewMode_DisplayName");
            }

            public static string ViewMode_Description()
            {
                return GetText("ViewMode_Description");
            }

            /// <summary>
            /// Names the ear editor; the Left and Right labels come from the separate enum resource
            /// provider.
            /// </summary>
            public static string Ear_DisplayName()
            {
                return GetText("Ear_DisplayName");
            }

            public static string Ear_Description()
            {
                return GetText("Ear_Description");
            }

            public static string CurveVisibility_DisplayName()
            {
                return GetText("CurveVisibility_DisplayName");
            }

            public static string CurveVisibility_Description()
            {
                return GetText("CurveVisibility_Description");
            }

            public static string CurveColors_DisplayName()
            {
                return GetText("CurveColors_DisplayName");
            }

            public static string CurveColors_Description()
            {
                return GetText("CurveColors_Description");
            }

            /// <summary>
            /// The fitting mode keys have no underscore after the group name. It is the key string,
            /// not the method name, that must match the resource.
            /// </summary>
            public static string FittingModeRealEar()
            {
                return GetText("FittingModeRealEar");
            }

            public static string FittingModeCoupler()
            {
                return GetText("FittingModeCoupler");
            }

            public static string FittingModeDisplayName()
            {
                return GetText("FittingModeDisplayName");
            }

            /// <summary>
            /// Passed as the fitting mode editor's description next to FittingModeDisplayName.
            /// </summary>
            public static string FittingDescription()
            {
                return GetText("FittingDescription");
            }

            /// <summary>
            /// Every wrapper funnels through this method. ResourceManager.GetString returns null
            /// when no culture, including the neutral one, has the key. That null is turned into an
            /// InvalidOperationException naming the key, so a missing entry stops the build of the
            /// editor instead of producing a blank label.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                return text;
            }
        }
    }
}
