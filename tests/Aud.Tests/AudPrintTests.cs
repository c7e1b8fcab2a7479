using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 5: a right-ear threshold audiogram, as the plug-in hands its measurement for printing
    /// (AudService.GetActionsForPrinting), reaches the print objects (431) the way the kernel's report
    /// (406) loads them by name: the right-ear audiogram is drawn for print preview, and the value
    /// provider gives the report the masking level of its masking table.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudPrintTests
    {
        [Test]
        public void TheRightEarsAudiogramIsDrawnAndItsMaskingLevelIsInTheReport()
        {
            DiContainerClass.SetResolver(new DiResolverStub());
            var deviceInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            var right = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneRight);
            foreach (short f in new short[] { 500, 1000, 2000, 4000 })
                right.Curve.MyAdd(f, new TonePoint(f, 0, (short)(f == 4000 ? 600 : 400), (short)(f == 1000 ? 550 : -32767), TPointStatus.ps_NoStatus, false));
            var tone = new ToneAudiogramSortedList();
            tone.MyAdd(((IToneAudiogram)right).MeasCond, right);
            var actionData = new ActionData(new ActionId(DataType.AudioGram), DateTime.Now, 200, 3, 9651, 1, DateTime.Now, "Test", new Actions());
            var measurement = new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo));
            var actions = new IAction[] { new BriteMex.Plugin.Action((ActionData)actionData.Clone(), measurement) };

            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Aud.UI.PrintObjects.dll"));
            var graph = (IGraph)printObjects.CreateInstance("BriteMex.Plugin.Aud.UI.PrintObjects.TO_Audiogram_C1Right");
            ((IViewOptionEx)graph).ViewOptions = new object[] { new PluginConfiguration() };
            graph.Data = actions;
            using (var image = new Bitmap(400, 300))
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                graph.PrintView.Bounds = new Rectangle(0, 0, 400, 300);
                ((IPrintable)graph).Draw(new PaintEventArgs(g, graph.PrintView.Bounds));
                int red = 0;
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                    {
                        Color c = image.GetPixel(x, y);
                        if (c.R - c.G > 60 && c.R - c.B > 60) red++;
                    }
                // the right ear's curve and symbols are drawn in red
                Assert.That(red, Is.GreaterThan(100));
            }

            var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Aud.UI.PrintObjects.KeyValueProvider");
            ((IViewOptionEx)provider).ViewOptions = new object[] { null, null, null };
            provider.Data = actions;
            // the masking table row of the right ear's air conduction at 1 kHz: the masking level of that point
            Assert.AreEqual("55", provider.GetValue(new[,] { { "Key", "TO_MaskingLevelACR_1000" } }));
            Assert.AreEqual("", provider.GetValue(new[,] { { "Key", "TO_MaskingLevelACL_1000" } }));
        }
    }
}
