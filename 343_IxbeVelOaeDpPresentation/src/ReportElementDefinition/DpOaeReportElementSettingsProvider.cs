/*
 * Builds the setting editors that a report element offers for its DP-gram: which ear to show,
 * where the DP point is plotted, which normative data set to use and which DP is displayed. Each
 * public method asks the injected factory for a new string-as-enum editor. It initializes the
 * editor with the caller's settingKey, a localized name and description, a default value and the
 * array of allowed values, and then returns it. The fixed choices pair an enum member name, used
 * as the key, with a localized label. The normative choices are fetched from the provider again on
 * every call. All visible text comes from the nested Lang class, which throws when a resource key
 * is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpPresentation.Interface;
using IxbeVel.Oae.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition
{
    /// <summary>
    /// Each GenerateLangText key matches a Lang accessor and the resource key that accessor reads,
    /// so adding a text means keeping all three names the same.
    /// </summary>
    [RegisterType(typeof(IDpOaeReportElementSettingsProvider))]
    [GenerateLangText("DpTableViewModeStateDisplayName", "Ear")]
    [GenerateLangText("DpTableViewModeDescription", "Choose from which ear the graph should show data for.")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [GenerateLangText("DpPlotPositionDisplayName", "DP Plot Position")]
    [GenerateLangText("DpPlotPositionDescription", "Defines the position where th DP point will be plotted on the graph.")]
    [GenerateLangText("DpPlotPositionF1", "F1")]
    [GenerateLangText("DpPlotPositionF2", "F2")]
    [GenerateLangText("DpPlotPositionDp", "DP")]
    [GenerateLangText("DpPlotPositionGm", "GM")]
    [GenerateLangText("NormativeDataSelectionDisplayName", "Normative Data Selection")]
    [GenerateLangText("NormativeDataSelectionDescription", "Defines a normative data set.")]
    [GenerateLangText("DisplayedDpDisplayName", "Displayed DP")]
    [GenerateLangText("DisplayedDpDescription", "Shows either DP1(2F1-F2) or the DP2(2F2-F1) results in the DP-gram.")]
    [GenerateLangText("DisplayDpDp1", "DP1")]
    [GenerateLangText("DisplayDpDp2", "DP2")]

    public class DpOaeReportElementSettingsProvider : IDpOaeReportElementSettingsProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Produces a new editor on every CreateInstance call, so each public method returns its
        /// own instance rather than a shared one.
        /// </summary>
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly IObjectFactory<IBoolSettingEditorDefinition> _boolSettingDefinitionFactory;

        /// <summary>
        /// Supplies the normative data options that GetValidNormativeDataValues lists on every call
        /// to GetNormativeDataSelectionElementSetting.
        /// </summary>
        private readonly INormativeDataProvider _normativeDataProvider;

        #region Constuctor

        public DpOaeReportElementSettingsProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory, 
            IObjectFactory<IBoolSettingEditorDefinition> boolSettingDefinitionFactory,
            INormativeDataProvider normativeDataProvider)
        {
            _normativeDataProvider = normativeDataProvider;

            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _boolSettingDefinitionFactory = boolSettingDefinitionFactory;
        }

        #endregion

        /// <summary>
        /// Builds the ear selector with the choices Left and Right and with Left as the default.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            var displayName = Lang.DpTableViewModeStateDisplayName();
            var description = Lang.DpTableViewModeDescription();
            var validValues = GetValidDpTableViewModeValues();
            var editor = _enumSettingDefinitionFactory.CreateInstance();
            // Uses the Initialize overload without the extra true argument that the other three
            // builders pass.
            editor.Initialize(settingKey, displayName, description, GetDefaultDpTableViewModeValue(), validValues.ToArray());
            return editor;
        }

        /// <summary>
        /// Offers the choices F1, F2, Dp and Gm in that order, with F2 as the default.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetDpPlotPositionElementSetting(string settingKey)
        {
            var validValues = GetValidDpPlotPositionValues();
            var editor = _enumSettingDefinitionFactory.CreateInstance();
            editor.Initialize(settingKey, Lang.DpPlotPositionDisplayName(), Lang.DpPlotPositionDescription(), GetDefaultDpPlotPositionValue(), true, validValues.ToArray());
            return editor;
        }

        /// <summary>
        /// The default is the first provider option, or the literal "No data" when the provider
        /// gives none.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(string settingKey)
        {
            var validValues = GetValidNormativeDataValues();
            // The fallback is used as both key and label. It is not added to validValues, so with
            // no options the editor gets an empty choice array and a default outside it.
            var defaultValueKey = "No data";
            if (validValues.Count > 0)
            {
                // Two options returned in order A then B give the default key A, taken from the
                // first option's Name.
                defaultValueKey = validValues.First().ValueKey;
            }
            // The default is rebuilt from the key alone and uses the key as its label. It does not
            // carry the option object that the list entries hold.
            var defaultValue = new EnumSettingValueVO(defaultValueKey, defaultValueKey);

            var editor = _enumSettingDefinitionFactory.CreateInstance();
            editor.Initialize(settingKey, Lang.NormativeDataSelectionDisplayName(), Lang.NormativeDataSelectionDescription(), defaultValue, true, validValues.ToArray());
            return editor;
        }

        /// <summary>
        /// Builds the DP1/DP2 selector with DP1 as the default.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey)
        {
            var validValues = GetValidDisplayedDpValues();
            var editor = _enumSettingDefinitionFactory.CreateInstance();
            editor.Initialize(settingKey, Lang.DisplayedDpDisplayName(), Lang.DisplayedDpDescription(), GetDefaultDisplayDpValue(), true, validValues.ToArray());
            return editor;
        }

        private List<EnumSettingValueVO> GetValidDpTableViewModeValues()
        {
            // Keys are the enum member names, "Left" and "Right". Labels are looked up at call
            // time, so they follow the current UI culture.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left()),
                new EnumSettingValueVO(OaeViewMode.Right.ToString(), Lang.Right())
            };
        }

        private List<EnumSettingValueVO> GetValidNormativeDataValues()
        {
            // Starts empty so a null or empty provider result yields an empty list instead of an
            // exception.
            var normativeDataValues = new List<EnumSettingValueVO>();

            var normList = _normativeDataProvider.GetNormDataOptions();
            if (normList != null && normList.Count > 0)
            {
                // Each option's Name serves as both key and label, and the option itself is
                // attached as the third argument. Names are not deduplicated, so two options named
                // alike give two entries with equal keys.
                normativeDataValues.AddRange(normList.Select(t => new EnumSettingValueVO(t.Name, t.Name, t)));
            }

            return normativeDataValues;
        }

        private List<EnumSettingValueVO> GetValidDpPlotPositionValues()
        {
            // The order here is the order in which the choices are handed to the editor.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(DpPlotPosition.F1.ToString(), Lang.DpPlotPositionF1()),
                new EnumSettingValueVO(DpPlotPosition.F2.ToString(), Lang.DpPlotPositionF2()),
                new EnumSettingValueVO(DpPlotPosition.Dp.ToString(), Lang.DpPlotPositionDp()),
                new EnumSettingValueVO(DpPlotPosition.Gm.ToString(), Lang.DpPlotPositionGm())
            };
        }

        private List<EnumSettingValueVO> GetValidDisplayedDpValues()
        {
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(DisplayDp.DP1.ToString(), Lang.DisplayDpDp1()),
                new EnumSettingValueVO(DisplayDp.DP2.ToString(), Lang.DisplayDpDp2())
            };
        }

        /// <summary>
        /// Builds the same key and label as the Left entry in GetValidDpTableViewModeValues, so the
        /// default's key equals one of the allowed keys.
        /// </summary>
        private static EnumSettingValueVO GetDefaultDpTableViewModeValue()
        {
            return new EnumSettingValueVO(OaeViewMode.Left.ToString(), Lang.Left());
        }

        private EnumSettingValueVO GetDefaultDpPlotPositionValue()
        {
             // Matches the F2 entry of GetValidDpPlotPositionValues by key "F2" and by label.
             return new EnumSettingValueVO(DpPlotPosition.F2.ToString(), Lang.DpPlotPositionF2());
        }

        private EnumSettingValueVO GetDefaultDisplayDpValue()
        {
            // Matches the DP1 entry of GetValidDisplayedDpValues by key "DP1".
            return new EnumSettingValueVO(DisplayDp.DP1.ToString(), Lang.DisplayDpDp1());
        }

        [ExcludeFromCodeCoverageAttribute]
        static class Lang
        {
            /// <summary>
            /// The base name is this provider's full type name, and the lookup uses this assembly's
            /// resources. The manager is created once and shared by all accessors.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpOaeReportElementSettingsProvider", typeof(DpOaeReportElementSettingsProvider).Assembly);

            /// <summary>
            /// The user readable setting display name
            /// </summary>
            public static string DpTableViewModeStateDisplayName()
            {
                // GetString with no culture argument resolves against the current UI culture and
                // returns null when the key is absent in every fallback.
                var result = _rm.GetString("DpTableViewModeStateDisplayName");
                if (result == null)
                {
                    // Fails loudly instead of showing an empty label, so a missing resource
                    // surfaces as soon as the setting is built.
                    throw new InvalidOperationException("Could not find string resource with key: DpTableViewModeStateDisplayName");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting description
            /// </summary>
            public static string DpTableViewModeDescription()
            {
                var result = _rm.GetString("DpTableViewModeDescription");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpTableViewModeDescription");
                }

                return result;
            }

            public static string Left()
            {
                // Also used for the default ear value, so a missing "Left" resource breaks both
                // the list and the default.
                var result = _rm.GetString("Left");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Left");
                }

                return result;
            }

            public static string Right()
            {
                var result = _rm.GetString("Right");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Right");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting display name
            /// </summary>
            public static string DpPlotPositionDisplayName()
            {
                var result = _rm.GetString("DpPlotPositionDisplayName");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionDisplayName");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting description
            /// </summary>
            public static string DpPlotPositionDescription()
            {
                var result = _rm.GetString("DpPlotPositionDescription");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionDescription");
                }

                return result;
            }

            public static string DpPlotPositionF1()
            {
                var result = _rm.GetString("DpPlotPositionF1");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionF1");
                }

                return result;
            }

            public static string DpPlotPositionF2()
            {
                // Read twice per plot-position editor, once for the F2 entry and once for the
                // default.
                var result = _rm.GetString("DpPlotPositionF2");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionF2");
                }

                return result;
            }

            public static string DpPlotPositionDp()
            {
                var result = _rm.GetString("DpPlotPositionDp");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionDp");
                }

                return result;
            }

            public static string DpPlotPositionGm()
            {
                var result = _rm.GetString("DpPlotPositionGm");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DpPlotPositionGm");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting display name
            /// </summary>
            public static string NormativeDataSelectionDisplayName()
            {
                var result = _rm.GetString("NormativeDataSelectionDisplayName");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: NormativeDataSelectionDisplayName");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting description
            /// </summary>
            public static string NormativeDataSelectionDescription()
            {
                var result = _rm.GetString("NormativeDataSelectionDescription");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: NormativeDataSelectionDescription");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting display name
            /// </summary>
            public static string DisplayedDpDisplayName()
            {
                var result = _rm.GetString("DisplayedDpDisplayName");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayedDpDisplayName");
                }

                return result;
            }

            /// <summary>
            /// The user readable setting description
            /// </summary>
            public static string DisplayedDpDescription()
            {
                var result = _rm.GetString("DisplayedDpDescription");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayedDpDescription");
                }

                return result;
            }

            public static string DisplayDpDp1()
            {
                // Read twice per displayed-DP editor, once for the list and once for the default.
                var result = _rm.GetString("DisplayDpDp1");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayDpDp1");
                }

                return result;
            }

            public static string DisplayDpDp2()
            {
                // Used only in the allowed-values list, never as a default.
                var result = _rm.GetString("DisplayDpDp2");
                if (result == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayDpDp2");
                }

                return result;
            }

        }
    }
}
