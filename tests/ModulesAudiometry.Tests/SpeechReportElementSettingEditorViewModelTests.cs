/*
 * Checks that the speech table row editor keeps the stored row limit across Initialize and
 * ApplyChanges. Rows builds a configuration with a limit and a number of fixed SRT rows. Stored
 * puts that configuration into report element settings as a complex XML setting under Key, the
 * same key the editor reads and writes. Each test drives the editor and then reads MaxRows back
 * from both the editor and the settings.
 */
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.Audiometry.SpeechPresentation.SettingEditor;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The speech table's row editor (306) opens on a table's stored rows and writes them back on Ok:
    /// the stored row limit comes back unchanged.
    /// </summary>
    [TestFixture]
    public class SpeechReportElementSettingEditorViewModelTests
    {
        const string Key = "SpeechTableWyswygSettingMode";

        /// <summary>
        /// Rows alternate ears starting with the right, so Rows(3, 2) gives a right row and then a
        /// left row under a limit of 3.
        /// </summary>
        static SpeechTableRowsConfiguration Rows(int maxRows, int rows)
        {
            var configuration = new SpeechTableRowsConfiguration { MaxRows = maxRows };
            for (int i = 0; i < rows; i++)
            {
                configuration.FixRows.Add(new SpeechTableRow
                {
                    TargetEar = i % 2 == 0 ? Ears.Right : Ears.Left,
                    Transducer = Transducer.TransducerType.Air,
                    Aid = Aided.Unaided,
                    SpeechTestType = SpeechTestType.SRT,
                    StimulusSource = SpeechTestStimulusSource.Live,
                });
            }
            return configuration;
        }

        static ReportElementSettings Stored(SpeechTableRowsConfiguration configuration)
        {
            var settings = new ReportElementSettings();
            // The configuration is stored under Key; ApplyChanges below writes back to the same
            // key, which the asserts read.
            settings.Initialize(new ReportElementSettingsVO("SpeechTableDynamic", 1).SetComplexXmlSetting(Key, configuration));
            return settings;
        }

        [Test]
        public void AnEditorMadeOnAStoredConfigurationKeepsItsRowLimit()
        {
            var settings = Stored(Rows(4, 2));
            // The editor is built on a separate configuration with the same limit of 4, and
            // ApplyChanges must leave 4 in the stored settings.
            var editor = new SpeechReportElementSettingEditorViewModel(Rows(4, 2), null);

            editor.ApplyChanges(true, settings, Key);

            Assert.AreEqual(4, editor.MaximumRows);
            Assert.AreEqual(4, settings.GetComplexXmlSetting<SpeechTableRowsConfiguration>(Key).MaxRows);
        }

        [Test]
        public void ReopeningOnAStoredLimitBelowTheRowsShownBeforeKeepsTheStoredLimit()
        {
            var editor = new SpeechReportElementSettingEditorViewModel(new SpeechTableRowsConfiguration(), null);
            // A first opening on a limit of 10 with 10 rows, so the editor has already shown more
            // rows than the next stored limit allows.
            editor.Initialize(Stored(Rows(10, 10)), Key, altered => { });
            var settings = Stored(Rows(3, 2));

            // Reopening on a limit of 3 with 2 rows must replace the earlier 10, and the two
            // stored rows become the configured rows.
            editor.Initialize(settings, Key, altered => { });
            editor.ApplyChanges(true, settings, Key);

            Assert.AreEqual(3, editor.MaximumRows);
            Assert.AreEqual(2, editor.ConfiguredRows.Count);
            Assert.AreEqual(3, settings.GetComplexXmlSetting<SpeechTableRowsConfiguration>(Key).MaxRows);
        }
    }
}
