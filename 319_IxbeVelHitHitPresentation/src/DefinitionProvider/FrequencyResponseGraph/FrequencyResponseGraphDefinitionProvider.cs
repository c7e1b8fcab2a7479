/*
 * Defines a report element that shows a frequency response graph. It creates the element through
 * an injected view model factory, supplies the default settings, and registers four setting
 * editors (ear, gain offset, SPL level range, header text) after the editors of the base class.
 * The defaults in GetDefaultSettings agree with the option each editor preselects: Left ear, gain
 * offset 60, and range 50...140 dB. All display text comes from the nested Lang class, which reads
 * a resource manager and throws when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.FrequencyResponseGraph
{
    /// <summary>
    /// Each attribute pairs a resource key with English text, and the keys match the ones the Lang
    /// methods below pass to GetText.
    /// </summary>
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "Frequency Response")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("DisplayName", "Standard Frequency Response Graph")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("GainOffset_DisplayName", "Gain Offset")]
    [GenerateLangText("GainOffset_Description", "Gain offset in dB for the gain axis (secondary Y-axis).")]
    [GenerateLangText("SplLevelRangeDisplayName", "Level Range for SPL Axis")]
    [GenerateLangText("SplLevelRangeDescription", "Level range for the SPL axis for the frequency response.")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class FrequencyResponseGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Creates the view model that CreateElement returns as the report element.
        /// </summary>
        private readonly IObjectFactory<IFrequencyResponseGraphViewModel> _factory;
        /// <summary>
        /// Called once in each of the ear, gain offset and SPL level range editor builders.
        /// </summary>
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;

        /// <summary>
        /// Used for both the key and the display text of a range option, so 50 and 140 become
        /// "50...140 dB".
        /// </summary>
        private const string RangeDispalyFormat = "{0}...{1} dB";

        /// <summary>
        /// Also passed to the settings value object in GetDefaultSettings.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.StandardFrequencyResponseGraph";
        internal const int ELEMENT_VERSION = 1;

        public override string Tag
        {
            get { return Lang.Category(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        /// <summary>
        /// boolSettingEditorFactory is not stored here; it goes to the base constructor with the
        /// display name and the show-only-if-content texts. Those Lang calls run before the body,
        /// so a missing resource makes construction throw InvalidOperationException.
        /// </summary>
        public FrequencyResponseGraphDefinitionProvider(IObjectFactory<IFrequencyResponseGraphViewModel> factory, IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableStringSettingEditorFactory)
            : base(Lang.DisplayName(), boolSettingEditorFactory, Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _translatableStringSettingEditorFactory = translatableStringSettingEditorFactory;
        }

        /// <summary>
        /// The implicit values 0 to 3 are passed as the order index when each editor is registered,
        /// so reordering these members changes those indexes.
        /// </summary>
        private enum SettingsOrder
        {
            Ear,
            GainOffset,
            LevelRangeForSplAxis,
            HeaderText
        }

        /// <summary>
        /// Supplies the localized display names for the ear options, read from StringResources.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Builds a new default settings object on every call.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // The setting keys must match the keys the editors are initialized with. The gain
            // offset is stored as the string "60", and the range is stored as XML RangeData with
            // the same bounds as the editor's 50...140 option.
            return new ReportElementSettingsVO(ELEMENT_TYPE, 1)
                .SetStringSetting("Ear", Ear.Left.ToString())
                .SetStringSetting("GainOffset", "60")
                .SetComplexXmlSetting("SplLevelRange", new RangeData { LowerBound = 50, UpperBound = 140 })
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());
        }

        /// <summary>
        /// Names the show-only-if-content setting whose texts go to the base constructor.
        /// </summary>
        public override string SettingKey
        {
            get { return "ShowOnlyIfContent"; }
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base editors are registered first, and the four editors below then pass explicit
            // order indexes from SettingsOrder.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);

            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor(), (int)SettingsOrder.Ear);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetGainOffsetSettingEditor(), (int)SettingsOrder.GainOffset);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetSplLevelRangeSettingEditor(), (int)SettingsOrder.LevelRangeForSplAxis);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor(), (int)SettingsOrder.HeaderText);
        }


        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {

            // Pairs the HeaderText key with the localized default header, matching the
            // translatable default in GetDefaultSettings.
            var item = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var result = _translatableStringSettingEditorFactory.CreateInstance();
            result.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), item);

            return result;
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            // The key is the enum name and the display text is localized. Left is listed first, so
            // values.First() makes it the preselected option.
            var values = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earEnumResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earEnumResourceProvider.GetString(Ear.Right))
            };

            var result = _enumSettingEditorFactory.CreateInstance();
            result.Initialize("Ear",
                Lang.EarStateDisplayName(),
                Lang.EarStateDescription(),
                values.First(),
                false,
                values.ToArray());

            return result;
        }

        private IReportElementSettingsEditorDefinition GetGainOffsetSettingEditor()
        {
            var values = new List<EnumSettingValueVO>();
            
            // Produces ten options from 0 to 90 in steps of 10. The loop excludes 100.
            for (int i = 0; i < 100; i += 10)
            {
                // The key is formatted with the invariant culture so it matches the stored "60",
                // while the display text uses the current culture.
                values.Add(new EnumSettingValueVO(i.ToString(CultureInfo.InvariantCulture), i.ToString()));
            }
            var result = _enumSettingEditorFactory.CreateInstance();
            // The preselected option is the one keyed "60". First throws if no option has that
            // key, so any change to the loop bounds or step must still produce 60.
            result.Initialize("GainOffset",
                                    Lang.GainOffset_DisplayName(),
                                    Lang.GainOffset_Description(),
                                    values.First(x => x.ValueKey == 60.ToString(CultureInfo.InvariantCulture)), true,
                                    values.ToArray());

            return result;
        }

        private IReportElementSettingsEditorDefinition GetSplLevelRangeSettingEditor()
        {
            // Four ranges, each 90 dB wide, with bounds moving up in steps of 10 dB.
            var values = new List<Range>
            {
                new Range(30, 120),
                new Range(40, 130), 
                new Range(50, 140), 
                new Range(60, 150),
            };

            // Key and display text are the same formatted string, for example "30...120 dB", and a
            // RangeData with the bounds rides along as the option's value.
            var enumSettings = values.Select(x => new EnumSettingValueVO(GetRangeString(x.LowerBound, x.UpperBound), GetRangeString(x.LowerBound, x.UpperBound), new RangeData { LowerBound = x.LowerBound, UpperBound = x.UpperBound })).ToList();

            var levelSetting = _enumSettingEditorFactory.CreateInstance();
            // The default is a separate object built by GetEnumSettingForRange(50, 140). Its key
            // equals that of the third option in the list.
            levelSetting.Initialize("SplLevelRange", Lang.SplLevelRangeDisplayName(), Lang.SplLevelRangeDescription(),
                                    GetEnumSettingForRange(50, 140), true,
                                    enumSettings.ToArray());
            return levelSetting;
        }

        private string GetRangeString(int lower, int higher)
        {
            // Formats with the current culture. The arguments are integers.
            return string.Format(RangeDispalyFormat, lower, higher);
        }

        private EnumSettingValueVO GetEnumSettingForRange(int lower, int upper)
        {
            // Builds the same key, text and payload that the Select in
            // GetSplLevelRangeSettingEditor produces for these bounds.
            var rangeData = new RangeData { LowerBound = lower, UpperBound = upper };
            return new EnumSettingValueVO(GetRangeString(lower, upper), GetRangeString(lower, upper), rangeData);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name is the provider's full type name, and the resources are looked up in
            /// the provider's own assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Hit.HitPresentation.DefinitionProvider.FrequencyResponseGraph.FrequencyResponseGraphDefinitionProvider", typeof(FrequencyResponseGraphDefinitionProvider).Assembly);

            /// <summary>
            /// Turns a missing resource into an InvalidOperationException that names the key,
            /// instead of returning null.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// Each accessor wraps GetText with one fixed key, so every call repeats the lookup for
            /// the current UI culture.
            /// </summary>
            public static string HeaderTextDisplayName() { return GetText("HeaderTextDisplayName"); }

            public static string HeaderTextDescription() { return GetText("HeaderTextDescription"); }

            public static string DefaultHeaderText() { return GetText("DefaultHeaderText"); }

            public static string Left() { return GetText("Left"); }

            public static string Category() { return GetText("Category"); }

            public static string DisplayName() { return GetText("DisplayName"); }

            public static string Right() { return GetText("Right"); }

            public static string EarStateDisplayName() { return GetText("EarStateDisplayName"); }

            public static string EarStateDescription() { return GetText("EarStateDescription"); }

            public static string GainOffset_DisplayName() { return GetText("GainOffset_DisplayName"); }

            public static string GainOffset_Description() { return GetText("GainOffset_Description"); }

            public static string SplLevelRangeDisplayName() { return GetText("SplLevelRangeDisplayName"); }

            public static string SplLevelRangeDescription() { return GetText("SplLevelRangeDescription"); }

            public static string ShowOnlyIfContent() { return GetText("ShowOnlyIfContent"); }

            public static string ShowOnlyIfContent_Description() { return GetText("ShowOnlyIfContent_Description"); }
        }
    }
}
