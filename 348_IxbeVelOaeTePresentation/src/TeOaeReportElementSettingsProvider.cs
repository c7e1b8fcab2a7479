/*
 * Builds report-element setting editor definitions for TE OAE: an enum-style ear choice and a
 * boolean shaded spectral response toggle. Each public method asks an injected factory for a fresh
 * definition, fills it through Initialize with the caller's setting key and text from the nested
 * Lang class, and returns it without keeping a reference. Lang reads those texts from the
 * assembly's resources at call time and throws on a missing key. The abstract contract class has
 * the same two members, and both return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.TePresentation
{
    /// <summary>
    /// This interface is used by an etra converion bridge to make it possible to override TE OAE implementation.
    /// Note that this interface MUST mirror exactly the interface TeOaeReportElementSettingsProvider from 
    /// the implementing assembly "IxbeVel.Oae.TePresentation.Bridge".
    /// </summary>
    internal abstract class ITeOaeReportElementSettingsProviderContract : ITeOaeReportElementSettingsProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Returns null instead of a definition, as does its sibling below; the class is abstract,
        /// so it is never instantiated directly.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetShadedSpectralResponseSetting(string settingKey)
        {
            return null;
        }
    }

    [RegisterType(typeof(ITeOaeReportElementSettingsProvider))]
	[GenerateLangText("TeOaeViewModeStateDisplayName", "Ear")]
    [GenerateLangText("TeOaeGraphViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("ShadedSpectralResponse_DisplayName", "Shaded Spectral Response")]
    [GenerateLangText("ShadedSpectralResponse_Description", "Defines the visibility of shaded spectral response.")]
    public class TeOaeReportElementSettingsProvider : ITeOaeReportElementSettingsProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Both factories are called once per request, so every returned definition is a new
        /// instance that belongs to the caller.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingDefinitionFactory;

        public TeOaeReportElementSettingsProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory,
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingDefinitionFactory)
        {
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _boolSettingDefinitionFactory = boolSettingDefinitionFactory;
        }

        /// <summary>
        /// From which ear the OAE data should be retrieved and shown in the report.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
		    // Texts are fetched on each call, so their language follows the current UI culture at
		    // that moment; a missing resource key throws from Lang.GetText before any definition
		    // is created.
		    var displayName = Lang.TeOaeViewModeStateDisplayName();
			var description = Lang.TeOaeGraphViewModeDescription();
            var validValues = GetValidTeOaeViewModeValues();

			IStringAsEnumSettingEditorDefinition teOaeViewModeRepSetting = _enumSettingDefinitionFactory.CreateInstance();
            // Arguments go in this order: key, display name, description, default value (Left) and
            // the array of valid values.
            teOaeViewModeRepSetting.Initialize(settingKey, displayName, description, GetDefaultTeOaeViewModeValue(), validValues.ToArray());
            return teOaeViewModeRepSetting;
        }

        public IReportElementSettingsEditorDefinition GetShadedSpectralResponseSetting(string settingKey)
        {
            // A new boolean definition is created per call and initialised with the caller's key,
            // the two localized texts, and then the literals false and true.
            IBoolSettingEditorDefinition shadedSpectralResponseView = _boolSettingDefinitionFactory.CreateInstance();
            shadedSpectralResponseView.Initialize(settingKey,
                Lang.ShadedSpectralResponse_DisplayName(),
                Lang.ShadedSpectralResponse_Description(), false, true);
            return shadedSpectralResponseView;
        }

        private List<EnumSettingValueVO> GetValidTeOaeViewModeValues()
	    {
		    // Entries are ordered Left then Right, and each pairs the enum member's name as the
		    // stored value with its localized label, e.g. "Left" with the text from the Left
		    // resource.
		    List<EnumSettingValueVO> validValues = new List<EnumSettingValueVO>()
		    {
				new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
				new EnumSettingValueVO(OaeViewMode.Right.ToString(), Lang.Right()),
            };
		    return validValues;
        }

        /// <summary>
        /// This is built anew on each call rather than taken from the valid list, so it is a
        /// separate object that carries the same Left key and label as the first valid entry.
        /// </summary>
        private static EnumSettingValueVO GetDefaultTeOaeViewModeValue()
        {
            return new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left());
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Loads the resource set named after this class from this assembly; the
            /// GenerateLangText attributes on the provider pair each key used below with its text.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.TePresentation.TeOaeReportElementSettingsProvider", typeof(TeOaeReportElementSettingsProvider).Assembly);

            public static string TeOaeViewModeStateDisplayName() => GetText("TeOaeViewModeStateDisplayName");

            public static string TeOaeGraphViewModeDescription() => GetText("TeOaeGraphViewModeDescription");

            public static string Left() => GetText("Left");

            public static string Right() => GetText("Right");

            public static string ShadedSpectralResponse_DisplayName() => GetText("ShadedSpectralResponse_DisplayName");

            public static string ShadedSpectralResponse_Description() => GetText("ShadedSpectralResponse_Description");

            private static string GetText(string key)
            {
                // ResourceManager.GetString uses the current UI culture and returns null when the
                // key is absent, and that case is turned into an exception naming the key, so a
                // missing text fails at once instead of showing as an empty label.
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
