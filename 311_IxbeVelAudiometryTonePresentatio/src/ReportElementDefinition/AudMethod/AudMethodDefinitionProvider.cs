/*
 * Describes the Aud Method report element to the report builder. It supplies the element's type
 * string, version, tag and default settings, creates the element through an injected factory, and
 * adds a show-border check box editor after the editors the base class registers. Display texts
 * come from the nested Lang class, which reads them from the assembly's resources and throws when
 * a key is missing. The "AudMethodShowBorder" key and its default of true appear both in the
 * editor registration and in the default settings, so the two must change together.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TonePresentation.ViewModel.AudMethod;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudMethod
{
    [GenerateLangText("AudMethod", "Aud Method")]
    [GenerateLangText("AudMethodTag_Audiometry", "Audiometry Tone")]
    [GenerateLangText("AudMethod_ShowBorder", "Show Border")]
    [GenerateLangText("AudMethod_ShowBorderDescription", "Shows border around element")]
    [GenerateLangText("ShowOnlyDisplayName", "Show Only If content")]
    [GenerateLangText("ShowOnlyDescription", "Show element only if data is available")]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    public class AudMethodDefinitionProvider : ElementDefinitionProviderBase
    {
        /// <summary>
        /// Written into every settings object built by GetDefaultSettings, next to ElementType.
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        /// <summary>
        /// Passed to each new settings object as its type, so settings built here carry this exact
        /// string.
        /// </summary>
        private const string TONE_AUD_METHOD_TYPE = "IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudMethod";

        private readonly IObjectFactory<IAudMethodViewModel> _factory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        /// <summary>
        /// The Lang calls in the base-constructor arguments run during construction, so a missing
        /// resource key makes construction throw InvalidOperationException.
        /// </summary>
        public AudMethodDefinitionProvider(IObjectFactory<IAudMethodViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory) 
            : base(Lang.AudMethod(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            _factory = factory;
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
        }

        public override string Tag
        {
            get
            {
                // Looked up on every read, so the text follows the UI culture current at the time
                // of access, not at construction.
                return Lang.AudMethodTag_Audiometry();
            }
        }

        public override string ElementType
        {
            get
            {
                return TONE_AUD_METHOD_TYPE;
            }
        }

        public override int ElementVersion
        {
            get
            {
                return ELEMENT_VERSION;
            }
        }

        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        public override IReportElement CreateElement()
        {
            // Each call returns whatever the factory creates; the view model itself is handed back
            // as the IReportElement.
            return _factory.CreateInstance();
        }

        public override bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // Accepts every definition without reading either argument or changing any setting.
            return true;
        }

        public override string SettingKey
        {
            get
            {
                return "ShowIfContentKey";
            }
        }

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // Base editors are registered before the show-border editor, so they come first in
            // registration order.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            var showBorderEditor = _boolSettingEditorDefinitionFactory.CreateInstance();
            // The key and the trailing true mirror the boolean default written in
            // GetDefaultSettings; a change to one needs the same change in the other.
            showBorderEditor.Initialize("AudMethodShowBorder", Lang.AudMethod_ShowBorder(), Lang.AudMethod_ShowBorderDescription(), true);
            editorDefinitionRegistrator.RegisterSettingsEditor(showBorderEditor);
        }

        #region private methods

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // A new settings object is built on each call, so a caller that changes the returned
            // object does not affect later defaults.
            return new ReportElementSettingsVO(ElementType, ElementVersion)
                                .SetBooleanSetting("AudMethodShowBorder", true);
        }

        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.AudMethod.AudMethodDefinitionProvider", typeof(AudMethodDefinitionProvider).Assembly);

            public static string AudMethod()
            {
                return GetString("AudMethod");
            }

            public static string AudMethodTag_Audiometry()
            {
                return GetString("AudMethodTag_Audiometry");
            }

            public static string AudMethod_ShowBorder()
            {
                return GetString("AudMethod_ShowBorder");
            }

            public static string AudMethod_ShowBorderDescription()
            {
                return GetString("AudMethod_ShowBorderDescription");
            }

            public static string ShowOnlyDisplayName()
            {
                return GetString("ShowOnlyDisplayName");
            }

            public static string ShowOnlyDescription()
            {
                return GetString("ShowOnlyDescription");
            }

            /// <summary>
            /// ResourceManager.GetString returns null for an unknown key. Here that becomes an
            /// exception naming the key, so a wrong key fails on first lookup instead of showing
            /// blank text.
            /// </summary>
            private static string GetString(string key)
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
