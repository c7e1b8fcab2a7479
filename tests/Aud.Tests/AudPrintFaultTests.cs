/*
 * Builds a tone audiogram measurement in memory, wraps it as an action and hands it to the print
 * objects, loaded by file from the test folder and made by type name. The string values its
 * key-value provider returns for report keys, and the pixels its legend draws, are then checked.
 * PrintObjects sets the resolver stub on every call, so each helper use repeats it. Curve gives a
 * threshold curve at six frequencies, all at one level.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Faults of the audiometry printout (431) as the kernel's report loads its objects by name: the
    /// PTA of stored threshold points, the measurement-conditions note of an ear's curve, the legend's
    /// symbols.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudPrintFaultTests
    {
        static Assembly PrintObjects()
        {
            // Set before the assembly is loaded and any object is made from it.
            DiContainerClass.SetResolver(new DiResolverStub());
            return Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Aud.UI.PrintObjects.dll"));
        }

        /// <summary>The value of a report key for one ear's curves, as the plug-in hands them for printing.</summary>
        static string ReportValue(string key, params ToneAudiogramData[] curves)
        {
            // A single key becomes a one-row key table, the same form the two-row call at the
            // speech legend test uses.
            return ReportValue(new[,] { { "Key", key } }, curves);
        }

        static string ReportValue(string[,] valueKeys, params ToneAudiogramData[] curves)
        {
            var printObjects = PrintObjects();
            var deviceInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            var tone = new ToneAudiogramSortedList();
            // Each curve is added under its own measurement conditions.
            foreach (var c in curves) tone.MyAdd(((IToneAudiogram)c).MeasCond, c);
            var actionData = new ActionData(new ActionId(DataType.AudioGram), DateTime.Now, 200, 3, 9651, 1, DateTime.Now, "Test", new Actions());
            var measurement = new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo));
            var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Aud.UI.PrintObjects.KeyValueProvider");
            ((IViewOptionEx)provider).ViewOptions = new object[] { null, null, null };
            provider.Data = new IAction[] { new BriteMex.Plugin.Action((ActionData)actionData.Clone(), measurement) };
            return provider.GetValue(valueKeys);
        }

        /// <summary>
        /// Every point has intensity 400, in tenths of a dB, and the given status.
        /// </summary>
        static ToneAudiogramData Curve(TSignalOutput output, TPointStatus status)
        {
            var curve = new ToneAudiogramData(ToneMeasurementType.THR, output);
            foreach (short f in new short[] { 250, 500, 1000, 2000, 4000, 8000 })
                curve.Curve.MyAdd(f, new TonePoint(f, 0, 400, -32767, status, false));
            return curve;
        }

        /// <summary>
        /// All points are at 400, so any average of them is 400 tenths, printed as "40".
        /// </summary>
        [Test]
        public void ThePtaOfStoredThresholdsIsPrinted()
        {
            // the status the tone screen stores a heard threshold with; the curve has no aided condition set
            Assert.AreEqual("40", ReportValue("TO_PtaRight", Curve(TSignalOutput.PhoneRight, TPointStatus.Normal)));
        }

        [Test]
        public void AnEarsCurveGivesTheMeasurementConditionsNote()
        {
            var air = Curve(TSignalOutput.InsertRight, TPointStatus.Normal);
            ((MeasCond)((IToneAudiogram)air).MeasCond).TransType1 = TTransType.ttInsert;
            // Setting the transducer to insert on the curve's conditions gives a note that starts
            // "AC" and ends "Insert".
            Assert.That(ReportValue("TO_MeasurementConditions", air), Does.StartWith("AC").And.EndsWith("Insert"));
        }

        [Test]
        public void AnUnknownViewOfTheSpeechLegendPrintsTheDefaultView()
        {
            // The view with no View entry is the expected value, so a Sideways view must print the
            // same string.
            Assert.AreEqual(ReportValue("AS_SpeechLegendXML"),
                ReportValue(new[,] { { "Key", "AS_SpeechLegendXML" }, { "View", "Sideways" } }));
        }

        [Test]
        public void TheLegendDrawsTheRightEarsSymbols()
        {
            var legend = (IPrintable)PrintObjects().CreateInstance("BriteMex.Plugin.Aud.UI.PrintObjects.LegendBox");
            using (var image = new Bitmap(200, 150))
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                legend.Draw(new PaintEventArgs(g, new Rectangle(0, 0, 200, 150)));
                // the right ear's column (x 43..61) below the headings: its symbols in red
                int red = 0;
                // Scans 18 columns by 130 rows, 2340 pixels, of which more than 50 must be red.
                for (int x = 43; x < 61; x++)
                    for (int y = 20; y < 150; y++)
                    {
                        Color c = image.GetPixel(x, y);
                        // A pixel counts as red when R exceeds both G and B by more than 60; the
                        // white background never does.
                        if (c.R - c.G > 60 && c.R - c.B > 60) red++;
                    }
                Assert.That(red, Is.GreaterThan(50));
            }
        }
    }
}
