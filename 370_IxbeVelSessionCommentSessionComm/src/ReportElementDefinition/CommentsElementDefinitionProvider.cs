/*
 * Describes the comments element to the report builder and supplies its instances, default
 * settings and settings editors. GetDefinitions offers one definition carrying a translated name,
 * one tag and the defaults built by GetDefaultReportElementSettings. CreateElement hands out view
 * models from an injected factory. RegisterSettingsEditors builds editors bound to the same key
 * strings the defaults set, so a key renamed in one place must be renamed in the other. The nested
 * Lang class reads localized text from the assembly's resources and throws when a key is missing.
 * ElementTypeName and the settings version are also what CommentsElementSettingMigrator1_2 keys
 * on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element.CloneableContent;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.SessionComment.SessionCommentPresentation.ReportElementDefinition
{
    using ReportElementDefinition = IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;

    /// <summary>
    /// Each GenerateLangText key pairs with a Lang method of the same name that reads that key from
    /// the resource manager. The RegisterType attributes name the three provider interfaces the
    /// class is registered under.
    /// </summary>
    [GenerateLangText("Name", "Comments Field")]
    [GenerateLangText("CommentsElementTag_Session", "Session")]
    [GenerateLangText("Hint_Display", "Hint")]
    [GenerateLangText("Hint_Description", "If you change height of the Comment Field the height will be fixed. "
                                                + "If you don't change the height it will dynamically resize to match the number of line in the comment.")]
    [GenerateLangText("ShowComments_Description", "Show or hide module specific comments")]
    [GenerateLangText("Behavior_Display", "Element Behavior")]
    [GenerateLangText("Behavior_Description", "Show element resize behavior")]
    [GenerateLangText("Behavior_Fixed", "Fixed size element")]
    [GenerateLangText("Behavior_Grow", "Grow dynamically")]
    [GenerateLangText("Behavior_Tail", "Create tail element")]
    [GenerateLangText("HeaderTextDisplayName", "Comments Header")]
    [GenerateLangText("HeaderTextDescription", "Specify text for comment header.")]
    [GenerateLangText("Header_DisplayValue", "Report Comments")]
    [GenerateLangText("ShowTail_Display", "Show Tail Element")]
    [GenerateLangText("ShowTail_Description", "If Checked, tail element will appear on overflow page at the end of the document")]
    [RegisterType(typeof(ICloneableContentDefinitionProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]    
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class CommentsElementDefinitionProvider : ICloneableContentDefinitionProvider
    {
        /// <summary>
        /// The setting identifier for the box format setting.
        /// </summary>
        public const string BOX_FORMAT_SETTING_KEY = "BOXFORMAT";

        // Key under which the default settings store the translated hint explaining fixed versus
        // dynamic height.
        public const string ReadOnlyTextKey = "READONLY_TEXT";

        // Stamped into every default settings object and reported as ElementVersion;
        // CommentsElementSettingMigrator1_2 upgrades stored settings from 1 to this value of 2.
        private const int SettingsVersion = 2;

        // Source of the view models that CreateElement returns as report elements.
        private readonly IObjectFactory<ICommentsElementViewModel> _factory;
        // Produces the settings set stored under BOX_FORMAT_SETTING_KEY in the defaults.
        private readonly IBoxFormatSettings _boxFormatSettings;
        // Editor definition factories; each call to RegisterSettingsEditors asks them for new
        // definitions rather than reusing earlier ones.
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        // Identity string shared by the definition, the default settings and the migrator's
        // ElementType, which keeps settings and migration for this element matched to each other.
        public const string ElementTypeName = "IxbeVel.Session.SessionPresentation.ReportElementDefinition.CommentsElement";

        public string ElementType => ElementTypeName;

        public int ElementVersion => SettingsVersion;

      

        // Stores the injected services without checking them, so a null argument only fails when
        // the method that uses it runs.
        public CommentsElementDefinitionProvider(
            IBoxFormatSettings boxFormatSettings,
            IObjectFactory<ICommentsElementViewModel> factory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatableEditorDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
        {
            _boxFormatSettings = boxFormatSettings;
            _factory = factory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableEditorDefinitionFactory;
        }

        // Asks the factory for a view model on every call; the view model itself is the report
        // element.
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        // Returns a list holding exactly one definition. Its default settings are rebuilt on each
        // call, so changes to one returned definition's settings do not carry into the next call.
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            List<string> tags = new List<string>();

            // The single tag is the translated "Session" text, looked up when this runs.
            tags.Add(Lang.CommentsElementTag_Session());

            return new List<ReportElementDefinition>
            {
                new ReportElementDefinition(Lang.Name(), ElementType, 
                    GetDefaultReportElementSettings(), tags)
            };
        }

        // Accepts every definition and leaves settingsUpdater untouched, so creation always
        // continues with the settings as given.
        public bool PrepareCreateElement(
            ReportElementDefinition definition,
            IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// Create an editor settings section for the tail element
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The tail editor edits "ShowTailElementKey", the same key the defaults set to true.
            IBoolSettingEditorDefinition showTailElementDef = this._boolSettingEditorDefinitionFactory.CreateInstance();
            showTailElementDef.Initialize("ShowTailElementKey", Lang.ShowTail_Display(), Lang.ShowTail_Description(), true);
            editorDefinitionRegistrator.RegisterSettingsEditor(showTailElementDef);

            // The eight visibility items use the same keys that GetDefaultReportElementSettings
            // sets to true; a mismatched key would edit a value the defaults never set.
            SettingEditorItem<bool> edit1 = new SettingEditorItem<bool>("ShowGeneralCommentsKey", Resource.ShowGeneralTitle, false, false);
            SettingEditorItem<bool> edit2 = new SettingEditorItem<bool>("ShowAudCommentsKey", Resource.ShowAudTitle, false, false);
            SettingEditorItem<bool> edit3 = new SettingEditorItem<bool>("ShowPmmCommentsKey", Resource.ShowPmmTitle, false, false);
            SettingEditorItem<bool> edit4 = new SettingEditorItem<bool>("ShowHitCommentsKey", Resource.ShowHitTitle, false, false);
            SettingEditorItem<bool> edit5 = new SettingEditorItem<bool>("ShowOaeCommentsKey", Resource.ShowOaeTitle, false, false);
            SettingEditorItem<bool> edit6 = new SettingEditorItem<bool>("ShowCounselAndSimsKey", Resource.ShowCounselingAndSimulationsTitle, false, false);
            SettingEditorItem<bool> edit7 = new SettingEditorItem<bool>("ShowCamCommentsKey", Resource.ShowCamTitle, false, false);
            SettingEditorItem<bool> edit8 = new SettingEditorItem<bool>("ShowImmittanceCommentsKey", Resource.ShowImmittanceTitle, false, false);

            IBoolSettingEditorDefinition visibilityDefinition = this._boolSettingEditorDefinitionFactory.CreateInstance();
            // The items are passed in a different order from the one they were built in: general,
            // Aud, counselling and simulations, Hit, immittance, Oae, Pmm, then Cam.
            visibilityDefinition.Initialize(Resource.VisibilityTitle, Resource.VisibilityDescription, edit1, edit2, edit6, edit4, edit8, edit5, edit3, edit7);
            editorDefinitionRegistrator.RegisterSettingsEditor(visibilityDefinition);

            // The header editor works on "CommentsFieldHeaderKey", and its default text is the
            // same Header_DisplayValue string the default settings store.
            SettingEditorItem<string> textEditor = new SettingEditorItem<string>("CommentsFieldHeaderKey",
                Lang.HeaderTextDisplayName(), Lang.Header_DisplayValue());

            ITranslatableSettingEditorDefinition headerTextDefinition = this._translatableEditorDefinitionFactory.CreateInstance();
            headerTextDefinition.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), textEditor);
            editorDefinitionRegistrator.RegisterSettingsEditor(headerTextDefinition);
        }

        /// <summary>
        /// Gets the default settings for the element.
        /// </summary>
        /// <returns>
        /// The <see cref="ReportElementSettingsVO"/>.
        /// </returns>
        private ReportElementSettingsVO GetDefaultReportElementSettings()
        {
            // The chained calls build one settings object. It holds a box format with black and
            // 1.0, all eight comment visibility flags plus the tail flag set to true, the hint
            // text under ReadOnlyTextKey, and the header text.
            return new ReportElementSettingsVO(this.ElementType, SettingsVersion)
                .SetSettingsSet(CommentsElementDefinitionProvider.BOX_FORMAT_SETTING_KEY, this._boxFormatSettings.GetSettings(Colors.Black, 1.0))
                .SetBooleanSetting("ShowGeneralCommentsKey", true)
                .SetBooleanSetting("ShowAudCommentsKey", true)
                .SetBooleanSetting("ShowPmmCommentsKey", true)
                .SetBooleanSetting("ShowHitCommentsKey", true)
                .SetBooleanSetting("ShowOaeCommentsKey", true)
                .SetBooleanSetting("ShowCamCommentsKey", true)
                .SetBooleanSetting("ShowImmittanceCommentsKey", true)
                .SetBooleanSetting("ShowCounselAndSimsKey", true)
                .SetBooleanSetting("ShowTailElementKey", true)
                .SetTranslatableSetting(CommentsElementDefinitionProvider.ReadOnlyTextKey, Lang.Hint_Description())
                .SetTranslatableSetting("CommentsFieldHeaderKey", Lang.Header_DisplayValue());
        }

        // Each accessor looks up its key when called, using the current UI culture. A missing key
        // throws InvalidOperationException naming that key, so the method never returns null.
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match the embedded resource name in this assembly; if no
            /// resources are found under it, ResourceManager throws
            /// MissingManifestResourceException on lookup.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.SessionComment.SessionCommentPresentation.ReportElementDefinition.CommentsElementDefinitionProvider"
                , typeof(CommentsElementDefinitionProvider).Assembly);

            public static string Name() { return _rm.GetString("Name") ?? throw new InvalidOperationException("Could not find string resource with key: Name"); }
            public static string CommentsElementTag_Session() { return _rm.GetString("CommentsElementTag_Session") ?? throw new InvalidOperationException("Could not find string resource with key: CommentsElementTag_Session"); }
            public static string Hint_Display() { return _rm.GetString("Hint_Display") ?? throw new InvalidOperationException("Could not find string resource with key: Hint_Display"); }
            public static string Hint_Description() { return _rm.GetString("Hint_Description") ?? throw new InvalidOperationException("Could not find string resource with key: Hint_Description"); }
            public static string ShowComments_Description() { return _rm.GetString("ShowComments_Description") ?? throw new InvalidOperationException("Could not find string resource with key: ShowComments_Description"); }
            public static string Behavior_Display() { return _rm.GetString("Behavior_Display") ?? throw new InvalidOperationException("Could not find string resource with key: Behavior_Display"); }
            public static string Behavior_Description() { return _rm.GetString("Behavior_Description") ?? throw new InvalidOperationException("Could not find string resource with key: Behavior_Description"); }
            public static string Behavior_Fixed() { return _rm.GetString("Behavior_Fixed") ?? throw new InvalidOperationException("Could not find string resource with key: Behavior_Fixed"); }
            public static string Behavior_Grow() { return _rm.GetString("Behavior_Grow") ?? throw new InvalidOperationException("Could not find string resource with key: Behavior_Grow"); }
            public static string Behavior_Tail() { return _rm.GetString("Behavior_Tail") ?? throw new InvalidOperationException("Could not find string resource with key: Behavior_Tail"); }
            public static string HeaderTextDisplayName() { return _rm.GetString("HeaderTextDisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: HeaderTextDisplayName"); }
            public static string HeaderTextDescription() { return _rm.GetString("HeaderTextDescription") ?? throw new InvalidOperationException("Could not find string resource with key: HeaderTextDescription"); }
            public static string Header_DisplayValue() { return _rm.GetString("Header_DisplayValue") ?? throw new InvalidOperationException("Could not find string resource with key: Header_DisplayValue"); }
            public static string ShowTail_Display() { return _rm.GetString("ShowTail_Display") ?? throw new InvalidOperationException("Could not find string resource with key: ShowTail_Display"); }
            public static string ShowTail_Description() { return _rm.GetString("ShowTail_Description") ?? throw new InvalidOperationException("Could not find string resource with key: ShowTail_Description"); }
        }
    }
}
