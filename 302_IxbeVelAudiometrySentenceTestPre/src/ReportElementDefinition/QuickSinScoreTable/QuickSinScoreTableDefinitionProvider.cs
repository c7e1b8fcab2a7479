/*
 * Describes a sentence score table report element whose single setting chooses between the
 * QuickSIN and LIPread test types. It implements the provider interfaces directly, with no base
 * class, and is also registered as a multipage element definition provider. GetDefinitions offers
 * one definition whose default settings already select QuickSIN. RegisterSettingsEditors sets up
 * the injected string-as-enum editor with the same key and the two options, and makes the first
 * option the default. Both paths store the test type as the TestType member name, so the stored
 * value and the editor options agree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinScoreTable
{
    [RegisterType(typeof(IReportElementDefinitionProvider))]
    [RegisterType(typeof(IMultipageElementDefinitionProvider))]
    [RegisterType(typeof(IReportElementSettingsProvider))]

    [GenerateLangText("QuickSinScoreTable", "Sentence Table")]
    [GenerateLangText("QuickSinScoreTableTag_Audiometry", "Audiometry Speech")]
    [GenerateLangText("QuickSin_Test", "QuickSIN")]
    [GenerateLangText("LIPRead_Test", "LIPread")]
    [GenerateLangText("TestType_DisplayName", "Test type")]
    [GenerateLangText("TestType_Description", "Select test type.")]
    public class QuickSinScoreTableDefinitionProvider : IMultipageElementDefinitionProvider, IReportElementSettingsProvider
    {
        private const int ELEMENT_VERSION = 1;
        private const string QUICK_SIN_SCORE_TYPE = "IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinScoreTable";
        /// <summary>
        /// Both the default settings value and the editor registration refer to this key.
        /// </summary>
        private const string TEST_TYPE_KEY = "QuickSinLipReadTestType";

        private readonly IObjectFactory<IQuickSinScoreTableViewModel> _factory;
        /// <summary>
        /// A single injected editor instance; every RegisterSettingsEditors call re-initializes and
        /// registers this same object.
        /// </summary>
        private readonly IStringAsEnumSettingEditorDefinition _testTypeSettingEditorDefinition;

        public QuickSinScoreTableDefinitionProvider(IObjectFactory<IQuickSinScoreTableViewModel> factory, IStringAsEnumSettingEditorDefinition testTypeSettingEditorDefinition)
        {
            _factory = factory;
            _testTypeSettingEditorDefinition = testTypeSettingEditorDefinition;
        }

        public string ElementType
        {
            get { return QUICK_SIN_SCORE_TYPE; }
        }

        public int ElementVersion
        {
            get { return ELEMENT_VERSION; }
        }

        public IEnumerable<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition> GetDefinitions()
        {
            // The tag list holds a single localized tag.
            var tags = new List<string> { Lang.QuickSinScoreTableTag_Audiometry() };
            // Exactly one definition is returned, with default settings built fresh for it.
            var defs = new List<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition>
            {
                new IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition(Lang.QuickSinScoreTable(), ElementType, GetDefaultSettings(), tags)
            };

            return defs;
        }

        public IReportElement CreateElement()
        {
            return _factory.CreateInstance();
        }

        public bool PrepareCreateElement(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementDefinition definition, IReportElementSettings settingsUpdater)
        {
            return true;
        }

        public void RegisterSettingsEditors(IReportElementSettingsEditorRegistrator editorDefinitionRegistrator)
        {
            // The options are rebuilt on each call, so their labels follow the current UI culture
            // at the time of registration.
            List<EnumSettingValueVO> possibleTestOptions = GetPossibleTestOptions();
            // The default passed is First(), the QuickSIN option, which matches the value
            // GetDefaultSettings writes; reordering GetPossibleTestOptions would change the editor
            // default but not the stored default.
            _testTypeSettingEditorDefinition.Initialize(TEST_TYPE_KEY,
                                                        Lang.TestType_DisplayName(),
                                                        Lang.TestType_Description(),
                                                        possibleTestOptions.First(),
                                                        possibleTestOptions.ToArray());

            editorDefinitionRegistrator.RegisterSettingsEditor(_testTypeSettingEditorDefinition);
        }

        private ReportElementSettingsVO GetDefaultSettings()
        {
            // Stores the string "QuickSIN" from ToString(), not the number 0, so renaming the enum
            // member changes the stored value.
            return new ReportElementSettingsVO(ElementType, ELEMENT_VERSION).SetStringSetting(TEST_TYPE_KEY, TestType.QuickSIN.ToString());
        }

        private static List<EnumSettingValueVO> GetPossibleTestOptions()
        {
            // Order matters because the first entry becomes the editor default; each option pairs
            // the enum name, as its value, with a localized label.
            return new List<EnumSettingValueVO>
            {
                new EnumSettingValueVO(TestType.QuickSIN.ToString(), Lang.QuickSin_Test()),
                new EnumSettingValueVO(TestType.LIPread.ToString(), Lang.LIPRead_Test())
            };
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// The base name must match this class's embedded resource; lookups use the current UI
            /// culture.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SentenceTestPresentation.ReportElementDefinition.QuickSinScoreTable.QuickSinScoreTableDefinitionProvider", typeof(QuickSinScoreTableDefinitionProvider).Assembly);

            public static string QuickSinScoreTable()
            {
                return GetText("QuickSinScoreTable");
            }

            public static string QuickSinScoreTableTag_Audiometry()
            {
                return GetText("QuickSinScoreTableTag_Audiometry");
            }

            public static string QuickSin_Test()
            {
                return GetText("QuickSin_Test");
            }

            public static string LIPRead_Test()
            {
                return GetText("LIPRead_Test");
            }

            public static string TestType_DisplayName()
            {
                return GetText("TestType_DisplayName");
            }

            public static string TestType_Description()
            {
                return GetText("TestType_Description");
            }

            private static string GetText(string key)
            {
                // A missing key throws instead of returning null, and the exception names the key.
                string text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
