/*
 * Describes a DP I/O graph report element to the report builder and manages its setup. It creates
 * a new graph view model per element, builds the element's default settings, and registers the
 * setting editors users change those settings with. The editors in RegisterSettingsEditors and the
 * defaults in GetDefaultSettings use the same string keys, such as "DpIoGraphViewMode" and
 * "DpIoCurve1Color", so a key renamed in one place must be renamed in the other. Default values
 * and several ready-made editors come from the injected DP I/O settings provider. The nested Lang
 * class supplies every caption and description from a ResourceManager and throws if a key is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph
{
    //===============================================================
    [RegisterType(typeof (IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DpIoGraph", "DP I/O Graph")]
    [GenerateLangText("DpIoGraphTag_OAE", "Otoacoustic Emission")]
    [GenerateLangText("DefaultYAxisCaption", "")]
    [GenerateLangText("YAxisCaptionSetting_DisplayName", "Y-Axis")]
    [GenerateLangText("DefaultXAxisCaption", "DP I/O")]
    [GenerateLangText("XAxisCaptionSetting_DisplayName", "X-Axis")]
    [GenerateLangText("Curve1_DisplayName", "Curve 1")]
    [GenerateLangText("Curve2_DisplayName", "Curve 2")]
    [GenerateLangText("Curve3_DisplayName", "Curve 3")]
    [GenerateLangText("Curve4_DisplayName", "Curve 4")]
    [GenerateLangText("Curve5_DisplayName", "Curve 5")]
    [GenerateLangText("Curve6_DisplayName", "Curve 6")]
    [GenerateLangText("AxisCaption", "Axis Caption")]
    [GenerateLangText("AxisCaptionDescription", "The caption to show next to X-axis & Y-axis.(Leaving it empty will remove the caption)")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the color that is used for curves")]
    [GenerateLangText("ViewModeDisplayName", "Ear")]
    [GenerateLangText("ViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    public class DpIoGraphDefinitionProvider : ElementDefinitionProviderBase, IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        // Returned by ElementVersion and passed with ElementType into the ReportElementSettingsVO
        // built by GetDefaultSettings, so the stored defaults carry this version number.
        private const int ELEMENT_VERSION = 1;
        // Fixed identity string returned by ElementType, and through it written into every default
        // settings object.
        private const string ELEMENT_TYPE = @"IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph";
        // Called once per CreateElement call, so each report element gets its own view model
        // instance.
        private readonly IObjectFactory<IDpIoGraphViewModel> _factory;
        // Supplies default values to GetDefaultSettings and the ready-made editor definitions for
        // normative data, displayed DP, overlays, curve visibility and graph settings.
        private readonly IDpIoReportElementSettingsProvider _reportElementSettingProvider;
        // Creates a fresh translatable editor for the two axis captions each time
        // RegisterSettingsEditors runs.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        // Creates a fresh string-as-enum editor for the ear choice each time
        // RegisterSettingsEditors runs.
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        // Creates the color editor that groups the six curve color items in
        // RegisterSettingsEditors.
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        #region Ctor

       // The bool editor factory and the show-only caption and description go only to the base
       // constructor, and this class keeps no reference to them. The three Lang calls run during
       // construction, so a missing resource key throws InvalidOperationException before the
       // provider exists.
       public DpIoGraphDefinitionProvider(IObjectFactory<IDpIoGraphViewModel> factory, IDpIoReportElementSettingsProvider reportElementSettingProvider,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
           IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.DpIoGraph(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _reportElementSettingProvider = reportElementSettingProvider;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
        }
        #endregion

       

        // Builds a new settings object on every call, so callers never share or change one
        // instance of the defaults.
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        // Returns a bare instance from the factory with no settings applied. Settings reach the
        // view model elsewhere.
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public override string Tag
        {
            // Resolved from resources on every get, so the tag follows the current UI culture when
            // it is read.
            get { return Lang.DpIoGraphTag_OAE(); }
        }

        public override string ElementType
        {
            get
            {
                return ELEMENT_TYPE;
            }
        }

        public override string SettingKey
        {
            // A constant key handed to the base type or framework. It is not one of the keys
            // written by GetDefaultSettings.
            get { return "ShowIfContentKey"; }
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Ignores both arguments and always reports success, so creation never stops here.
            return true;
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        //===============================================================
        private List<EnumSettingValueVO> GetValidDpTableViewModeValues()
        {
            // Builds two entries, Left then Right. The stored value is the OaeViewMode member
            // name, for example "Left", and the display text is the localized label. A new ear
            // mode would need an entry here.
            var enumSettingValueVOs = new List<EnumSettingValueVO>()
            {
                new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(OaeViewMode.Right.ToString(), Lang.Right())
            };
            return enumSettingValueVOs;
        }

        // Runs the base registration first, then registers eight editors, each with its
        // SettingsOrder number: ear, axis captions, curve colors, normative data, displayed DP,
        // overlays, curve visibility and graph settings. The last five are built by the settings
        // provider from the key strings passed in, and those keys match the ones
        // GetDefaultSettings fills where both name them.
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            var viewModeDisplayName = Lang.ViewModeDisplayName();
            var viewModeDescription = Lang.ViewModeDescription();
            var validDpTableViewModeValue = GetValidDpTableViewModeValues();

            // A new editor per call, so registering twice gives two separate definitions.
            var enumSettingDefinition = _enumSettingDefinitionFactory.CreateInstance();
            // The editor's own default entry is built here as a new Left value, apart from the
            // list. The stored default for the same key comes from the provider's
            // GetDefaultViewMode in GetDefaultSettings.
            enumSettingDefinition.Initialize(@"DpIoGraphViewMode", viewModeDisplayName, viewModeDescription, new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
                validDpTableViewModeValue.ToArray());
            // The enum is cast to int because the registrator takes a plain position number.
            editorDefinitionRegistrator.RegisterSettingsEditor(enumSettingDefinition, (int)SettingsOrder.Ear);

            //Axis Caption

            var yAxisCaption = new SettingEditorItem<string>("DpIoGraphYAxisCaption", Lang.YAxisCaptionSetting_DisplayName(), Lang.DefaultYAxisCaption());
            // Each item pairs a setting key with a localized display name and a localized default
            // caption. The keys match the two SetTranslatableSetting calls in GetDefaultSettings.
            var xAxisCaption = new SettingEditorItem<string>("DpIoGraphXAxisCaption", Lang.XAxisCaptionSetting_DisplayName(), Lang.DefaultXAxisCaption());
            var translatableEditor = _translatableEditorDefinitionFactory.CreateInstance();
            // The X item is passed before the Y item, so one editor carries both captions in that
            // order.
            translatableEditor.Initialize(Lang.AxisCaption(), Lang.AxisCaptionDescription(), xAxisCaption, yAxisCaption);
            editorDefinitionRegistrator.RegisterSettingsEditor(translatableEditor, (int)SettingsOrder.AxisCaption);

            //Curve Color

            var curve1Item = new SettingEditorItem<string>("DpIoCurve1Color", Lang.Curve1_DisplayName(), @"#9400D3", true);
            // Each curve item holds a key, a localized label, a default color as a "#RRGGBB" hex
            // string, and a true flag. Keys DpIoCurve1Color to DpIoCurve6Color match
            // GetDefaultSettings, which takes its stored colors from GetDefaultCurveColor(1..6)
            // instead.
            var curve2Item = new SettingEditorItem<string>("DpIoCurve2Color", Lang.Curve2_DisplayName(), @"#FF8C00", true);
            var curve3Item = new SettingEditorItem<string>("DpIoCurve3Color", Lang.Curve3_DisplayName(), @"#87CEFA", true);
            var curve4Item = new SettingEditorItem<string>("DpIoCurve4Color", Lang.Curve4_DisplayName(), @"#008000", true);
            var curve5Item = new SettingEditorItem<string>("DpIoCurve5Color", Lang.Curve5_DisplayName(), @"#FF69B4", true);
            var curve6Item = new SettingEditorItem<string>("DpIoCurve6Color", Lang.Curve6_DisplayName(), @"#FFFF00", true);

            var curveColorDefinition = _colorSettingEditorDefinitionFactory.CreateInstance();
            // All six items go into one color editor, in curve order 1 to 6.
            curveColorDefinition.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), curve1Item, curve2Item, curve3Item, curve4Item, curve5Item, curve6Item);
            // Registered at CurveColor position 3, although it is the third editor registered
            // here.
            editorDefinitionRegistrator.RegisterSettingsEditor(curveColorDefinition, (int)SettingsOrder.CurveColor);

            //Normative Data
            editorDefinitionRegistrator.RegisterSettingsEditor(_reportElementSettingProvider.GetNormativeDataSelectionElementSetting("NormativeDataSelection"),
                (int)SettingsOrder.NormativeDataSelection);

            //DisplayedDP
            editorDefinitionRegistrator.RegisterSettingsEditor(_reportElementSettingProvider.GetDisplayedDpElementSetting("DisplayedDP"), (int)SettingsOrder.DisplayedDp);

            //OverlaySelection
            editorDefinitionRegistrator.RegisterSettingsEditor(
                _reportElementSettingProvider.GetOverlaySelectionElementSetting("NormativeDataOverLaySelection", "NoiseFloorOverLaySelection", "OneStandardDeviationOverLaySelection", "TwoStandardDeviationOverLaySelection", "InternalNoiseLevelOverLaySelection", "DpIoShowHistoricDataOverlay"),
                (int)SettingsOrder.OverlaySelection);

            //Ear Curve visibility
            editorDefinitionRegistrator.RegisterSettingsEditor(_reportElementSettingProvider.GetCurveVisibilityElementSetting("DpIoEarCurveVisibility", "Curve1Visibility", "Curve2Visibility", "Curve3Visibility", "Curve4Visibility", "Curve5Visibility", "Curve6Visibility"),
                (int)SettingsOrder.CurveVisibility);

            //Graph Settings

            editorDefinitionRegistrator.RegisterSettingsEditor(_reportElementSettingProvider.GetGraphSettingsElementSetting("DpIoGraphSettings", "DpOutputScaleMax", "DpOutputScaleMin", "InputScaleMax", "InputScaleMin"),
                (int)SettingsOrder.GraphSettings);
        }

        //===============================================================

        private enum SettingsOrder : int
        {
            /// <summary>
            /// Members take values from zero in declaration order: Ear 0, DisplayedDp 1,
            /// GraphSettings 2, CurveColor 3, CurveVisibility 4, NormativeDataSelection 5,
            /// OverlaySelection 6, AxisCaption 7. The order of registration calls does not change
            /// these numbers, and adding a member in the middle shifts every later value.
            /// </summary>
            Ear,
            DisplayedDp,
            GraphSettings,
            CurveColor,
            CurveVisibility,
            NormativeDataSelection,
            OverlaySelection,
            AxisCaption,
        }

        // Chains setters onto a new settings object stamped with ElementType and ElementVersion.
        // Provider-backed values come first, then fixed ones: all six curves visible; normative
        // data and noise floor overlays on; both standard deviation and internal noise overlays
        // off; DP output scale -30 to 30; input scale 35 to 75.
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The explicit cast throws InvalidCastException if the provider returns an object that
            // is not a NormativeData, and no settings are built in that case. A null return casts
            // to null without error.
            var defaultNormativeData = (NormativeData)_reportElementSettingProvider.GetDefaultNormative();

            // Color values come from GetDefaultCurveColor with 1-based indices, so index 1 feeds
            // DpIoCurve1Color and index 6 feeds DpIoCurve6Color.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetTranslatableSetting("DpIoGraphXAxisCaption", _reportElementSettingProvider.GetDefaultXAxisCaption())
                .SetTranslatableSetting("DpIoGraphYAxisCaption", _reportElementSettingProvider.GetDefaultYAxisCaption())
                .SetStringSetting("DpIoGraphViewMode", _reportElementSettingProvider.GetDefaultViewMode())
                .SetStringSetting("NormativeDataSelection", _reportElementSettingProvider.GetDefaultNormativeData())
                .SetStringSetting("DisplayedDP", _reportElementSettingProvider.GetDefaultDPType())
                .SetColorSetting("DpIoCurve1Color", _reportElementSettingProvider.GetDefaultCurveColor(1))
                .SetColorSetting("DpIoCurve2Color", _reportElementSettingProvider.GetDefaultCurveColor(2))
                .SetColorSetting("DpIoCurve3Color", _reportElementSettingProvider.GetDefaultCurveColor(3))
                .SetColorSetting("DpIoCurve4Color", _reportElementSettingProvider.GetDefaultCurveColor(4))
                .SetColorSetting("DpIoCurve5Color", _reportElementSettingProvider.GetDefaultCurveColor(5))
                .SetColorSetting("DpIoCurve6Color", _reportElementSettingProvider.GetDefaultCurveColor(6))
                .SetBooleanSetting("Curve1Visibility", true)
                .SetBooleanSetting("Curve2Visibility", true)
                .SetBooleanSetting("Curve3Visibility", true)
                .SetBooleanSetting("Curve4Visibility", true)
                .SetBooleanSetting("Curve5Visibility", true)
                .SetBooleanSetting("Curve6Visibility", true)
                .SetBooleanSetting("NormativeDataOverLaySelection", true)
                .SetBooleanSetting("NoiseFloorOverLaySelection", true)
                .SetBooleanSetting("OneStandardDeviationOverLaySelection", false)
                .SetBooleanSetting("TwoStandardDeviationOverLaySelection", false)
                .SetBooleanSetting("InternalNoiseLevelOverLaySelection", false)
                .SetIntSetting("DpOutputScaleMax", 30)
                .SetIntSetting("DpOutputScaleMin", (-30))
                .SetIntSetting("InputScaleMax", 75)
                .SetIntSetting("InputScaleMin", 35)
                .SetComplexXmlSetting("NormativeDataSelection", defaultNormativeData);
        }

        #region generated
        // Marks the generated lookup class so coverage tools skip it.
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// One shared manager for every lookup. Its base name is this provider's full type
            /// name, and it reads from the assembly that holds the provider. It is created the
            /// first time any Lang member is used.
            /// </summary>
            private static global::System.Resources.ResourceManager _rm
                = new global::System.Resources.ResourceManager(@"IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph.DpIoGraphDefinitionProvider",
                    typeof(DpIoGraphDefinitionProvider).Assembly);

            /// <summary>
            /// Each lookup in this class follows one pattern: GetString with the current UI
            /// culture, then an InvalidOperationException naming the key if the result is null.
            /// This one supplies the element's display name to the base constructor.
            /// </summary>
            public static string DpIoGraph()
            {
                string s = _rm.GetString(@"DpIoGraph");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"DpIoGraph");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Otoacoustic Emission.
            /// </summary>
            public static string DpIoGraphTag_OAE()
            {
                // Read by the Tag property on every access.
                string s = _rm.GetString(@"DpIoGraphTag_OAE");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"DpIoGraphTag_OAE");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to .
            /// </summary>
            public static string DefaultYAxisCaption()
            {
                // Only a null lookup throws. Whatever the resource holds is returned unchanged as
                // the Y-axis item's default caption.
                string s = _rm.GetString(@"DefaultYAxisCaption");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"DefaultYAxisCaption");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Y-Axis.
            /// </summary>
            public static string YAxisCaptionSetting_DisplayName()
            {
                // Label for the Y-axis caption item inside the translatable editor.
                string s = _rm.GetString(@"YAxisCaptionSetting_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"YAxisCaptionSetting_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to DP I/O.
            /// </summary>
            public static string DefaultXAxisCaption()
            {
                // Default text for the X-axis caption item in RegisterSettingsEditors. The stored
                // default comes from GetDefaultXAxisCaption on the provider instead.
                string s = _rm.GetString(@"DefaultXAxisCaption");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"DefaultXAxisCaption");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to X-Axis.
            /// </summary>
            public static string XAxisCaptionSetting_DisplayName()
            {
                string s = _rm.GetString(@"XAxisCaptionSetting_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"XAxisCaptionSetting_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 1.
            /// </summary>
            public static string Curve1_DisplayName()
            {
                // Curve labels 1 to 6 each name one color item, in the same index order as the
                // DpIoCurveNColor keys.
                string s = _rm.GetString(@"Curve1_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve1_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 2.
            /// </summary>
            public static string Curve2_DisplayName()
            {
                string s = _rm.GetString(@"Curve2_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve2_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 3.
            /// </summary>
            public static string Curve3_DisplayName()
            {
                string s = _rm.GetString(@"Curve3_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve3_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 4.
            /// </summary>
            public static string Curve4_DisplayName()
            {
                string s = _rm.GetString(@"Curve4_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve4_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 5.
            /// </summary>
            public static string Curve5_DisplayName()
            {
                string s = _rm.GetString(@"Curve5_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve5_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve 6.
            /// </summary>
            public static string Curve6_DisplayName()
            {
                string s = _rm.GetString(@"Curve6_DisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Curve6_DisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Axis Caption.
            /// </summary>
            public static string AxisCaption()
            {
                // Caption of the single translatable editor that holds both axis items.
                string s = _rm.GetString(@"AxisCaption");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"AxisCaption");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to The caption to show next to X-axis &amp; Y-axis.(Leaving it empty will remove the caption).
            /// </summary>
            public static string AxisCaptionDescription()
            {
                // Description shown with that axis caption editor.
                string s = _rm.GetString(@"AxisCaptionDescription");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"AxisCaptionDescription");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Curve Color.
            /// </summary>
            public static string CurveColorCaption()
            {
                // Caption of the color editor that groups all six curve items.
                string s = _rm.GetString(@"CurveColorCaption");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"CurveColorCaption");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Change the color that is used for curves.
            /// </summary>
            public static string CurveColorDescription()
            {
                string s = _rm.GetString(@"CurveColorDescription");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"CurveColorDescription");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Ear.
            /// </summary>
            public static string ViewModeDisplayName()
            {
                // Display name of the ear selection editor keyed "DpIoGraphViewMode".
                string s = _rm.GetString(@"ViewModeDisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"ViewModeDisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Choose from which ear the graph should show data for..
            /// </summary>
            public static string ViewModeDescription()
            {
                string s = _rm.GetString(@"ViewModeDescription");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"ViewModeDescription");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Show Only If content.
            /// </summary>
            public static string ShowOnlyDisplayName()
            {
                // Called during construction through the base constructor arguments, so a missing
                // key here makes the provider fail to construct.
                string s = _rm.GetString(@"ShowOnlyDisplayName");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"ShowOnlyDisplayName");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Show element only if data is available.
            /// </summary>
            public static string ShowOnlyDescription()
            {
                // Also used only in the base constructor call, next to ShowOnlyDisplayName.
                string s = _rm.GetString(@"ShowOnlyDescription");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"ShowOnlyDescription");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Left.
            /// </summary>
            public static string Left()
            {
                // Called twice per RegisterSettingsEditors run: once for the list of valid values
                // and once for the editor's default entry.
                string s = _rm.GetString(@"Left");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Left");
                }

                return s;
            }

            /// <summary>
            /// Looks up a localized string similar to Right.
            /// </summary>
            public static string Right()
            {
                // Used only in GetValidDpTableViewModeValues, as the display text for the Right
                // entry.
                string s = _rm.GetString(@"Right");

                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + @"Right");
                }

                return s;
            }
        }
        #endregion
    }
    //===============================================================
}
