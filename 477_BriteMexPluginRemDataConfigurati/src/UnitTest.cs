/*
 * Builds a GUI colour table in code and writes it to disk as XML. The test first replaces the
 * shared ReadOnly instance's GuiColors with a new table and adds a set of base colours. It then
 * derives further element colours from entries already in the table and serializes the whole
 * ReadOnly object. It asserts nothing, so it passes unless a step throws.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.Drawing;
    using System.IO;
    using System.Xml.Serialization;

    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Utility;

    using NUnit.Framework;

    [TestFixture]
    public class UnitTest
    {
        /// <summary>
        /// Elements with no Add line here, such as MPO or the Paa thresholds, have no entry in the
        /// written table.
        /// </summary>
        [Test]
        public void CreateGUIColorsXML()
        {
            // This starts from a new, empty table and discards any colours loaded earlier. Because
            // ReadOnly.Instance is shared, later code in the same process sees the new table.
            ReadOnly.Instance.GuiColors = new GuiColors();

            GuiColors colors = ReadOnly.Instance.GuiColors;

            // Base colours are added first because the derived lines below read them back through
            // the indexer. An element must therefore be added before any line that looks it up.
            colors.Add(Element.GraphBackground, new Definition(Element.GraphBackground, Color.FromArgb(255, 255, 253, 245)));
            colors.Add(Element.DemoLabel, new Definition(Element.DemoLabel, Color.FromArgb(255, 220, 210, 200)));
            colors.Add(Element.DemoPeriodLabel, new Definition(Element.DemoPeriodLabel, Color.FromArgb(255, 220, 210, 200)));
            colors.Add(Element.Reug, new Definition(Element.Reug, Color.Navy));
            colors.Add(Element.Rear, new Definition(Element.Rear, Color.Brown));
            colors.Add(Element.Reig, new Definition(Element.Reig, Color.Magenta));
            colors.Add(Element.SpeechBanana, new Definition(Element.SpeechBanana, Color.Gray));
            colors.Add(Element.SpeechBananaFill, new Definition(Element.SpeechBananaFill, Color.Transparent));
            colors.Add(Element.SpeechLetters, new Definition(Element.SpeechLetters, Color.FromArgb(128, 0, 0, 0)));

            colors.Add(Element.SeverityHeadlines, new Definition(Element.SeverityHeadlines, Color.FromArgb(255, 64, 64, 64)));
            colors.Add(Element.Target, new Definition(Element.Target, Color.Orange));

            colors.Add(Element.TubeCalibrationNormativeArea, new Definition(Element.TubeCalibrationNormativeArea, Color.DeepSkyBlue));

            colors.Add(Element.UnusableBoundary, new Definition(Element.UnusableBoundary, Color.FromArgb(255, 50, 50, 50)));
            colors.Add(Element.VocalEffort, new Definition(Element.VocalEffort, Color.Coral));

            // Derived colours pass a base colour through the GuiColors helpers. For example, the
            // Reug bars take a lighter form of Navy and the Reug range a semitransparent form of
            // Navy.
            colors.Add(Element.ReugBars, new Definition(Element.ReugBars, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReugRange, new Definition(Element.ReugRange, GuiColors.Semitransparent(colors[Element.Reug].TheColor)));
            colors.Add(Element.AppliedOeg, new Definition(Element.AppliedOeg, colors[Element.Reug].TheColor));

            // The Reur, Reor and Rear bars, ranges and peaks are all derived from the Reug colour,
            // so changing the Reug base colour moves every one of them.
            colors.Add(Element.ReurBars, new Definition(Element.ReurBars, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReurRange, new Definition(Element.ReurRange, GuiColors.Semitransparent(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReurPeak, new Definition(Element.ReurPeak, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReurFallingPeak, new Definition(Element.ReurFallingPeak, GuiColors.Darker(colors[Element.Reug].TheColor)));

            colors.Add(Element.ReorBars, new Definition(Element.ReorBars, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReorRange, new Definition(Element.ReorRange, GuiColors.Semitransparent(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReorPeak, new Definition(Element.ReorPeak, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.ReorFallingPeak, new Definition(Element.ReorFallingPeak, GuiColors.Darker(colors[Element.Reug].TheColor)));

            colors.Add(Element.RearBars, new Definition(Element.RearBars, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.RearRange, new Definition(Element.RearRange, GuiColors.Semitransparent(colors[Element.Reug].TheColor)));
            colors.Add(Element.RearPeak, new Definition(Element.RearPeak, GuiColors.Lighter(colors[Element.Reug].TheColor)));
            colors.Add(Element.RearFallingPeak, new Definition(Element.RearFallingPeak, GuiColors.Darker(colors[Element.Reug].TheColor)));

            // Reig's bars and range are derived from the Magenta Reig base colour instead.
            colors.Add(Element.ReigBars, new Definition(Element.ReigBars, GuiColors.Lighter(colors[Element.Reig].TheColor)));
            colors.Add(Element.ReigRange, new Definition(Element.ReigRange, GuiColors.Semitransparent(colors[Element.Reig].TheColor)));

            colors.Add(Element.TargetBoundary, new Definition(Element.TargetBoundary, GuiColors.Lighter(colors[Element.Target].TheColor)));

            // The unusable area and the vocal-effort range are semitransparent versions of colours
            // added above.
            colors.Add(Element.UnusableArea, new Definition(Element.UnusableArea, GuiColors.Semitransparent(colors[Element.UnusableBoundary].TheColor)));

            colors.Add(Element.VocalEffortRange, new Definition(Element.VocalEffortRange, GuiColors.Semitransparent(colors[Element.VocalEffort].TheColor)));

            // No derivation reads these three curve colours, so they can be added last.
            colors.Add(Element.Reur, new Definition(Element.Reur, Color.SkyBlue));
            colors.Add(Element.Reor, new Definition(Element.Reor, Color.SkyBlue));
            colors.Add(Element.SpeechRegion, new Definition(Element.SpeechRegion, Color.Gray));

            // The whole ReadOnly object is serialized, not only the colour table. The output goes
            // to the installed base directory, under the configuration file name with TEMP
            // appended, which is a separate file from the configuration file itself.
            XmlSerializer serializer = new XmlSerializer(typeof(ReadOnly));
            string fileName = Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, ReadOnly.ReadOnlyConfigurationFileName + "TEMP");
            serializer.Serialize(new StreamWriter(fileName), ReadOnly.Instance);
        }
    }
}
