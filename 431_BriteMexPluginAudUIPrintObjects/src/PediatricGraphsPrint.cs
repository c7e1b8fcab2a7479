/*
 * Renders a pediatric audiogram graph and an SdtGraph into one off-screen WPF panel and returns it
 * as a PNG data URI. Both graphs get symbol sizes from the shared view options and are filled by
 * their updaters. The panel is then laid out at the requested width before it is converted to PNG.
 */
using System;
using System.Collections.Generic;
using System.Windows; // this is actually WPF!
using System.Windows.Media;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    internal class PediatricGraphsPrint
    {
        public static string DrawGraphBase64(IEnumerable<IToneAudiogram> audiograms,
            IEnumerable<PediatricAudiogramResponseCluster> audClusters,
            IEnumerable<ISpeechMeasurement> speechMeasurements,
            IEnumerable<PediatricSpeechResponseCluster> clusters,
            double width,
            int maxFreq)
        {
            double height = 300;
            int empty = 0;

            var pane = new PediatricPlacingPanel
            {
                Width = width,
                Background = Brushes.White,
            };

            if (empty == 0)
            {
                var waud = new PediatricAudiogramPrint
                {
                    GradientVisible = false,
                    ValueRect = new Doublelist { 210, 10, maxFreq, 110 }
                };

                var wsdt = new SdtGraph
                {
                    GradientVisible = false,
                    ValueRect = new Doublelist {120, 10, 190, 110 }
                };

                // The symbol size scales the configured relative size. For example, a combined
                // setting of 10 and a relative size of 1 give 0.015 × 10 × 1 = 0.15.
                waud.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);
                wsdt.SymbolSize = CalcAbsoluteSymbolSize(GeneralViewOptions.Instance.RelativeSymbolSize);
                pane.Children.Add(waud);
                pane.Children.Add(wsdt);
                
                PediatricAudiogramGraphUpdater waudUpd = new PediatricAudiogramGraphUpdater(waud);
                PediatricSdtGraphUpdater wsdtUpd = new PediatricSdtGraphUpdater(wsdt);

                waudUpd.Update(audiograms, audClusters);
                wsdtUpd.Update(speechMeasurements, clusters);
            }
            // The panel is not hosted in a window, so it must be measured and arranged by hand
            // before rendering. The unbounded height lets its content decide how tall it is.
            pane.Measure(new Size(pane.Width, Double.PositiveInfinity));
            pane.Arrange(new Rect(pane.DesiredSize));
            pane.UpdateLayout();

            if (empty != 0)
            {
                return "data:image/png;base64," + (Utility.BlankPNGBase64((int)(width + 0.5), 1));
            }
            // The fixed height of 300 is passed to the PNG converter together with the laid-out
            // panel.
            return "data:image/png;base64," + (Utility.Element2PNGBase64(pane, height));
        }

        private static double CalcAbsoluteSymbolSize(double relativeSymbolSize)
        {
            return 0.015 * ShapeSettings.Default.SymbolSizeCombined * relativeSymbolSize;
        }
    }
}
