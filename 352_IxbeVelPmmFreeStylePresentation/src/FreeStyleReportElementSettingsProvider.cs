/*
 * Builds the ReportBuilder setting editor that lets a report element choose an ear.
 * GetEarReportElementSetting asks the injected factory for a new string-as-enum editor. It
 * initializes the editor with the given key, a localized display name and description, a default
 * of Left, and the two choices Left and Right. Each option's stored value is the Ear enum name
 * from ToString. Its label comes from the nested Lang class, which reads the texts declared by the
 * GenerateLangText attributes from the assembly's resources and throws when one is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation {
    /// <summary>
    ///     Generates ReportBuilder setting editors for the FreeStyle test.
    /// </summary>
    [GenerateLangText("RearEarStateDisplayName", "Ear")]
    [GenerateLangText("RearGraphEarDescription", "Choose from which ear the graph should show data for.")]    
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]

    [RegisterType(typeof(IFreeStyleReportElementSettingsProvider))]
    public class FreeStyleReportElementSettingsProvider : IFreeStyleReportElementSettingsProvider, IGlobalSingletonDependency {
        private readonly IObjectFactory<IStringAsEnumSettingEditorDefinition> _enumSettingDefinitionFactory;
        private readonly Pmm.PmmConfigurationModel.Interface.IRangeProvider _rangeProvider;
        /// <summary>
        /// Takes two arguments for the ends of a range; for example
        /// string.Format(RangeDispalyFormat, -10, 20) gives "-10...20 dB".
        /// </summary>
        public const string RangeDispalyFormat = "{0}...{1} dB";

        /// <summary>
        ///     Create an instance of <see cref="FreeStyleReportElementSettingsProvider" />
        /// </summary>
        /// <param name="enumSettingDefinitionFactory">The factory for creating IEnumSettingDefinition.</param>
        public FreeStyleReportElementSettingsProvider(IObjectFactory<IStringAsEnumSettingEditorDefinition> enumSettingDefinitionFactory, Pmm.PmmConfigurationModel.Interface.IRangeProvider rangeProvider) {
            _enumSettingDefinitionFactory = enumSettingDefinitionFactory;
            _rangeProvider = rangeProvider;
        }

        public IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey) {
            List<EnumSettingValueVO> earValues = GetValidEarValues();
            // A fresh editor is created on each call, so different setting keys never share one
            // editor instance.
            IStringAsEnumSettingEditorDefinition earSettingEditor = _enumSettingDefinitionFactory.CreateInstance();
            earSettingEditor.Initialize(
              settingKey,
              Lang.RearEarStateDisplayName(),
              Lang.RearGraphEarDescription(),
              GetDefaultEarValue(),
              earValues.ToArray());
            return earSettingEditor;
        }

        /// <summary>
        ///  For creating a drop list of all earstates.
        /// </summary>
        /// <returns></returns>
        private List<EnumSettingValueVO> GetValidEarValues() {
            return new List<EnumSettingValueVO> {
       new EnumSettingValueVO(Pmm.Interface.Ear.Left.ToString(), Lang.Left()),
       new EnumSettingValueVO(Pmm.Interface.Ear.Right.ToString(), Lang.Right()),
      };
        }

        private static EnumSettingValueVO GetDefaultEarValue() {
            // Uses the same value and label as the Left entry in GetValidEarValues, so the default
            // is one of the offered choices.
            return new EnumSettingValueVO(Pmm.Interface.Ear.Left.ToString(), Lang.Left());
        }

        [ExcludeFromCodeCoverage]
        private static class Lang {
            /// <summary>
            /// The resource base name is the fully qualified class name, so the resources embedded
            /// under that name in this assembly supply the texts. Lookups follow the current UI
            /// culture.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.FreeStylePresentation.FreeStyleReportElementSettingsProvider", typeof(FreeStyleReportElementSettingsProvider).Assembly);

            public static string RearEarStateDisplayName() {
                return GetText("RearEarStateDisplayName");
            }

            public static string RearGraphEarDescription() {
                return GetText("RearGraphEarDescription");
            }

            public static string Left() {
                return GetText("Left");
            }

            public static string Right() {
                return GetText("Right");
            }

            private static string GetText(string key) {
                string text = _rm.GetString(key);
                // A missing key fails with the key named in the message instead of yielding a null
                // label.
                if (text == null) {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
