/*
 * Checks settings migration in the report builder. SettingsMigrationEngine receives element
 * providers and a set of migrators, and carries a saved element's settings from their version to
 * the one the provider expects. The text element tests run version 1 settings through the chain
 * and check renamed and regrouped keys. They also check that a chain with a gap is refused when
 * the engine is built. The audiogram test does the same for the tone audiogram element and checks
 * the defaults it gains.
 */
using System;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement;
using IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The report builder (367) brings the settings of elements in an opened template to the
    /// version their element expects. Its assembly is WPF, so no DI scan runs here: the migration
    /// engine gets the text element's provider and migrators, as the container hands them.
    /// </summary>
    [TestFixture]
    public class ReportBuilderTests
    {
        /// <summary>
        /// The saved settings carry this element type, and the gap test expects it in the engine's
        /// error message.
        /// </summary>
        const string TextElement = "JalvetroReportBuilder.ElementDefinitions.TextElement";

        /// <summary>
        /// The text provider is built with null dependencies, and construction and migration still
        /// succeed. No data-field providers are given, so only element settings are involved.
        /// </summary>
        static SettingsMigrationEngine Engine(params ISettingsMigrator[] migrators)
        {
            return new SettingsMigrationEngine(new IReportElementSettingsProvider[] { new TextElementDefinitionProvider(null, null, null) },
                                               new IDataFieldDefinitionProvider[0], migrators);
        }

        [Test]
        public void AVersion1TextElementOfAnOpenedTemplateIsMigratedToTheLatestSettings()
        {
            // The three migrators form an unbroken chain from 1 to 4, so the result ends at
            // version 4.
            var engine = Engine(new TextElementSettingsMigrator1_2(), new TextElementSettingsMigrator2_3(), new TextElementSettingsMigrator3_4());
            var saved = new ReportElementSettingsVO(TextElement, 1)
                .SetStringSetting("TEXT", "Hearing report")
                .SetStringSetting("FONT_TEXTFORMATSETTING", "Arial")
                .SetDoubleSetting("FONTSIZE_TEXTFORMATSETTING", 14)
                .SetStringSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING", "Yellow")
                .SetDoubleSetting("BORDERTHICKNESS_TEXTFORMATSETTING", 2);

            var migrated = engine.MigrateSettingsToLatest(saved);

            Assert.AreEqual(4, migrated.Version);
            Assert.AreEqual("Hearing report", migrated.GetStringSetting("TEXT"));
            // TYPE is absent from the saved settings, so the migrators add it with the value Text.
            Assert.AreEqual("Text", migrated.GetStringSetting("TYPE"));
            // The flat font keys are gone from the top level. They reappear with the same names
            // and values inside the TEXTFORMAT set.
            Assert.IsNull(migrated.GetStringSetting("FONT_TEXTFORMATSETTING"));
            Assert.IsNull(migrated.GetDoubleSetting("FONTSIZE_TEXTFORMATSETTING"));
            var textFormat = migrated.GetSettingsSet("TEXTFORMAT");
            Assert.AreEqual("Arial", textFormat.GetStringSetting("FONT_TEXTFORMATSETTING"));
            Assert.AreEqual(14, textFormat.GetDoubleSetting("FONTSIZE_TEXTFORMATSETTING"));
            // Background colour and border thickness move into BOXFORMAT, and their suffix changes
            // from _TEXTFORMATSETTING to _BOXFORMATSETTING. The values Yellow and 2 are kept.
            var boxFormat = migrated.GetSettingsSet("BOXFORMAT");
            Assert.AreEqual("Yellow", boxFormat.GetStringSetting("BACKGROUNDCOLOR_BOXFORMATSETTING"));
            Assert.AreEqual(2, boxFormat.GetDoubleSetting("BORDERTHICKNESS_BOXFORMATSETTING"));
        }

        [Test]
        public void AGapInTheMigratorChainStopsTheEngineAtStart()
        {
            // Without the 2 to 3 migrator the chain breaks, and the engine's constructor throws
            // before any settings are migrated.
            var ex = Assert.Throws<InvalidOperationException>(() => Engine(new TextElementSettingsMigrator1_2(), new TextElementSettingsMigrator3_4()));
            StringAssert.Contains(TextElement, ex.Message);
        }
    }
}

namespace ModulesAudiometry.Tests
{
    using IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph;

    /// <summary>
    /// The tone presentation (311) registers its audiogram element with the report builder (367):
    /// an audiogram saved in a version 1 template opens with the settings later versions added.
    /// </summary>
    [TestFixture]
    public class ToneAudiogramReportTests
    {
        /// <summary>The container's factory for the provider's editor; migration makes no editor.</summary>
        class NoEditors : Jalvetro.Framework.DI.Interface.IObjectFactory<IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors.IBoolSettingEditorDefinition>
        {
            public IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors.IBoolSettingEditorDefinition CreateInstance() { return null; }
        }

        [Test]
        public void AVersion1AudiogramOfAnOpenedTemplateGetsTheSettingsOfVersion4()
        {
            // Every dependency except the bool editor factory is passed as null.
            var provider = new ToneAudiogramGraphDefinitionProvider(null, null, null, null, null, new NoEditors(), null);
            var engine = new SettingsMigrationEngine(new IReportElementSettingsProvider[] { provider }, new IDataFieldDefinitionProvider[0],
                new ISettingsMigrator[] { new ToneAudiogramGraphSettingsMigrate1_2(), new ToneAudiogramGraphSettingsMigrate2_3(), new ToneAudiogramGraphSettingsMigrate3_4() });
            // Only the view mode is saved, so the other settings checked below must be added by
            // the migrators.
            var saved = new ReportElementSettingsVO(ToneAudiogramGraphDefinitionProvider.ELEMENT_TYPE, 1).SetStringSetting("ToneGraphViewMode", "Left");

            var migrated = engine.MigrateSettingsToLatest(saved);

            // The expected version is read from the provider rather than written out, so it
            // follows the provider's ElementVersion.
            Assert.AreEqual(provider.ElementVersion, migrated.Version);
            Assert.AreEqual("Left", migrated.GetStringSetting("ToneGraphViewMode"));
            // The migrations add these defaults: symbol size 10, frequency range Standard, and the
            // masking table placed on the Audiogram.
            Assert.AreEqual(10, migrated.GetDoubleSetting("ToneGraphSymbolsSize"));
            Assert.AreEqual("Standard", migrated.GetStringSetting("ToneGraphFrequencyRange"));
            Assert.AreEqual("Audiogram", migrated.GetStringSetting("ToneGraphMaskingTablePlacementKey"));
        }
    }
}
