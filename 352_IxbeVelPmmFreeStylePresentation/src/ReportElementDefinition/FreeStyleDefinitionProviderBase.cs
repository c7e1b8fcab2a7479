/*
 * Shared helpers that free-style report element definition providers call to register their
 * settings editors. Each enum helper builds a list of choices whose stored value is the enum
 * member's ToString name and whose label is localized. It then asks an injected factory for a new
 * editor definition, initializes it with a key, title, description, default and choices, and hands
 * it to the caller's registrator at the given order. The two-argument overloads fill in the
 * matching FreeStyleElementSettings property name as the key. All label text comes from resource
 * lookups that throw when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.FreeStyleModel.Interface.ConfigurationModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition
{
    /// <summary>
    /// These key names match the strings the Lang methods below pass to the resource manager, so a
    /// key that is missing from the resource set shows up as an InvalidOperationException when that
    /// Lang method first runs.
    /// </summary>
    [GenerateLangText(nameof(Lang.FreeStyleElement_Tag), "PMM")]
    [GenerateLangText(nameof(Lang.Left), "Left")]
    [GenerateLangText(nameof(Lang.Right), "Right")]
    [GenerateLangText(nameof(Lang.EarStateDisplayName), "Ear")]
    [GenerateLangText(nameof(Lang.EarStateDescription), "Select ear to show data for.")]
    [GenerateLangText(nameof(Lang.FittingModeDisplayName), "Fitting Mode")]
    [GenerateLangText(nameof(Lang.FittingDescription), "Choose from which fitting mode graph should show data for.")]
    [GenerateLangText(nameof(Lang.FittingModeRealEar), "Real Ear")]
    [GenerateLangText(nameof(Lang.FittingModeCoupler), "Coupler")]
    [GenerateLangText(nameof(Lang.ViewMode_DisplayName), "View mode")]
    [GenerateLangText(nameof(Lang.ViewMode_Description), "Choose from which display mode graph should show data for.")]
    [GenerateLangText(nameof(Lang.Scale_Spl), "SPL")]
    [GenerateLangText(nameof(Lang.Scale_Hl), "HL")]
    [GenerateLangText(nameof(Lang.Scale_DisplayName), "Scale")]
    [GenerateLangText(nameof(Lang.Scale_Description), "Choose graph scale to display data at.")]
    public abstract class FreeStyleDefinitionProviderBase : ElementDefinitionProviderBase
    {
        /// <summary>
        /// One factory serves all four enum settings, and each Register call asks it for a new
        /// instance, so registering the same setting twice yields two independent definitions.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingFactory;

        /// <summary>
        /// This provider is built once per provider instance. View-mode labels come from
        /// ViewModeResources through it, rather than from Lang like every other label here.
        /// </summary>
        private readonly
            EnumResourceProvider<ViewModes> _targetTypeResourceProvider =
                new EnumResourceProvider<ViewModes>(typeof(ViewModeResources));

        /// <summary>
        /// This factory is used only by RegisterHeaderTextSettingEditor.
        /// </summary>
        private readonly IObjectFactory<ITranslatableSettingEditorDefinition> _translatablestringSettingFactory;
        /// <summary>
        /// The tag is looked up on every read, so it follows the current UI culture at the time of
        /// the call rather than at construction.
        /// </summary>
        public override string Tag => Lang.FreeStyleElement_Tag();

        /// <summary>
        /// The first four arguments go straight to the base class. The factories are stored without
        /// a null check, so a null factory fails only when a Register method that uses it runs.
        /// </summary>
        protected FreeStyleDefinitionProviderBase(
            string displayName,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingEditorFactory,
            string soicDisplayName, string soicDescrption,
            IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingFactory,
            IObjectFactory<ITranslatableSettingEditorDefinition> translatablestringSettingFactory)
            : base(displayName, boolSettingEditorFactory, soicDisplayName, soicDescrption)
        {
            _enumSettingFactory = enumSettingFactory;
            _translatablestringSettingFactory = translatablestringSettingFactory;
        }

        protected virtual void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            string settingKey, int settingsOrder)
        {
            // Left is listed first and becomes the default. The stored values are the enum names
            // "Left" and "Right", while the labels are translated.
            var fittingModeValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Ear.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(Ear.Right.ToString(), Lang.Right())
            };

            // The editor definition is created and initialized before registration, so the
            // registrator always receives a fully set-up definition.
            IStringAsEnumSettingEditorDefinition earStateSettingDefinition = _enumSettingFactory.CreateInstance();
            // This call uses the Initialize overload without the boolean argument that the
            // fitting-mode, view-mode and scale editors pass.
            earStateSettingDefinition.Initialize(settingKey, Lang.EarStateDisplayName(), Lang.EarStateDescription(),
                fittingModeValues.First(), fittingModeValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(earStateSettingDefinition, settingsOrder);
        }

        /// <summary>
        /// Using nameof keeps the key in step with the FreeStyleElementSettings property if that
        /// property is renamed. Subclasses that store ear state under another key call the
        /// three-argument overload instead.
        /// </summary>
        protected virtual void RegisterEarStateSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            int settingsOrder)
        {
            RegisterEarStateSettingEditor(editorDefinitionRegistrator, nameof(FreeStyleElementSettings.EarState),
                settingsOrder);
        }


        protected virtual void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            string settingKey, int settingOrder)
        {
            // RealEar comes first, so First() makes it the default choice. The stored strings are
            // "RealEar" and "Coupler".
            var fittingModeValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(FittingMode.RealEar.ToString(), Lang.FittingModeRealEar()),
                new EnumSettingValueVO(FittingMode.Coupler.ToString(), Lang.FittingModeCoupler())
            };

            IStringAsEnumSettingEditorDefinition fittingModeSettingDefinition = _enumSettingFactory.CreateInstance();
            // This passes true for the same boolean position that the view-mode editor sets to
            // false.
            fittingModeSettingDefinition.Initialize(settingKey, Lang.FittingModeDisplayName(), Lang.FittingDescription(),
                fittingModeValues.First(), true, fittingModeValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(fittingModeSettingDefinition, settingOrder);
        }

        protected virtual void RegisterFittingModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingsOrder)
        {
            // The key is the FittingMode property name of FreeStyleElementSettings.
            RegisterFittingModeSettingEditor(editorDefinitionRegistrator, nameof(FreeStyleElementSettings.FittingMode), settingsOrder);
        }


        protected virtual void RegisterViewModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            string settingKey, int settingsOrder)
        {
            // Audiogram is first and so is the default. Both labels are resolved once per
            // registration through the enum resource provider, keyed by the enum member.
            var viewModeValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(ViewModes.Audiogram.ToString(),
                    _targetTypeResourceProvider.GetString(ViewModes.Audiogram)),
                new EnumSettingValueVO(ViewModes.Rtr.ToString(),
                    _targetTypeResourceProvider.GetString(ViewModes.Rtr))
            };

            // A fresh definition is taken from the shared enum factory, just as in the other enum
            // helpers.
            var viewModeSettingDefinition = _enumSettingFactory.CreateInstance();
            // This is the only enum editor here initialized with false in the boolean position.
            viewModeSettingDefinition.Initialize(settingKey, Lang.ViewMode_DisplayName(), Lang.ViewMode_Description(),
                viewModeValues.First(), false, viewModeValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(viewModeSettingDefinition, settingsOrder);
        }

        protected virtual void RegisterViewModeSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingsOrder)
        {
            // The key is the ViewMode property name of FreeStyleElementSettings.
            RegisterViewModeSettingEditor(editorDefinitionRegistrator, nameof(FreeStyleElementSettings.ViewMode), settingsOrder);
        }


        protected virtual void RegisterScaleSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator,
            string settingKey, int settingsOrder)
        {
            // Spl is listed first and is therefore the default scale. The stored values are "Spl"
            // and "Hl".
            var scaleValues = new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(Scale.Spl.ToString(), Lang.Scale_Spl()),
                new EnumSettingValueVO(Scale.Hl.ToString(), Lang.Scale_Hl())
            };

            IStringAsEnumSettingEditorDefinition scaleSettingDefinition = _enumSettingFactory.CreateInstance();
            // This is initialized with true in the boolean position, like the fitting-mode editor.
            scaleSettingDefinition.Initialize(settingKey, Lang.Scale_DisplayName(), Lang.Scale_Description(),
                scaleValues.First(), true, scaleValues.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(scaleSettingDefinition, settingsOrder);
        }

        protected virtual void RegisterScaleSettingEditor(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, int settingsOrder)
        {
            // The key is the Scale property name of FreeStyleElementSettings.
            RegisterScaleSettingEditor(editorDefinitionRegistrator, nameof(FreeStyleElementSettings.Scale), settingsOrder);
        }


        /// <summary>
        /// Unlike the enum helpers, this helper has no key parameter. It always writes to the
        /// HeaderText key, so at most one header editor per element maps to a distinct setting.
        /// </summary>
        protected virtual void RegisterHeaderTextSettingEditor(
            IReportElementSettingsEditorRegistrator editorDefinitionRegistrator, string displayName,
            string defaultText, string description, int settingsOrder)
        {
            // The item holds the key, its display label and the default text shown before the user
            // edits it. The same displayName also becomes the editor's title below.
            var textValue = new SettingEditorItem<string>(
                nameof(FreeStyleElementSettings.HeaderText),
                displayName,
                defaultText);

            // This is a new translatable-text definition from the second factory, so header text
            // uses a different editor kind than the enum choices.
            ITranslatableSettingEditorDefinition stringSettingEditorDefinition = _translatablestringSettingFactory.CreateInstance();
            // The key is carried inside textValue rather than passed separately, which is why this
            // Initialize takes three arguments.
            stringSettingEditorDefinition.Initialize(displayName, description, textValue);

            editorDefinitionRegistrator.RegisterSettingsEditor(stringSettingEditorDefinition, settingsOrder);
        }

        /// <summary>
        /// A nested accessor class that returns one localized string per method.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match the embedded resource's full name in this assembly. The
            /// manager is created on the first use of Lang and then reused for every lookup.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ReportElementDefinition.FreeStyleDefinitionProviderBase",
                    typeof (FreeStyleDefinitionProviderBase).Assembly);
            /// <summary>
            /// Every method follows the same pattern. GetString looks up the current UI culture
            /// with fallback to neutral resources, a null result throws with the key in the
            /// message, and an empty string is returned unchanged.
            /// </summary>
            public static string FreeStyleElement_Tag() { var v = _rm.GetString("FreeStyleElement_Tag"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: FreeStyleElement_Tag");}; return v; }
            public static string Left() { var v = _rm.GetString("Left"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Left");}; return v; }
            public static string Right() { var v = _rm.GetString("Right"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Right");}; return v; }
            public static string EarStateDisplayName() { var v = _rm.GetString("EarStateDisplayName"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: EarStateDisplayName");}; return v; }
            public static string EarStateDescription() { var v = _rm.GetString("EarStateDescription"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: EarStateDescription");}; return v; }
            public static string FittingModeDisplayName() { var v = _rm.GetString("FittingModeDisplayName"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: FittingModeDisplayName");}; return v; }
            public static string FittingDescription() { var v = _rm.GetString("FittingDescription"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: FittingDescription");}; return v; }
            public static string FittingModeRealEar() { var v = _rm.GetString("FittingModeRealEar"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: FittingModeRealEar");}; return v; }
            public static string FittingModeCoupler() { var v = _rm.GetString("FittingModeCoupler"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: FittingModeCoupler");}; return v; }
            public static string ViewMode_DisplayName() { var v = _rm.GetString("ViewMode_DisplayName"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: ViewMode_DisplayName");}; return v; }
            public static string ViewMode_Description() { var v = _rm.GetString("ViewMode_Description"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: ViewMode_Description");}; return v; }
            public static string Scale_Spl() { var v = _rm.GetString("Scale_Spl"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Scale_Spl");}; return v; }
            public static string Scale_Hl() { var v = _rm.GetString("Scale_Hl"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Scale_Hl");}; return v; }
            public static string Scale_DisplayName() { var v = _rm.GetString("Scale_DisplayName"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Scale_DisplayName");}; return v; }
            public static string Scale_Description() { var v = _rm.GetString("Scale_Description"); if (v == null) {throw new System.InvalidOperationException("Could not find string resource with key: Scale_Description");}; return v; }
        }
    }
}
