/*
 * Registers the "Custom User Image" report element with the report builder. GetDefinitions offers
 * a single definition under the localized OTObase tag, with settings that hold only type and
 * version. CreateElement asks the injected factory for a new custom user image view model, which
 * does the image loading itself. No settings editors are registered, and PrepareCreateElement
 * approves every creation without changing the settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.OTObaseElements.Presentation.ViewModel.CustomUserImage;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.CustomUserImage
{
    using ReportElementDefinition = IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;

    [GenerateLangText("Tag_OTObase", "OTObase")]
    [GenerateLangText("Name", "Custom User Image")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class CustomUserImageDefinitionProvider : IReportElementDefinitionProvider, IReportElementSettingsProvider
    {
        /// <summary>
        /// Identifies this element kind; it is returned by ElementType and written into the default
        /// settings.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.CustomUserImage";
        /// <summary>
        /// Version stamped into the settings that GetElementDefinitions creates.
        /// </summary>
        private const int SETTING_VERSION = 1;
        /// <summary>
        /// Factory for the view model; assigned once in the constructor.
        /// </summary>
        private IObjectFactory<ICustomUserImageViewModel> _factory;

        /// <summary>
        /// Resolved from resources on every read, not cached.
        /// </summary>
        public string Tag { get { return Lang.Tag_OTObase(); } }

        public string ElementType
        {
            get { return ELEMENT_TYPE; }
        }

        public int ElementVersion
        {
            get { return SETTING_VERSION; }
        }

        public CustomUserImageDefinitionProvider(IObjectFactory<ICustomUserImageViewModel> factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Returns a new one-item list each call; its tag list holds only the localized OTObase
        /// tag.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            return new List<ReportElementDefinition>()
            {
                new ReportElementDefinition(Lang.Name(), ElementType, this.GetElementDefinitions(), tags: new List<string>() { Tag })
            };
        }

        /// <summary>
        /// Each call yields a new view model, so each placed element gets its own instance and
        /// InstanceId.
        /// </summary>
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Always returns true and leaves settingsUpdater untouched, so element creation is never
        /// held back here.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        /// <summary>
        /// No setting keys are added, because the view model takes its image from element data and
        /// its SettingsUpdated ignores settings.
        /// </summary>
        private ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ElementType, ElementVersion);
        }

        /// <summary>
        /// Left empty, so this element has no settings editors.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.OTObaseElements.Presentation.ReportElementDefinition.CustomUserImage.CustomUserImageDefinitionProvider", typeof(CustomUserImageDefinitionProvider).Assembly);

            public static string Tag_OTObase()
            {
                return GetText("Tag_OTObase");
            }

            public static string Name()
            {
                return GetText("Name");
            }

            /// <summary>
            /// Throws on a missing key, so a resource mismatch shows at the first lookup instead of
            /// as an empty name or tag.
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
