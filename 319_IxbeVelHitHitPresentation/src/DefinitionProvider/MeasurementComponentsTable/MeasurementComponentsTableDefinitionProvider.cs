/*
 * Describes the Measurement Components Table report element to the report builder. It gives the
 * element type and version, the default settings, the setting editors and the factory call that
 * makes the table's view model. The constructor passes the translated name and the "show only if
 * content" texts to the base class. RegisterSettingsEditors adds editors for the ear, the header
 * text and the HIT test type after the base editors. GetElementDefinitions returns defaults under
 * the same keys ("Ear", "HitTestType", "HeaderText"), and each editor's default choice matches the
 * stored default.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Hit.HitPresentation.ViewModel.MeasurementComponentsTable;
using IxbeVel.Hit.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace IxbeVel.Hit.HitPresentation.DefinitionProvider.MeasurementComponentsTable
{
    /// <summary>
    /// Each GenerateLangText key here has a matching Lang method below. A missing resource surfaces
    /// as an InvalidOperationException when that method is called.
    /// </summary>
    [GenerateLangText("Category", "HIT")]
    [GenerateLangText("DisplayName", "Measurement Components Table")]

    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Change Header Text")]

    [GenerateLangText("ShowOnlyIfContent", "Show Only If content")]
    [GenerateLangText("DefaultHeaderText", "Details")]

    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for.")]

    [GenerateLangText("TestTypeDisplayName", "Test Type")]
    [GenerateLangText("TestTypeDescription", "Select test type to show data for.")]

    [GenerateLangText("TestType_Standard", "Standard")]
    [GenerateLangText("TestType_FreeStyle", "FreeStyle")]

    [GenerateLangText("ShowOnlyIfContent_Description", "Show element only if data is available.")]

    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class MeasurementComponentsTableDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Source of the view model that CreateElement returns. The bool editor factory from the
        /// constructor goes only to the base class.
        /// </summary>
        private readonly IObjectFactory<IMeasurementComponentsTableViewModel> _factory;
        /// <summary>
        /// Shared by the ear and test type editors. Each call to CreateInstance gives the editor
        /// that is then initialized.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingEditorFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableStringSettingEditorFactory;

        /// <summary>
        /// Reused by ElementType and by the default settings object, so the two cannot drift apart.
        /// </summary>
        internal const string ELEMENT_TYPE = "IxbeVel.Hit.HitPresentation.DefinitionProvider.MeasurementComponentsTable";
        internal const int ELEMENT_VERSION = 1;

        /// <summary>
        /// Resolved through Lang on every read, not cached.
        /// </summary>
        public override string Tag => Lang.Category();
        public override string ElementType => ELEMENT_TYPE;
        public override int ElementVersion => ELEMENT_VERSION;
        public override string SettingKey => "ShowOnlyIfContent";

        /// <summary>
        /// Supplies localized labels for Ear members. The stored setting value is the member name.
        /// </summary>
        readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(StringResources));

        /// <summary>
        /// Lang is called while the base arguments are evaluated, so a missing DisplayName or
        /// ShowOnlyIfContent resource stops construction before any field is assigned.
        /// </summary>
        public MeasurementComponentsTableDefinitionProvider(IObjectFactory<IMeasurementComponentsTableViewModel> factory,
                                                            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
                                                            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingEditorFactory,
                                                            IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingEditorFactory)
                                                                :base(Lang.DisplayName(), boolSettingEditorFactory,Lang.ShowOnlyIfContent(), Lang.ShowOnlyIfContent_Description())
        {
            _enumSettingEditorFactory = enumSettingEditorFactory;
            _factory = factory;
            _translatableStringSettingEditorFactory = translatableSettingEditorFactory;
        }
        public override IReportElement CreateElement()
        {
            // Hands back whatever the view model factory creates. This provider does not keep or
            // reuse it.
            return _factory.CreateInstance();
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base editors are registered first, then ear, header text and test type, in that
            // order.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            editorDefinitionRegistrator.RegisterSettingsEditor(GetEarSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHeaderTextSettingEditor());
            editorDefinitionRegistrator.RegisterSettingsEditor(GetHitTestTypeSettingEditor());
        }

        private IReportElementSettingsEditorDefinition GetEarSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // Two choices, Ear.GL and Ear.GR. Each stores ToString() of the member and shows the
            // text from _earEnumResourceProvider.
            var earSettings = new[]
            {
                new EnumSettingValueVO(Ear.GL.ToString(), _earEnumResourceProvider.GetString(Ear.GL)),
                new EnumSettingValueVO(Ear.GR.ToString(), _earEnumResourceProvider.GetString(Ear.GR))
            };

            // earSettings.First() makes Ear.GL the default, matching the "Ear" value in
            // GetDefaultSettings. isWysWygSetting is passed as false by name.
            editor.Initialize("Ear", Lang.EarStateDisplayName(), Lang.EarStateDescription(), earSettings.First(), isWysWygSetting: false, validValues: earSettings.ToArray());
            return editor;
        }

        private IReportElementSettingsEditorDefinition GetHitTestTypeSettingEditor()
        {
            var editor = _enumSettingEditorFactory.CreateInstance();
            // Holds the test type choices. Each stores the HitTestTypes member name and shows the
            // Lang text for that member.
            var earSettings = new[]
            {
                new EnumSettingValueVO(HitTestTypes.Standard.ToString(),Lang.TestType_Standard()),
                new EnumSettingValueVO(HitTestTypes.FreeStyle.ToString(), Lang.TestType_FreeStyle()),
            };

            // earSettings.First() makes Standard the default here, the same as the "HitTestType"
            // value in GetDefaultSettings.
            editor.Initialize("HitTestType", Lang.TestTypeDisplayName(), Lang.TestTypeDescription(), earSettings.First(), isWysWygSetting: false, validValues: earSettings.ToArray());
            return editor;
        }

        /// <summary>
        /// Returns a new settings object on each call. Ear defaults to GL, the test type to
        /// Standard and the header to the translated default text.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings() => 
            new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                                    .SetStringSetting("Ear", Ear.GL.ToString())
                                    .SetStringSetting("HitTestType", HitTestTypes.Standard.ToString())
                                    .SetTranslatableSetting("HeaderText", Lang.DefaultHeaderText());



        private IReportElementSettingsEditorDefinition GetHeaderTextSettingEditor()
        {
            // Uses key "HeaderText", the key GetDefaultSettings writes with
            // SetTranslatableSetting, so the editor edits that stored value.
            var headerDefaultItem = new SettingEditorItem<string>("HeaderText", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            var editor = _translatableStringSettingEditorFactory.CreateInstance();
            editor.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), headerDefaultItem);
            return editor;
        }

        /// <summary>
        /// One lookup method per key. Each reads _rm for the current UI culture and throws
        /// InvalidOperationException naming the key when the result is null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string Category()
            {
                var resource = _rm.GetString("Category");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: Category");
                }

                return resource;
            }
            public static string DisplayName()
            {
                var resource = _rm.GetString("DisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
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
            public static string ShowOnlyIfContent()
            {
                var resource = _rm.GetString("ShowOnlyIfContent");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: ShowOnlyIfContent");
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
            public static string TestTypeDisplayName()
            {
                var resource = _rm.GetString("TestTypeDisplayName");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestTypeDisplayName");
                }

                return resource;
            }
            public static string TestTypeDescription()
            {
                var resource = _rm.GetString("TestTypeDescription");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestTypeDescription");
                }

                return resource;
            }
            public static string TestType_Standard()
            {
                var resource = _rm.GetString("TestType_Standard");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestType_Standard");
                }

                return resource;
            }
            public static string TestType_FreeStyle()
            {
                var resource = _rm.GetString("TestType_FreeStyle");
                if (resource == null)
                {
                    throw new System.InvalidOperationException("Could not find string resource with key: TestType_FreeStyle");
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
            /// <summary>
            /// Loads resources embedded in this assembly under a base name built from this class's
            /// namespace and name. It is created on first use of the nested class.
            /// </summary>
            static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager(
                    "IxbeVel.Hit.HitPresentation.DefinitionProvider.MeasurementComponentsTable.MeasurementComponentsTableDefinitionProvider",
                    typeof(MeasurementComponentsTableDefinitionProvider).Assembly);
        }
    }
}
