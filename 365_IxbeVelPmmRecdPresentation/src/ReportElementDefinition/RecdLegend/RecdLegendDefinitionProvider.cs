/*
 * Defines the RECD legend report element by implementing the report builder interfaces directly.
 * GetDefinitions publishes one definition that has a localized name, the type key, default
 * settings and a single tag. The default settings hold a curve color and a translated header text.
 * CreateElement builds a legend view model through an injected factory. RegisterSettingsEditors
 * adds a color editor for the curve and then a translatable editor for the header. The editors and
 * the defaults use the same setting keys, so they refer to the same stored values. Display texts
 * come from the nested Lang class, which throws when a resource key is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Text;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RecdPresentation.ViewModel.RecdLegend;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdLegend
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    /// <summary>
    /// Handles definitions of RECD legends.
    /// </summary>
    [GenerateLangText("RECDLegend", "RECD Legend")]
    [GenerateLangText("CurveColorCaption", "Curve Color")]
    [GenerateLangText("CurveColorDescription", "Change the color that is used for curve.")]
    [GenerateLangText("RecdMeasurementCurve", "RECD")]
    [GenerateLangText("Tag", "PMM")]
    [GenerateLangText("DefaultHeaderText", "RECD Legend")]
    [GenerateLangText("HeaderTextDisplayName", "Header Text")]
    [GenerateLangText("HeaderTextDescription", "Specify text for legend header.")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class RecdLegendDefinitionProvider : IReportElementDefinitionProvider, ICompositionDependency, IReportElementSettingsProvider
    {

        #region Private methods
        /// <summary>
        /// Builds the header text editor around one item keyed "RecdLegendHeader", the key
        /// GetDefaultSettings sets. The item's default is the same localized header text the
        /// defaults use.
        /// </summary>
        private void RegisterHeaderTextSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            SettingEditorItem<string> HeaderTextItem = new SettingEditorItem<string>("RecdLegendHeader", Lang.HeaderTextDisplayName(), Lang.DefaultHeaderText());
            // A fresh translatable editor definition is made for each registration.
            ITranslatableSettingEditorDefinition headerSetting = _translatableEditorDefinitionFactory.CreateInstance();
            headerSetting.Initialize(Lang.HeaderTextDisplayName(), Lang.HeaderTextDescription(), new[] { HeaderTextItem });
            editorDefinitionRegistrator.RegisterSettingsEditor(headerSetting);
        } 
        #endregion

        #region ICompositionDependency implementations
        /// <summary>
        /// Always returns true, so creation never depends on the definition or the settings passed
        /// in.
        /// </summary>
        public bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }
        #endregion

        
        #region IReportElementSettingsProvider implementations

        /// <summary>
        /// Builds one color editor for the "RecdMeasurementCurveColor" setting, labeled with the
        /// RECD curve text, and registers it.
        /// </summary>
        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            SettingEditorItem<string> curveColorSetting = new SettingEditorItem<string>("RecdMeasurementCurveColor", Lang.RecdMeasurementCurve(), "#9400D3", true);
            IColorSettingsEditorDefinition editor = _colorSettingEditorDefinitionFactory.CreateInstance();
            editor.Initialize(Lang.CurveColorCaption(), Lang.CurveColorDescription(), new[] { curveColorSetting });
            editorDefinitionRegistrator.RegisterSettingsEditor(editor);
            // The header editor is registered after the color editor, so the two are always added
            // in this order.
            RegisterHeaderTextSettingEditor(editorDefinitionRegistrator);
        }
        #endregion

        #region ElementDefinitionProvider implementation
        public string ElementType { get { return ELEMENT_TYPE; } }

        public int ElementVersion { get { return ELEMENT_VERSION; } }
        #endregion

        #region Construction and definitions

        /// <summary>
        /// Only stores the three factories; view models and editors are created later, when needed.
        /// </summary>
        public RecdLegendDefinitionProvider(IObjectFactory<IRecdLegendViewModel> factory, IObjectFactory<IColorSettingsEditorDefinition> colorSettingEditorDefinitionFactory, IObjectFactory<ITranslatableSettingEditorDefinition> translatableSettingFactory)
        {
            _factory = factory;
            _colorSettingEditorDefinitionFactory = colorSettingEditorDefinitionFactory;
            _translatableEditorDefinitionFactory = translatableSettingFactory;
        }

        /// <summary>
        /// Returns a new one-element list on each call; its tag list holds only the localized "PMM"
        /// tag text.
        /// </summary>
        public IEnumerable<ReportElementDefinition> GetDefinitions()
        {
            List<string> tags = new List<string>();
            tags.Add(Lang.Tag());
            return new List<ReportElementDefinition>()
            {
                new ReportElementDefinition
                (
                    Lang.RECDLegend(),
                    ElementType,
                    GetDefaultSettings(),
                    tags
                )
            };
        }

        /// <summary>
        /// Chains setters on a new settings object, so every caller gets its own copy holding the
        /// curve color and the localized default header.
        /// </summary>
        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Uses the same type key and version that ElementType and ElementVersion report.
            return new ReportElementSettingsVO(ELEMENT_TYPE, ELEMENT_VERSION)
                .SetColorSetting("RecdMeasurementCurveColor", "#FF8C00")
                .SetTranslatableSetting("RecdLegendHeader", Lang.DefaultHeaderText());
        }
        #endregion

        #region IReportElementDefinitionProvider implementation

        /// <summary>
        /// Each call yields a new legend view model from the factory.
        /// </summary>
        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        /// <summary>
        /// Returns the same defaults that GetDefinitions puts into the published definition.
        /// </summary>
        public ReportElementSettingsVO GetElementDefinitions()
        {
            return GetDefaultSettings();
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Type key reported by ElementType and written into every settings object this provider
        /// builds.
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RecdPresentation.ViewModel.RecdLegend";

        private const int ELEMENT_VERSION = 1;

        #endregion

        private readonly IObjectFactory<IRecdLegendViewModel> _factory;

        /// <summary>
        /// Used only in RegisterSettingsEditors, to make the curve color editor.
        /// </summary>
        private IObjectFactory<IColorSettingsEditorDefinition> _colorSettingEditorDefinitionFactory;
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatableEditorDefinitionFactory;

        /// <summary>
        /// Localized texts of this element
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string RECDLegend() { return GetText("RECDLegend"); }

            public static string CurveColorCaption() { return GetText("CurveColorCaption"); }

            public static string CurveColorDescription() { return GetText("CurveColorDescription"); }

            public static string RecdMeasurementCurve() { return GetText("RecdMeasurementCurve"); }

            public static string Tag() { return GetText("Tag"); }

            public static string DefaultHeaderText() { return GetText("DefaultHeaderText"); }

            public static string HeaderTextDisplayName() { return GetText("HeaderTextDisplayName"); }

            public static string HeaderTextDescription() { return GetText("HeaderTextDescription"); }

            /// <summary>
            /// Looks up a localized string; a null result throws with the key in the message, so a
            /// missing resource is never shown as a blank text.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// The base name must equal the embedded resource's namespace-qualified name in this
            /// assembly, or every lookup fails.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdLegend.RecdLegendDefinitionProvider", typeof(RecdLegendDefinitionProvider).Assembly);
        }
    }
}
