using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// Job 5: a REAR record with a measured curve per ear, handed to the print objects (498) as the session's actions
    /// the way the kernel's report (406) loads them by name: the value provider gives each ear's level and curve colour for the report.
    /// </summary>
    [TestFixture]
    public class RemPrintTests
    {
        [Test]
        public void EachEarsMeasuredCurveReachesTheReport()
        {
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R161, CurveTypes.Resolution.R161);
            var levels = new Dictionary<Ear, int> { { Ear.Left, 152 }, { Ear.Right, 248 } };
            foreach (var ear in levels.Keys)
                storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.InsertionGain].cB[CurveTypes.R161.f1000_Hz] = levels[ear];
            storage.IDToOverwrite = 0;
            storage.SaveMeasurement(TestType.Aided, EarStates.Both);
            var now = DateTime.Now;
            var actions = levels.Keys.Select(ear => (IAction)new BriteMex.Plugin.Action(new ActionData(new ActionId(ear == Ear.Left ? DataType.RemTargetLeft : DataType.RemTargetRight, now),
                now, 0, 0, 0, 0, now, ""), storage[ear].Record)).ToArray();

            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Rem.UI.PrintObjects.dll"));
            var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Rem.UI.PrintObjects.KeyValueProvider");
            // the views the report reads from the user's settings (REAR, noise reduction, free style, REM); the REM view in real-ear mode
            var remView = new RemView { FittingMode = Types.FittingMode.RealEar };
            ((IViewOptionEx)provider).ViewOptions = new object[] { null, null, null, remView };
            provider.Data = actions;
            Func<string, string, string> value = (key, ear) => provider.GetValue(new[,] { { "Key", key }, { "EarStates", ear }, { "TestType", "Aided" },
                { "CurveIndex", "0" }, { "Frequency", "f1000_Hz" }, { "TargetType", "IG" } });

            Assert.AreEqual("15", value("Response", "Left"));
            Assert.AreEqual("25", value("Response", "Right"));
            Assert.AreEqual("", value("Response", "noEar"));
            // the table row takes the colour the curve is drawn in
            Assert.AreEqual(System.Drawing.ColorTranslator.ToHtml(remView.CurveColors.GetColor(TestType.Aided, 0)), value("CurveColor", "Right"));
        }

        [Test]
        public void RmsOfACurveWithoutARecordOfItsOwnIsLeftEmpty()
        {
            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Rem.UI.PrintObjects.dll"));
            var provider = (IKeyValueProvider)printObjects.CreateInstance("BriteMex.Plugin.Rem.UI.PrintObjects.KeyValueProvider");
            ((IViewOptionEx)provider).ViewOptions = new object[] { null, null, null, new RemView { FittingMode = Types.FittingMode.RealEar } };
            provider.Data = new IAction[0];

            // curve indices from 6 on have no record of their own: the RMS cell stays empty
            Assert.AreEqual("", provider.GetValue(new[,] { { "Key", "RMS" }, { "EarStates", "Left" }, { "TestType", "Aided" },
                { "CurveIndex", "6" }, { "TargetType", "IG" } }));
        }

        [Test]
        public void FreeStyleLegendCaptionsTheHlScaleInDbHl()
        {
            // the free-style view switched to HL (500 FreeStyle: the HL menu item)
            Assert.IsTrue(LegendDrawsCaption("FreeStyleLegend", new FreeStyleView { ViewModeScale = BriteMex.Plugin.Shared.Vsm.Types.GraphType.Hl }, "dB HL"));
        }

        [Test]
        public void NoiseReductionLegendCaptionsTheHlScaleInDbHl()
        {
            // the noise-reduction view switched to HL (500 NoiseReduction: the HL menu item)
            Assert.IsTrue(LegendDrawsCaption("NoiseReductionLegend", new NoiseReductionView { ViewModeScale = BriteMex.Plugin.Shared.Vsm.Types.GraphType.FittingLin }, "dB HL"));
        }

        /// <summary>The report's y-axis element (Key YaxeText) of a legend, drawn for the view, is the given caption.</summary>
        static bool LegendDrawsCaption(string legendClass, object view, string caption)
        {
            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Rem.UI.PrintObjects.dll"));
            var legend = (BriteMex.Plugin.Rem.UI.PrintObjects.REMBaseGraph)printObjects.CreateInstance("BriteMex.Plugin.Rem.UI.PrintObjects." + legendClass);
            legend.SetAttributes(new[,] { { "Key", "YaxeText" } });
            ((IViewOptionEx)legend).ViewOptions = new object[] { view };
            var area = new System.Drawing.Rectangle(0, 0, 25, 173);
            using (System.Drawing.Bitmap drawn = new System.Drawing.Bitmap(area.Width, area.Height), expected = new System.Drawing.Bitmap(area.Width, area.Height))
            {
                using (var canvas = System.Drawing.Graphics.FromImage(drawn))
                    legend.Draw(new System.Windows.Forms.PaintEventArgs(canvas, area));
                using (var canvas = System.Drawing.Graphics.FromImage(expected))
                    BriteMex.GuiTools.VerticalTextImage.DrawVerticalText(canvas, area.Size, caption);
                return Enumerable.Range(0, area.Width).All(x => Enumerable.Range(0, area.Height).All(y => drawn.GetPixel(x, y) == expected.GetPixel(x, y)));
            }
        }

        [Test]
        public void RecdGraphDrawsTheSelectedEarWhenAutoScaleNamesTheOtherEar()
        {
            var printObjects = Assembly.LoadFrom(Path.Combine(TestContext.CurrentContext.TestDirectory, "BriteMex.Plugin.Rem.UI.PrintObjects.dll"));
            var graph = (BriteMex.Plugin.Rem.UI.PrintObjects.REMBaseGraph)printObjects.CreateInstance("BriteMex.Plugin.Rem.UI.PrintObjects.RecdGraph");
            graph.SetAttributes(new[,] { { "EarStates", "Right" }, { "AutoScale", "Left" }, { "TestType", "Aided" } });
            ((IViewOptionEx)graph).ViewOptions = new object[] { new BriteMex.Kernel.Data.Types.TheAllUsersKernelConfiguration(), null };
            graph.Data = new IAction[0];
            var recdView = new RecdView();
            graph.ViewOptions = recdView;

            // the report's RECD page for the right ear, scaled as the left: the right ear's graphs are drawn
            using (var bitmap = new System.Drawing.Bitmap(400, 600))
            {
                using (var canvas = System.Drawing.Graphics.FromImage(bitmap))
                    graph.Draw(new System.Windows.Forms.PaintEventArgs(canvas, new System.Drawing.Rectangle(0, 0, 400, 600)));
                Assert.IsTrue(Enumerable.Range(0, 400).Any(x => Enumerable.Range(0, 600).Any(y => bitmap.GetPixel(x, y).A != 0)));
            }
        }
    }
}
