/*
 * Describes the "Patient Comment" report element by overriding ElementDefinitionProviderBase. It
 * supplies the element type, version, localized tag, settings holding type and version, and the
 * view model factory. The base constructor receives the display name, a factory for bool setting
 * editors, and the texts for a "show only if content is available" option. SettingKey returns
 * ShowIfContentKey for the base class, and editor registration is left entirely to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.OTObaseElements.Presentation.ViewModel.PatientComment;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.PatientComment
{
    [GenerateLangText("PatientCommentTag", "OTObase")]
    [GenerateLangText("PatientComment", "Patient Comment")]
    [GenerateLangText("ShowOnlyDisplayName", "Show only if content is available")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class PatientCommentDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Identifies this element kind; it is returned by ElementType and written into the default
        /// settings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.PatientComment";
        private const int SETTING_VERSION = 1;

        /// <summary>
        /// Public so that other code can read the show-if-content setting under the same key that
        /// SettingKey returns.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Assigned in the constructor body, which runs after the base constructor has finished.
        /// </summary>
        private IObjectFactory<IPatientCommentViewModel> _factory;

        /// <summary>
        /// Each call creates a new patient comment view model from the factory.
        /// </summary>
        public override IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Only type and version are set; no value for the show-if-content key is written here.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        public override string SettingKey
        {
            get { return SHOWIFCONTENT_KEY; }
        }

        public override string Tag
        {
            get { return Lang.PatientCommentTag(); }
        }

        public override string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public override int ElementVersion
        {
            get { return SETTING_VERSION; }
        }

        /// <summary>
        /// The Lang texts are resolved once, while the base constructor is called; a missing
        /// resource key makes construction throw.
        /// </summary>
        public PatientCommentDefinitionProvider(IObjectFactory<IPatientCommentViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) : base(Lang.PatientComment(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
        }

        /// <summary>
        /// Only forwards to the base, which receives the bool editor factory and option texts
        /// through the constructor.
        /// </summary>
        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.PatientComment.PatientCommentDefinitionProvider", typeof(PatientCommentDefinitionProvider).Assembly);

            public static string PatientCommentTag()
            {
                return GetText("PatientCommentTag");
            }

            public static string PatientComment()
            {
                return GetText("PatientComment");
            }

            public static string ShowOnlyDisplayName()
            {
                return GetText("ShowOnlyDisplayName");
            }

            public static string ShowOnlyDescription()
            {
                return GetText("ShowOnlyDescription");
            }

            /// <summary>
            /// Throws instead of returning null, so a missing key fails during provider
            /// construction rather than showing an empty label.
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
        }
    }
}
