/*
 * Describes the HIT IO Graph report element to the report builder: its type and version, its
 * default settings, the editors for those settings and how to create its view model. The
 * constructor takes the translated name and the "show only if content" texts from Lang and passes
 * them to the base class. RegisterSettingsEditors then adds editors for the ear, the output SPL
 * range and the header text. GetElementDefinitions returns defaults under the same keys ("Ear",
 * "SplLevelRange", "HeaderText"), so each default value matches a choice its editor offers.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.Interface;
using IxbeVel.Hit.HitPresentation.ViewModel.HitIOGraph;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.HitIOGraph
{
    /// <summary>
    /// Each GenerateLangText key below has a matching lookup method in the nested Lang class, which
    /// throws at runtime if the compiled resources lack that key.
    /// </summary>
    [GenerateLangText("DisplayName", "HIT IO Graph")]
    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]
    [GenerateLangText("SplLevelRangeDisplayName", "Output SPL Range")]
    [GenerateLangText("SplLevelRangeDescription", "Output SPL range for the Input/Output Graph.")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]
    [GenerateLangText("DefaultHeaderText", "HIT I/O")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class HitIOGraphDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Supplies the view model returned by CreateElement. The bool editor factory in the
        /// constructor goes to the base class and is not kept here.
        /// </summary>
        private readonly IObjectFactory<IHitIOGraphViewModel> _factory;
        /// <summary>
        /// Used twice, once for the ear choice and once for the SPL range choice.
        /// </summary>
        private IObjectFactory<IStringAsEnumSettingEditorDefinition> _stringAsEnumSettingFactory;
        /// <summary>
        /// Formats a range as text, for example lower 60 and upper 120 give "60...120 dB". That
        /// string is both the stored value and the shown label of a range choice.
        /// </summary>
        private const string RangeDispalyFormat = "{0}...{1} dB";
        private IObjectFactory<ITranslatableSettingEditorDefinition> _translatableSettingEditorFactory;

        /// <summary>
        /// Used both as ElementType and as the type of the default settings object, so both always
        /// carry the same identifier.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.HitIOGraph";
        internal const int ELEMENT_VERSION = 1;

        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        public override string SettingKey => "ShowOnlyIfContent";
        /// <summary>
        /// Looked up through Lang on each read, so a missing "Category" resource throws here, not
        /// at construction.
        /// </summary>
        public override string Tag => Lang.Category();

        /// <summary>
        /// Gives the display text for Ear values from StringResources. The stored value is still
        /// the member name from ToString().
        /// </summary>
        EnumResourceProvider<Ear> enumResource = new EnumResourceProvider<Ear>(typeof(StringResources));

        /// <summary>
        /// The base arguments are resolved through Lang before the body runs, so a missing resource
        /// makes construction throw before any factory field is set.
        /// </summary>
        public HitIOGraphDefinitionProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> stringAsEnumSettingFactory,
                                            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory,
                                            IObjectFactory<IHitIOGraphViewModel> factory,
                                            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditorFactory)
                                                : base(Lang.DisplayName(), 
                                                       boolSettingEditorDefinitionFactory, 
                                                       Lang.ShowOnlyIfContent(), 
                                                       Lang.ShowOnlyIfContent_Description())
        {
            _factory = factory;
            _stringAsEnumSettingFactory = stringAsEnumSettingFactory;
            _translatableSettingEditorFactory = translatableSettingEditorFactory;
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Runs the base registration first, then adds this element's own editors in order:
            // ear, range, header text.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            RegisterEarSetting(editorDefinitionRegistrator);
            RegisterRangeSettingEditor(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // The key "HeaderText" must match the key in GetDefaultSettings, so the editor and the
            // default refer to the same setting. Lang.DefaultHeaderText() supplies the starting
            // text.
            var headerDefaultItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var editor = _translatableSettingEditorFactory.CreateInstance();
            editor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), headerDefaultItem);
            return editor;
        }

        private void RegisterEarSetting(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Offers exactly two Ear members. Each choice stores the member name and shows the
            // resource text for that member.
            var earSettings = new[]
            {
                new EnumSettingValueVO(Ear.GL.ToString(), enumResource.GetString(Ear.GL)),
                new EnumSettingValueVO(Ear.GR.ToString(), enumResource.GetString(Ear.GR))
            };

            var editor = _stringAsEnumSettingFactory.CreateInstance();
            // earSettings.First() makes Ear.GL the editor's default, the same value
            // GetDefaultSettings stores under "Ear".
            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), earSettings.First(), validValues: earSettings.ToArray() );
            editorDefinitionRegistrator.RegisterSettingsEditor(editor); 
        }

        private void RegisterRangeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Fixed choices, each 60 dB wide and starting 10 dB above the one before: 50–110,
            // 60–120, 70–130 and 80–140.
            var ranges = new[]
            {
               new StandardTestConfigurationModel.Interface.Range(50,110),
               new StandardTestConfigurationModel.Interface.Range(60,120),
               new StandardTestConfigurationModel.Interface.Range(70,130),
               new StandardTestConfigurationModel.Interface.Range(80,140)
            };

            // Turns each range into a choice whose value and label are both the formatted string,
            // for example "70...130 dB". A RangeData with the same bounds is attached as the
            // payload.
            var earSettings = ranges.Select(x => new EnumSettingValueVO(GetRangeString(x.LowerBound, x.UpperBound),GetRangeString(x.LowerBound, x.UpperBound), new RangeData() { LowerBound = x.LowerBound, UpperBound = x.UpperBound })).ToList();

            var editor = _stringAsEnumSettingFactory.CreateInstance();
            // The default is built anew by GetEnumSettingForRange(70, 130). Its value string
            // "70...130 dB" equals the third choice's value. Unlike the ear editor, this call
            // passes an extra positional true before validValues.
            editor.Initialize("SplLevelRange", Lang.SplLevelRangeDisplayName(), Lang.SplLevelRangeDescription(), GetEnumSettingForRange(70, 130), true,  validValues: earSettings.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(editor);
        }

        public override IReportElement CreateElement()
        {
            // Each call asks the factory for a view model. This provider keeps no reference to it.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Builds a new settings object on each call. The "SplLevelRange" default is stored as
        /// complex XML holding RangeData 70/130, matching the range editor's default choice.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings() => 
            new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetStringSetting("Ear", Ear.GL.ToString())
                .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText())
                .SetComplexXmlSetting("SplLevelRange", new RangeData() { LowerBound = 70, UpperBound = 130 });

        /// <summary>
        /// Both arguments go through RangeDispalyFormat in the order lower, then upper.
        /// </summary>
        private string GetRangeString(int lower, int higher) => string.Format(RangeDispalyFormat, lower, higher);

        /// <summary>
        /// Builds a choice shaped like the ones in RegisterRangeSettingEditor, so a default made
        /// here carries the same value string and RangeData bounds as the list entry with those
        /// bounds.
        /// </summary>
        private EnumSettingValueVO GetEnumSettingForRange(int lower, int upper)
        {
            var data = new RangeData { LowerBound = lower, UpperBound = upper };
            return new EnumSettingValueVO(GetRangeString(lower, upper), GetRangeString(lower, upper), data);
        }


        /// <summary>
        /// Gives one method per resource key. Each method reads the string for the current UI
        /// culture from _rm and throws InvalidOperationException naming the key when the lookup
        /// returns null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string DisplayName()
            {
                var resource = _rm.GetString("DisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                }

                return resource;
            }
            public static string ShowOnlyIfContent()
            {
                var resource = _rm.GetString("ShowOnlyIfContent");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent");
                }

                return resource;
            }
            public static string ShowOnlyIfContent_Description()
            {
                var resource = _rm.GetString("ShowOnlyIfContent_Description");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent_Description");
                }

                return resource;
            }
            public static string Category()
            {
                var resource = _rm.GetString("Category");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Category");
                }

                return resource;
            }
            public static string EarStateDisplayName()
            {
                var resource = _rm.GetString("EarStateDisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
                }

                return resource;
            }
            public static string EarStateDescription()
            {
                var resource = _rm.GetString("EarStateDescription");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: EarStateDescription");
                }

                return resource;
            }
            public static string SplLevelRangeDisplayName()
            {
                var resource = _rm.GetString("SplLevelRangeDisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: SplLevelRangeDisplayName");
                }

                return resource;
            }
            public static string SplLevelRangeDescription()
            {
                var resource = _rm.GetString("SplLevelRangeDescription");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: SplLevelRangeDescription");
                }

                return resource;
            }
            public static string HeaderTextDisplayName()
            {
                var resource = _rm.GetString("HeaderTextDisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName");
                }

                return resource;
            }
            public static string HeaderTextDescription()
            {
                var resource = _rm.GetString("HeaderTextDescription");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: HeaderTextDescription");
                }

                return resource;
            }
            public static string DefaultHeaderText()
            {
                var resource = _rm.GetString("DefaultHeaderText");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DefaultHeaderText");
                }

                return resource;
            }
            /// <summary>
            /// Reads the resources embedded in this assembly under a base name built from the
            /// namespace and class name. It is created when the nested class is first used.
            /// </summary>
            static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager(
                    "IxbeVel.Hit.HitPresentation.DefinitionProvider.HitIOGraph.HitIOGraphDefinitionProvider",
                    typeof(HitIOGraphDefinitionProvider).Assembly);
        }
    }
}
