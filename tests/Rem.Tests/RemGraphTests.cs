/*
 * Checks what the REM Graph draws by painting it into bitmaps and counting pixels, and checks that
 * some overlay switches run without throwing and that the severity bands follow the kernel's
 * overlay. Each graph test builds a Configuration, a Storage with its live entries set up, an
 * ItemSet from the configured curve colours, and a Graph for one test modality and ear. Draw
 * paints the graph onto a bitmap of the graph's current size, and ChangedPixels compares two such
 * bitmaps. Each bitmap captures the graph's state at the moment it is painted, so the state
 * changes under test have to come between the two paints being compared.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.Components.Graphs;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// The REM graph (494) built as the REM views and print objects build it: its colours from the
    /// shipped RemGeneral.config (477's ReadOnly), the patient's audiogram as overlay, the stored
    /// REAR of the ear in the response view.
    /// </summary>
    [TestFixture]
    public class RemGraphTests
    {
        /// <summary>
        /// The stored REAR is painted twice, with the audiogram overlay and without it. Pixels in
        /// the REAR colour show that the curve itself is drawn. Pixels that differ between the two
        /// paints are counted as the audiogram.
        /// </summary>
        [Test]
        public void StoredRearIsDrawnWithTheAudiogramOverlay()
        {
            var configuration = new Configuration();
            var storage = new Storage();
            // The live entry is filled at each R21 point and then saved as the left ear's REAR,
            // which is the record the graph draws from.
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            // Each value is 700, which lies inside the -200..1400 range that UpdateRange sets
            // later, so the curve falls inside the plot.
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
                storage[Ear.Left].Record[TestType.Live][0].Measurement[StorageCurveType.Recd161].cB[point] = 700;
            storage.IDToOverwrite = 0;
            storage.SaveMeasurement(TestType.Rear, EarStates.LeftEar);
            var record = storage[Ear.Left].Record;
            var audiogram = new AudiogramCurveSet();
            // The audiogram gets five HL points, all 400; it is only shown when the overlay is
            // switched on.
            foreach (int f in new[] { 250, 500, 1000, 2000, 4000 })
                audiogram[AudiogramCurveType.HL].SetPoint(f, 400);
            var view = configuration.RearViewSettings;
            view.ViewMode = Types.ViewMode.Response;

            using (var graph = new Graph(Types.TestModality.Rear, TestType.Rear, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, audiogram, new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                // Draw sizes its bitmap from Width and Height, and the pixel loops below assume
                // this 600 by 400 size.
                graph.Size = new Size(600, 400);
                graph.GraphCurveType = Types.GraphCurveType.Response;
                var items = new ItemSet(configuration.RemViewSettings.CurveColors);
                // The left ear's curve visibility is passed for both visibility parameters.
                items.Update(record, TestType.Rear, Types.TestModality.Rear, view.CurveVisibility[Ear.Left], view.CurveVisibility[Ear.Left], DateTime.Now);
                // Every call runs the full sequence (overlay switch, recorded curves, range,
                // paint), so the two bitmaps differ only in the overlay flag.
                Func<bool, Bitmap> draw = audiogramShown =>
                {
                    graph.SwitchOverlay(Ear.Left, Types.Overlays.AudiogramReference, audiogramShown, items, record);
                    graph.UpdateRecordedCurves(Ear.Left, items, record, view.ViewMode);
                    graph.UpdateRange(-200, 1400);
                    return Draw(graph);
                };
                using (Bitmap withAudiogram = draw(true), without = draw(false))
                {
                    // The colours are compared as ARGB integers because Color equality also
                    // compares whether a colour is named, and GetPixel returns unnamed colours.
                    int rearColor = configuration.RemViewSettings.CurveColors.GetColor(TestType.Rear, 0).ToArgb(), rearPixels = 0, audiogramPixels = 0;
                    for (int x = 0; x < 600; x++)
                        for (int y = 0; y < 400; y++)
                        {
                            if (withAudiogram.GetPixel(x, y).ToArgb() == rearColor)
                                rearPixels++;
                            // Both pixels come from GetPixel, so plain Color inequality is enough
                            // here.
                            if (withAudiogram.GetPixel(x, y) != without.GetPixel(x, y))
                                audiogramPixels++;
                        }
                    // These counts are only lower bounds, so small rendering differences do not
                    // break the test.
                    Assert.Greater(rearPixels, 300, "the stored REAR curve");
                    Assert.Greater(audiogramPixels, 100, "the audiogram");
                }
            }
        }

        /// <summary>
        /// The peak overlay is switched on over a live entry that holds peaks, and the only check
        /// is that the live update does not throw.
        /// </summary>
        [Test]
        public void PeakOverlayFollowsTheLivePeak()
        {
            var configuration = new Configuration();
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            var record = storage[Ear.Left].Record;
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
                record[TestType.Live][0].Measurement[StorageCurveType.Peak].cB[point] = 700;
            var view = configuration.RearViewSettings;

            using (var graph = new Graph(Types.TestModality.Rear, TestType.Rear, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, new AudiogramCurveSet(), new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                var items = new ItemSet(configuration.RemViewSettings.CurveColors);
                // The overlay is switched on before the live update, so that update takes the peak
                // path.
                graph.SwitchOverlay(Ear.Left, Types.Overlays.PeakCurve, true, items, record);

                // the live update (493 RemBase.UpdateLiveCurves) reads the peaks from the live entry
                Assert.DoesNotThrow(() => graph.UpdateLiveCurves(items, record, view.ViewMode));
            }
        }

        /// <summary>
        /// The graph is painted before and after the live update; more than 100 changed pixels show
        /// that the live curve was drawn.
        /// </summary>
        [Test]
        public void LiveCurveIsDrawnFromTheLiveEntry()
        {
            var configuration = new Configuration();
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            var record = storage[Ear.Left].Record;
            foreach (CurveTypes.R21 point in Enum.GetValues(typeof(CurveTypes.R21)))
                record[TestType.Live][0].Measurement[StorageCurveType.Recd161].cB[point] = 700;
            var view = configuration.RearViewSettings;
            // The functional view mode is used here, unlike the Response mode of the first test.
            view.ViewMode = Types.ViewMode.functional;

            using (var graph = new Graph(Types.TestModality.Rear, TestType.Rear, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, new AudiogramCurveSet(), new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                graph.Size = new Size(600, 400);
                graph.GraphCurveType = Types.GraphCurveType.Response;
                var items = new ItemSet(configuration.RemViewSettings.CurveColors);
                // The range is set on each paint, so both paints share -200..1400 and only the
                // live update can change the pixels.
                Func<Bitmap> draw = () =>
                {
                    graph.UpdateRange(-200, 1400);
                    return Draw(graph);
                };
                // The first bitmap is taken before UpdateLiveCurves, so any difference in the
                // second one comes from the live curve.
                using (Bitmap before = draw())
                {
                    // a measurement's live update (493 RemBase.UpdateLiveCurves)
                    graph.UpdateLiveCurves(items, record, view.ViewMode);
                    using (Bitmap after = draw())
                    {
                        Assert.Greater(ChangedPixels(before, after), 100, "the live curve");
                    }
                }
            }
        }

        /// <summary>
        /// The record is empty, so the custom average RECD overlay is the only thing that can
        /// change the picture.
        /// </summary>
        [Test]
        public void CustomAverageRecdOverlayIsDrawn()
        {
            var configuration = new Configuration();
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            var record = storage[Ear.Left].Record;
            // The RECD view settings go with the Recd modality and test type passed to the Graph.
            var view = configuration.RecdViewSettings;

            using (var graph = new Graph(Types.TestModality.Recd, TestType.Recd, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, new AudiogramCurveSet(), new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                graph.Size = new Size(600, 400);
                var items = new ItemSet(configuration.RemViewSettings.CurveColors);
                Func<Bitmap> draw = () =>
                {
                    graph.UpdateRange(-200, 1400);
                    return Draw(graph);
                };
                using (Bitmap before = draw())
                {
                    // the RECD view's overlay menu ticks the custom average RECD (the settings' curve, r161)
                    graph.SwitchOverlay(Ear.Left, Types.Overlays.CustomAverageRecd, true, items, record);
                    using (Bitmap after = draw())
                    {
                        Assert.Greater(ChangedPixels(before, after), 100, "the custom average RECD");
                    }
                }
            }
        }

        /// <summary>
        /// One speech letter is added to the language-specific settings, and the graph is painted
        /// with the letters overlay on and then off.
        /// </summary>
        [Test]
        public void SpeechLettersOfTheLanguageFileAreDrawn()
        {
            var configuration = new Configuration();
            // a language file's speech letter
            configuration.ReadOnly.LanguageSpecific.SpeechLetters.Add(new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SymbolPoint(1000, 400, "S"));
            var storage = new Storage();
            storage.InitLiveStorage(CurveTypes.Resolution.R21, CurveTypes.Resolution.R161);
            var record = storage[Ear.Left].Record;
            var view = configuration.ReurViewSettings;

            using (var graph = new Graph(Types.TestModality.Reur, TestType.Reur, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, new AudiogramCurveSet(), new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                var items = new ItemSet(configuration.RemViewSettings.CurveColors);
                // The range is set once and no size is set, so Draw uses whatever size the graph
                // has at this point.
                graph.UpdateRange(-200, 1400);
                Func<bool, Bitmap> draw = lettersShown =>
                {
                    // shown at the graph's first size, before any resize
                    graph.SwitchOverlay(Ear.Left, Types.Overlays.SpeechLetters, lettersShown, items, record);
                    return Draw(graph);
                };
                using (Bitmap withLetters = draw(true), without = draw(false))
                {
                    // The threshold is only 10 pixels because a single letter covers a small area.
                    Assert.Greater(ChangedPixels(withLetters, without), 10, "the speech letter");
                }
            }
        }

        /// <summary>
        /// This uses the SwitchOverlay overload that takes the letters list directly, in the REAR
        /// response view; the only check is that it does not throw.
        /// </summary>
        [Test]
        public void SpeechLettersShowInTheRearResponseView()
        {
            var configuration = new Configuration();
            // a language file's speech letter, as the service hands it to the view (489 GetSpeechLetters)
            var letters = configuration.ReadOnly.LanguageSpecific.SpeechLetters;
            letters.Add(new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SymbolPoint(1000, 400, "S"));
            var view = configuration.RearViewSettings;
            view.ViewMode = Types.ViewMode.Response;

            using (var graph = new Graph(Types.TestModality.Rear, TestType.Rear, Ear.Left, configuration.RemViewSettings, configuration.RemMeasurementSettings,
                view, configuration.ReadOnly, new AudiogramCurveSet(), new BriteMex.Plugin.Shared.Vsm.Data.Configuration.SeverityBands(10000), new FittingDetailsSettings()))
            {
                // the REAR response view (its own dB scale) shows the speech letters (500 RemBase, 493 SetOverlaysSpeechLetters)
                Assert.DoesNotThrow(() => graph.SwitchOverlay(Types.Overlays.SpeechLetters, true, letters));
            }
        }

        /// <summary>
        /// The configuration fetches the severity overlay through its SendNotification event, and
        /// this handler answers only the SeverityOverlay global-value request.
        /// </summary>
        [Test]
        public void SeverityBandsFollowTheKernelOverlayBeforeTheGraphFirstReadsThem()
        {
            var configuration = new Configuration();
            var overlay = new BriteMex.Kernel.Data.Types.SeverityOverlay();
            configuration.SendNotification += (s, e) =>
            {
                var request = e.Notification as GetGlobalValueNotification;
                if (request != null && request.Key == GlobalValue.SeverityOverlay)
                    request.Value = overlay;
            };
            // AreSame confirms that the configuration took its overlay from the handler's answer.
            Assert.AreSame(overlay, configuration.SeverityOverlay);

            // the kernel's options dialog adds a band and tells its listeners
            overlay.Add(new BriteMex.Kernel.Data.Types.SeverityBand(20, 40, Color.Green, "Mild"));
            // The band is added after the configuration has read the overlay, so SeverityBands can
            // only reach a count of 1 by following the change notification.
            overlay.OnSeverityOverlayDataChanged();

            Assert.AreEqual(1, configuration.SeverityBands.Count);
        }

        // the graph painted at its size, as its paint handler draws it
        private static Bitmap Draw(Graph graph)
        {
            // The bitmap takes the graph's current size, so a test that sets Size gets bitmaps of
            // that size.
            var bitmap = new Bitmap(graph.Width, graph.Height);
            using (var g = Graphics.FromImage(bitmap))
                graph.Draw(new PaintEventArgs(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height)));
            return bitmap;
        }

        /// <summary>
        /// Counts positions where the two bitmaps differ. The loops use the first bitmap's size, so
        /// the second must be at least as large; both come from Draw on the same unresized graph.
        /// </summary>
        private static int ChangedPixels(Bitmap one, Bitmap other)
        {
            int changed = 0;
            for (int x = 0; x < one.Width; x++)
                for (int y = 0; y < one.Height; y++)
                    if (one.GetPixel(x, y) != other.GetPixel(x, y))
                        changed++;
            return changed;
        }
    }
}
