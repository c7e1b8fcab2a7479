/*
 * Describes one report element, a camera image table, to the report builder, and builds its
 * settings. GetDefinitions and GetElementDefinitions both return default settings from
 * GetDefaultSettings. CreateElement hands out table view models from an injected factory.
 * RegisterSettingsEditors adds five editors: ear, marker size, row count, and the left and right
 * date/time formats. The setting keys appear as string literals both in the editor registrations
 * and in GetDefaultSettings, so each key must be spelled the same in both places. All display text
 * comes from the nested Lang class, which throws if a resource key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation;
using NorsaVel.Utilities;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ReportElementDefinition.CamImage
{
    [GenerateLangText("CamImage", "Cam Image Table")]
    [GenerateLangText("CategoryTag", "Video Otoscopy")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [GenerateLangText("EarStateDisplayName", "Ear")]
    [GenerateLangText("EarStateDescription", "Select ear to show data for")]
    [GenerateLangText("DefineSizeDisplayName", "Define Size")]
    [GenerateLangText("DefineSizeDescription", "Defines Marker Size")]
    [GenerateLangText("ChidrenCountDisplayName", "Maximum number of rows")]
    [GenerateLangText("ChidrenCountDescription", "Sets maximum number of rows to be displayed.")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [GenerateLangText("DateDisplayName", "Date Formatting Setting")]
    [GenerateLangText("LeftDateTimeDescription", "Format the date on the left side.")]
    [GenerateLangText("TimeDisplayName", "Time Formatting Setting")]
    [GenerateLangText("RightDateTimeDescription", "Format the time on the Right side.")]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    public class TableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Each of these four factories is asked for a new object per use: the three editor
        /// factories once per registration, and the table factory once per CreateElement call.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IDoubleSettingEditorDefinition> _doubleSettingEditorDefinitionFactory;
        private readonly IObjectFactory<IStringFormatEditorDefinition> _stringFormatSettingEditor;
        private readonly IObjectFactory<ITableViewModel> _camImageTableFactory;


        /// <summary>
        /// Each accessor reads one key from _rm and throws InvalidOperationException instead of
        /// returning null, so a missing resource fails at the first call that needs it. The keys
        /// match the GenerateLangText attributes on the outer class.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string CamImage()
            {
                var value = _rm.GetString("CamImage");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: CamImage");
                }
                return value;
            }

            public static string CategoryTag()
            {
                var value = _rm.GetString("CategoryTag");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: CategoryTag");
                }
                return value;
            }

            public static string ShowOnlyDisplayName()
            {
                var value = _rm.GetString("ShowOnlyDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDisplayName");
                }
                return value;
            }

            public static string ShowOnlyDescription()
            {
                var value = _rm.GetString("ShowOnlyDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ShowOnlyDescription");
                }
                return value;
            }

            public static string EarStateDisplayName()
            {
                var value = _rm.GetString("EarStateDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: EarStateDisplayName");
                }
                return value;
            }

            public static string EarStateDescription()
            {
                var value = _rm.GetString("EarStateDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: EarStateDescription");
                }
                return value;
            }

            public static string DefineSizeDisplayName()
            {
                var value = _rm.GetString("DefineSizeDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DefineSizeDisplayName");
                }
                return value;
            }

            public static string DefineSizeDescription()
            {
                var value = _rm.GetString("DefineSizeDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DefineSizeDescription");
                }
                return value;
            }
            public static string ChidrenCountDisplayName()
            {
                var value = _rm.GetString("ChidrenCountDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ChidrenCountDisplayName");
                }
                return value;
            }

            public static string ChidrenCountDescription()
            {
                var value = _rm.GetString("ChidrenCountDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: ChidrenCountDescription");
                }
                return value;
            }
            public static string DateDisplayName()
            {
                var value = _rm.GetString("DateDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DateDisplayName");
                }
                return value;
            }

            public static string LeftDateTimeDescription()
            {
                var value = _rm.GetString("LeftDateTimeDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: LeftDateTimeDescription");
                }
                return value;
            }
            public static string TimeDisplayName()
            {
                var value = _rm.GetString("TimeDisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: TimeDisplayName");
                }
                return value;
            }

            public static string RightDateTimeDescription()
            {
                var value = _rm.GetString("RightDateTimeDescription");
                if (value == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: RightDateTimeDescription");
                }
                return value;
            }

            /// <summary>
            /// The resource base name is the outer class's full type name, looked up in that
            /// class's assembly. The static initializer runs before the first use of any Lang
            /// accessor.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(typeof(TableDefinitionProvider).FullName, typeof(TableDefinitionProvider).Assembly);
        }

        /// <summary>
        /// Returns true without reading either the definition or the settings.
        /// </summary>
        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Supplies the localized label for each Ear value shown in the ear editor, drawing on
        /// VideoOtoscopyResources.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earResourceProvider = new EnumResourceProvider<Ear>(typeof(VideoOtoscopyResources));

        /// <summary>
        /// This identifier is passed into both the element definition and every default settings
        /// object. Changing it changes the identity that saved settings are built with.
        /// </summary>
        public string ElementType { get; } = "IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ReportElementDefinition.CamImage";
        public int ElementVersion { get; } = 1;
        public string SettingKey { get; } = "ShowIfContentKey";
        /// <summary>
        /// Tag is set in the constructor through Lang, so a missing "CategoryTag" resource makes
        /// construction itself throw.
        /// </summary>
        public string Tag { get; } = Lang.CategoryTag();

        public TableDefinitionProvider(
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<ITableViewModel> camImageTableFactory,
            IObjectFactory<IStringFormatEditorDefinition> stringFormatSettingEditor,
            IObjectFactory<IDoubleSettingEditorDefinition> doubleSettingEditorDefinitionFactory)
        {
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _camImageTableFactory = camImageTableFactory;
            _doubleSettingEditorDefinitionFactory = doubleSettingEditorDefinitionFactory;
            _stringFormatSettingEditor = stringFormatSettingEditor;
        }

        /// <summary>
        /// Builds a new single-item list on each call. Its one definition carries the localized
        /// name, ElementType, a freshly built set of defaults and the category tag.
        /// </summary>
        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            var tags = new List<string> { Lang.CategoryTag() };
            return new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> { new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.CamImage(), ElementType, GetDefaultSettings(), tags) };
        }

        /// <summary>
        /// Returns whatever the table view-model factory produces, typed as a report element.
        /// </summary>
        public IReportElement CreateElement()
        {
            return _camImageTableFactory.CreateInstance();
        }

        /// <summary>
        /// Builds the same defaults that GetDefinitions embeds, as a new object on each call.
        /// </summary>
        public ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        /// <summary>
        /// Each helper below creates an editor definition, initializes it with a key that
        /// GetDefaultSettings also sets, and registers it with the given registrator.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            RegisterEarStateSettingEditor(editorDefinitionRegistrator);
            RegisterMarkerSizeSettingEditor(editorDefinitionRegistrator);
            RegisterChildrenCountSettingEditor(editorDefinitionRegistrator);
            RegisterLeftDateTimeStringFormattingEditor(editorDefinitionRegistrator);
            RegisterRightDateTimeStringFormattingEditor(editorDefinitionRegistrator);
        }

        private void RegisterRightDateTimeStringFormattingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var rightDateTimeSetting = _stringFormatSettingEditor.CreateInstance();
            // Ties the right-side format text to RightDateTimeSettingKey and its formatting type
            // to RightFormattingTypeKey. "{0:t}" is the .NET short-time pattern and equals the
            // default stored in GetDefaultSettings.
            rightDateTimeSetting.Initialize("RightDateTimeSettingKey", "RightFormattingTypeKey", Lang.TimeDisplayName(), Lang.RightDateTimeDescription(), "{0:t}");
            editorDefinitionRegistrator.RegisterSettingsEditor(rightDateTimeSetting);
        }

        private void RegisterLeftDateTimeStringFormattingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var dateTimeSetting = _stringFormatSettingEditor.CreateInstance();
            // "{0}" carries no format specifier, so the value is printed in its default string
            // form. This matches the LeftDateTimeSettingKey default in GetDefaultSettings.
            dateTimeSetting.Initialize("LeftDateTimeSettingKey", "LeftFormattingTypeKey", Lang.DateDisplayName(), Lang.LeftDateTimeDescription(), "{0}");
            editorDefinitionRegistrator.RegisterSettingsEditor(dateTimeSetting);
        }

        private void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Offers three choices: Left, Right and Default. Each stored value is the enum name
            // from ToString, and each label comes from _earResourceProvider.
            var enumValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), _earResourceProvider.GetString(Ear.Left)),
                new EnumSettingValueVO(Ear.Right.ToString(), _earResourceProvider.GetString(Ear.Right)),
                new EnumSettingValueVO(Ear.Default.ToString(), _earResourceProvider.GetString(Ear.Default))
            };
            var editorStateSetting = _enumSettingDefinitionFactory.CreateInstance();
            // enumValues.First() is the Left entry, which matches the Ear.Left default in
            // GetDefaultSettings. Reordering the list would change the editor's default without
            // changing the stored default.
            editorStateSetting.Initialize("EarState", Lang.EarStateDisplayName(), Lang.EarStateDescription(), enumValues.First(), enumValues.ToArray());
            editorDefinitionRegistrator.RegisterSettingsEditor(editorStateSetting);
        }
        private void RegisterMarkerSizeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var markerSizeSetting = _doubleSettingEditorDefinitionFactory.CreateInstance();
            // The 30 passed here equals the MakerSizeSettingKey default of 30 in
            // GetDefaultSettings. The key keeps that spelling in both places, and the two must
            // stay identical.
            markerSizeSetting.Initialize("MakerSizeSettingKey", Lang.DefineSizeDisplayName(), Lang.DefineSizeDescription(), 30, 8, 100);
            editorDefinitionRegistrator.RegisterSettingsEditor(markerSizeSetting);
        }

        private void RegisterChildrenCountSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            var childrenCountSetting = _doubleSettingEditorDefinitionFactory.CreateInstance();
            // The 100 passed here equals the ChildrenCountSettingKey default in
            // GetDefaultSettings, and 100 also appears as the last argument.
            childrenCountSetting.Initialize("ChildrenCountSettingKey", Lang.ChidrenCountDisplayName(), Lang.ChidrenCountDescription(), 100, 0, 100);
            editorDefinitionRegistrator.RegisterSettingsEditor(childrenCountSetting);
        }

        /// <summary>
        /// Each setter returns the settings object, so the chain builds a single object. Every key
        /// here pairs with an editor registered above. Both formatting-type keys default to
        /// FormattingType.DateTime, while the left and right format strings differ.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                .SetDoubleSetting("MakerSizeSettingKey", 30)
                .SetDoubleSetting("ChildrenCountSettingKey", 100)
                .SetStringSetting("EarState", Ear.Left.ToString())
                .SetTranslatableSetting("LeftDateTimeSettingKey", "{0}")
                .SetTranslatableSetting("RightDateTimeSettingKey", "{0:t}")
                .SetStringSetting("LeftFormattingTypeKey", FormattingType.DateTime.ToString())
                .SetStringSetting("RightFormattingTypeKey", FormattingType.DateTime.ToString());
        }
    }
}
