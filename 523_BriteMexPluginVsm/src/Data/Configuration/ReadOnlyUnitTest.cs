/*
 * NUnit fixture that round-trips the read-only configuration file and the language-specific
 * configuration file through GenericXmlSerializer. The fixture setup moves any existing copy of
 * each file aside to a .UnitTestBak backup, so the test can overwrite the real paths. The teardown
 * puts the backups back with their saved attributes. SerializationTest edits the
 * ReadOnlyConfiguration singleton and a new LanguageSpecific object, writes both, clears the
 * singleton, then reads through a new Configuration and asserts that the edited values come back.
 */
using System;
using System.IO;
using System.Drawing;
using NUnit.Framework;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using ColorConverter = BriteMex.Plugin.Shared.Vsm.Data.Configuration.ColorConverter;
using Point = BriteMex.Plugin.Shared.Vsm.Data.Configuration.Point;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
  #region Unit Test code (temporarily)
  [TestFixture]
  public class ReadOnlyUnitTest
  {
    /// <summary>
    /// Full path of the read-only configuration file. It is set in fixture setup and reused by the
    /// test and the teardown.
    /// </summary>
    private string fileName;
    private string directoryPath;
    /// <summary>
    /// Backup path for fileName. The backup is only created when the real file existed at setup.
    /// </summary>
    private string bakfileName;

    private string LanguageSpecificConfigurationFileName;
    private string LanguageSpecificConfigurationBakFileName;

    /// <summary>
    /// Attributes of each real file as found at setup, reapplied in teardown. They keep their
    /// default value only when no backup was made, and in that case teardown skips the restore.
    /// </summary>
    private FileAttributes oldAttibutes;
    private FileAttributes oldLanguageSpecificConfigurationAttibutes;

    /// <summary>
    /// Runs once before the tests, so SerializationTest's FileMode.Create writes over the real
    /// paths only after the originals have been moved aside.
    /// </summary>
    [TestFixtureSetUp]
    public void TestFixtureSetUp()
    {
      //If the read only setting file already exists it must be renamed
      directoryPath = Path.GetDirectoryName(InstalledInfo.BaseDirectory);
      fileName = Path.Combine(directoryPath, ReadOnlyConfiguration.ReadOnlyConfigurationFileName);
      // ChangeExtension swaps only the extension, so the backup sits beside the original in the
      // same directory.
      bakfileName = Path.ChangeExtension(fileName, "UnitTestBak");
      if (File.Exists(fileName))
      {
        // delete old backup if exists
        if (File.Exists(bakfileName))
        {
          // File.Move throws if the target exists, so a backup left by an earlier run is removed
          // first. Its content is lost, not merged.
          File.Delete(bakfileName);
        }

        // remember attributes
        oldAttibutes = File.GetAttributes(fileName);
        // change attributes
        File.SetAttributes(fileName, FileAttributes.Normal);
        // rename file
        File.Move(fileName, bakfileName);
      }
      
      // Do the same for the language specific confifuration
      LanguageSpecificConfigurationFileName = Path.Combine(directoryPath, ReadOnlyConfiguration.LanguageSpecificConfigurationFileName);
      LanguageSpecificConfigurationBakFileName = Path.ChangeExtension(LanguageSpecificConfigurationFileName, "UnitTestBak");
      // Same steps as above, with its own backup path and saved attributes, so each file is
      // restored independently.
      if (File.Exists(LanguageSpecificConfigurationFileName))
      {
        // delete old backup if exists
        if (File.Exists(LanguageSpecificConfigurationBakFileName))
        {
          File.Delete(LanguageSpecificConfigurationBakFileName);
        }

        // remember attributes
        oldLanguageSpecificConfigurationAttibutes = File.GetAttributes(LanguageSpecificConfigurationFileName);
        // change attributes
        File.SetAttributes(LanguageSpecificConfigurationFileName, FileAttributes.Normal);
        // rename file
        File.Move(LanguageSpecificConfigurationFileName, LanguageSpecificConfigurationBakFileName);
      }
    }

    /// <summary>
    /// Runs once after the tests and works only from backups. A file with no backup is left as the
    /// test wrote it.
    /// </summary>
    [TestFixtureTearDown]
    public void TestFixtureTearDown()
    {
      if (File.Exists(bakfileName))
      {
        // The test's file must be deleted before the move, since File.Move will not overwrite an
        // existing file.
        if (File.Exists(fileName))
        {
          File.Delete(fileName);
        }
        // rename file back
        File.Move(bakfileName, fileName);
        // restore attributes
        File.SetAttributes(fileName, oldAttibutes);

      }

      // Do the same for the language specific configuration file.
      if (File.Exists(LanguageSpecificConfigurationBakFileName))
      {
        if (File.Exists(LanguageSpecificConfigurationFileName))
        {
          File.Delete(LanguageSpecificConfigurationFileName);
        }
        // rename file back
        File.Move(LanguageSpecificConfigurationBakFileName, LanguageSpecificConfigurationFileName);
        // restore attributes
        File.SetAttributes(LanguageSpecificConfigurationFileName, oldLanguageSpecificConfigurationAttibutes);

      }

    }

    [Test]
    public void SerializationTest()
    {
      // The edits below change the shared singleton in memory. They reach the file only through
      // the WriteObjectToStream call.
      ReadOnlyConfiguration settings = ReadOnlyConfiguration.Instance;

      // change contents of settings:
      settings.InstrumentSimulatorSetup.HaType = (HAType)3;
      settings.InstrumentSimulatorSetup.CrossOverFrequencies[1] = 123;
      settings.InstrumentSimulatorSetup.TestFrequencies[3] = 888;
      settings.CurveColors[0] = ColorConverter.FromColor(Color.Black);
      // Index 14 is overwritten here, but the asserts read it back through GuiColors keyed by
      // GuiElement, not by position.
      settings.GuiColorDefinitions[14] = new GuiColorDefinition(GuiElement.ToneAndSpeechPanelBackColor, Color.BlanchedAlmond);
      settings.Calibration.HeadphoneCalibrationFile = @"C:\headphoneCalibrationFile";
      // savesettings
      Console.WriteLine(fileName);
      // FileMode.Create truncates an existing file, and FileShare.None keeps others from opening
      // it until Close.
      FileStream file = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
      GenericXmlSerializer.WriteObjectToStream(settings, file);
      file.Close();

      // Do the same for the language specific settings
      string directoryName = Path.GetDirectoryName(LanguageSpecificConfigurationFileName);
      // The language-specific path may point into a folder that setup never creates, so the folder
      // is made here before the file is opened.
      if (!Directory.Exists(directoryName))
      {
        Directory.CreateDirectory(directoryName);
      }

      file = File.Open(LanguageSpecificConfigurationFileName, FileMode.Create, FileAccess.Write, FileShare.None);
      // The lists are cleared before adding, so the counts asserted later (5, 5 and 6) equal
      // exactly the points added here.
      LanguageSpecific languageSpecificSettings = new LanguageSpecific();
      // change contents of language specific settings:
      languageSpecificSettings.SpeechBanana.Clear();
      languageSpecificSettings.SpeechBanana.Add(new Point(250, 200));
      languageSpecificSettings.SpeechBanana.Add(new Point(500, 250));
      languageSpecificSettings.SpeechBanana.Add(new Point(1000, 100));
      languageSpecificSettings.SpeechBanana.Add(new Point(2000, 400));
      languageSpecificSettings.SpeechBanana.Add(new Point(3000, 600));

      languageSpecificSettings.SpeechLetters.Clear();
      // SymbolPoint arguments map to Frequency, Level and SymbolDefinition, as the assertions on
      // SpeechLetters[0] (250, 100, "W") show.
      languageSpecificSettings.SpeechLetters.Add(new SymbolPoint(250, 100, @"W"));
      languageSpecificSettings.SpeechLetters.Add(new SymbolPoint(500, 200, @"U"));
      languageSpecificSettings.SpeechLetters.Add(new SymbolPoint(1000, 300, @"L."));
      languageSpecificSettings.SpeechLetters.Add(new SymbolPoint(2000, 400, @"F"));
      languageSpecificSettings.SpeechLetters.Add(new SymbolPoint(4000, 500, @"F"));

      languageSpecificSettings.Pictures.Clear();
      languageSpecificSettings.Pictures.Add(new SymbolPoint(0, 100, @"Piano.emf"));
      languageSpecificSettings.Pictures.Add(new SymbolPoint(0, 400, @"Truck.emf"));
      languageSpecificSettings.Pictures.Add(new SymbolPoint(0, 1000, @"JumboJet.emf"));
      languageSpecificSettings.Pictures.Add(new SymbolPoint(500, 0, @"Monkey.emf"));
      // This is the fifth entry, at index 4, which the last assert checks by name.
      languageSpecificSettings.Pictures.Add(new SymbolPoint(1000, 0, @"TuningFork.emf"));
      languageSpecificSettings.Pictures.Add(new SymbolPoint(2000, 0, @"bird.emf"));

      languageSpecificSettings.DefaultSoundPath = @"SoundLib\en";
      languageSpecificSettings.DefaultSoundHearingLoss = @"SoundLib\en\Loss";
      languageSpecificSettings.DefaultSoundHearingInstrument = @"SoundLib\en\Instrument";
      languageSpecificSettings.DefaultSoundSpeechMapping = @"SoundLib\en\Speech Mapping";
      languageSpecificSettings.DefaultTextToReadOutLoud = @"My Text";   
      GenericXmlSerializer.WriteObjectToStream(languageSpecificSettings, file);
      file.Close();


      //create a new instance and check if the correct settings are read
      Configuration configuration = new Configuration();

      // This is very ugly, but it's the way it has to be with a singleton. 
      // We've got to construct a new Settings singleton because a new Configuration object is just an empty wrapper around the singleton.
      ReadOnlyConfiguration.Instance = null;
      // Reading through the interface after the reset means the values come from the files just
      // written, not from the object edited above.
      IReadOnlyConfiguration readonlysettings = configuration.ReadOnlyConfiguration;
      Assert.IsNotNull(readonlysettings);
      Assert.AreEqual((HAType)3, readonlysettings.InstrumentSimulatorSetup.HaType);
      Assert.AreEqual(123, readonlysettings.InstrumentSimulatorSetup.CrossOverFrequencies[1]);
      Assert.AreEqual(888, readonlysettings.InstrumentSimulatorSetup.TestFrequencies[3]);
      Assert.AreEqual(@"C:\headphoneCalibrationFile", readonlysettings.Calibration.HeadphoneCalibrationFile);
      // Colors are compared one ARGB channel at a time, so only the numeric values must survive
      // the round trip.
      Assert.AreEqual(Color.Black.A, readonlysettings.CurveColors[0].A);
      Assert.AreEqual(Color.Black.R, readonlysettings.CurveColors[0].R);
      Assert.AreEqual(Color.Black.G, readonlysettings.CurveColors[0].G);
      Assert.AreEqual(Color.Black.B, readonlysettings.CurveColors[0].B);
      Assert.AreEqual(Color.BlanchedAlmond.A, readonlysettings.GuiColors[GuiElement.ToneAndSpeechPanelBackColor].A);
      Assert.AreEqual(Color.BlanchedAlmond.R, readonlysettings.GuiColors[GuiElement.ToneAndSpeechPanelBackColor].R);
      Assert.AreEqual(Color.BlanchedAlmond.G, readonlysettings.GuiColors[GuiElement.ToneAndSpeechPanelBackColor].G);
      Assert.AreEqual(Color.BlanchedAlmond.B, readonlysettings.GuiColors[GuiElement.ToneAndSpeechPanelBackColor].B);
      // Five matches the five Adds above. Only the first point's values are checked.
      Assert.AreEqual(5, readonlysettings.SpeechBanana.Count);
      Assert.AreEqual(250, readonlysettings.SpeechBanana[0].Frequency);
      Assert.AreEqual(200, readonlysettings.SpeechBanana[0].Level);

      Assert.AreEqual(5, readonlysettings.SpeechLetters.Count);
      Assert.AreEqual(250, readonlysettings.SpeechLetters[0].Frequency);
      Assert.AreEqual(100, readonlysettings.SpeechLetters[0].Level);
      Assert.AreEqual(@"W", readonlysettings.SpeechLetters[0].SymbolDefinition);

      // Six pictures were added. Only index 0 is checked by value and index 4 by name.
      Assert.AreEqual(6, readonlysettings.Pictures.Count);
      Assert.AreEqual(0, readonlysettings.Pictures[0].Frequency);
      Assert.AreEqual(100, readonlysettings.Pictures[0].Level);
      Assert.AreEqual(@"TuningFork.emf", readonlysettings.Pictures[4].SymbolDefinition);
    }
  }

  #endregion

}
