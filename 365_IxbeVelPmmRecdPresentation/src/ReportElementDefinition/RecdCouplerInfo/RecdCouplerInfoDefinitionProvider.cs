/*
 * Defines the RECD coupler info report element for the report builder. It gives the element's type
 * key and settings version, makes a new view model for each element through an injected factory,
 * and adds a "Show RECD Type" on/off editor after the editors the base class registers. The
 * injected bool editor factory goes to the base constructor together with localized texts. The
 * same factory is also kept here for the extra editor. All display texts come from the nested Lang
 * class, which reads embedded string resources and fails loudly when a key is absent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdCouplerInfo
{
    using ReportElementDefinition = global::IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition;
    /// <summary>
    /// Definition provider for recd coupler info
    /// </summary>
    [GenerateLangText(key: "RecdCouplerInfo", text: "RECD Coupler Info")]
    [GenerateLangText(key: "RecdCouplerInfo_tag", text: "PMM")]
    [GenerateLangText(key: "ShowOnlyDisplayName", text: "Show only if content is available")]
    [GenerateLangText(key: "ShowOnlyDescription", text: "Show element only if data is available")]
    [GenerateLangText(key: "ShowRECDType", text: "Show RECD Type")]
    [RegisterType(typeof(IReportElementSettingsProvider))]
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    public class RecdCouplerInfoDefinitionProvider : ElementDefinitionProviderBase
    {
        #region Definition properties

        /// <summary>
        /// Tag associated with report element
        /// </summary>
        public override string Tag { get { return Lang.RecdCouplerInfo_tag(); } }

        /// <summary>
        /// Settings key to show element only if content is available
        /// </summary>
        public override string SettingKey { get { return "ShowIfContentKey"; } }

        /// <summary>
        /// Returns the private constant, so this key and the one GetElementDefinitions puts into
        /// the settings object always match.
        /// </summary>
        public override string ElementType
        {
            get
            {
                return ELEMENT_TYPE;
            }
        }

        /// <summary>
        /// Version of the element's settings layout, currently 1, taken from ELEMENT_VERSION.
        /// </summary>
        public override int ElementVersion
        {
            get
            {
                return ELEMENT_VERSION;
            }
        }

        #endregion

        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="factory">Factory for creating view model</param>
        /// <param name="boolSettingEditorDefinitionFactory">Factory for creating ShowIfContent setting</param>
        public RecdCouplerInfoDefinitionProvider(IObjectFactory<IRecdCouplerInfoViewModel> factory, IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorDefinitionFactory)
            : base(Lang.RecdCouplerInfo(), boolSettingEditorDefinitionFactory, Lang.ShowOnlyDisplayName(), Lang.ShowOnlyDescription())
        {
            // The view model factory is used only by CreateElement; nothing is built at
            // construction time.
            _factory = factory;
            // Kept in addition to handing it to the base constructor, because
            // RegisterSettingsEditors needs it to build the RECD type editor.
            _boolSettingEditorDefinitionFactory = boolSettingEditorDefinitionFactory;
        }
        #endregion

        #region IReportElementDefinitionProvider Implemenations
        /// <summary>
        /// Creates new reportable element view model
        /// </summary>
        /// <returns>New element instance</returns>
        public override IReportElement CreateElement()
        {
            // Each call returns a fresh view model from the factory, so elements never share view
            // model state.
            return _factory.CreateInstance();
        }
        #endregion

        #region ICompositionDependency Implementations

        /// <summary>
        /// Implements ICompositionDependency.PrepareCreateElement
        /// </summary>
        /// <param name="definition">Definition of element that is being created</param>
        /// <param name="settingsUpdater">Updater for settings of element with given definition</param>
        /// <returns>True when element can be created, false otherwise</returns>
        public override bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            // No check is made on the definition or settings, so element creation is never refused
            // here.
            return true;
        }
        #endregion

        #region IReportElementSettingsProvider Implementations

        public override void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The base implementation runs first, so anything it registers comes before the RECD
            // type editor.
            base.RegisterSettingsEditors(editorDefinitionRegistrator);
            // A new editor definition is created on every call instead of being cached.
            IBoolSettingEditorDefinition recdSetting = _boolSettingEditorDefinitionFactory.CreateInstance();
            // Caption and description both use the ShowRECDType text, and the only item is keyed
            // "ShowRecdType" with a default of false.
            recdSetting.Initialize(Lang.ShowRECDType(), Lang.ShowRECDType(), new[] { new SettingEditorItem<bool>("ShowRecdType", Lang.ShowRECDType(), false) });
            editorDefinitionRegistrator.RegisterSettingsEditor(recdSetting);
        }
        #endregion

        #region ElementDefinitionProviderBase Implementation

        /// <summary>
        /// Builds a new settings object each call from the element type key and the version
        /// property, with no further settings set.
        /// </summary>
        public override ReportElementSettingsVO GetElementDefinitions()
        {
            return new ReportElementSettingsVO(ELEMENT_TYPE, ElementVersion);
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Reportable element type
        /// </summary>
        private const string ELEMENT_TYPE = "IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdCouplerInfo";

        /// <summary>
        /// Configuration settings version
        /// </summary>
        private const int ELEMENT_VERSION = 1;
        #endregion

        /// <summary>
        /// View model factory
        /// </summary>
        private IObjectFactory<IRecdCouplerInfoViewModel> _factory;

        /// <summary>
        /// Needed after construction for the extra bool editor, which is why the constructor stores
        /// it here.
        /// </summary>
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingEditorDefinitionFactory;

        /// <summary>
        /// Localized texts of this element
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string RecdCouplerInfo() { return GetText("RecdCouplerInfo"); }

            public static string RecdCouplerInfo_tag() { return GetText("RecdCouplerInfo_tag"); }

            public static string ShowOnlyDisplayName() { return GetText("ShowOnlyDisplayName"); }

            public static string ShowOnlyDescription() { return GetText("ShowOnlyDescription"); }

            public static string ShowRECDType() { return GetText("ShowRECDType"); }

            /// <summary>
            /// Resolves a localized text by key, using the current UI culture as
            /// ResourceManager.GetString does by default.
            /// </summary>
            private static string GetText(string key)
            {
                string text = _rm.GetString(key);
                // A missing resource throws an exception that names the key, so it shows up at
                // first use instead of as an empty label.
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }

            /// <summary>
            /// The base name must match the embedded resource's fully qualified name in this
            /// assembly; otherwise every lookup returns null and GetText throws.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.RecdPresentation.ReportElementDefinition.RecdCouplerInfo.RecdCouplerInfoDefinitionProvider", typeof(RecdCouplerInfoDefinitionProvider).Assembly);
        }
    }
}
