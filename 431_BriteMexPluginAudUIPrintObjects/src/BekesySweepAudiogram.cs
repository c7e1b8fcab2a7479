/*
 * Prints a Bekesy sweep result as a WPF symbol graph, drawing on one of two data sources. SetValue
 * copies the print settings into fields: axis ranges, units, the second-axis offset, dB per
 * octave, the label side and the source flag. DrawGraph builds the graph from those fields. When
 * the flag is set it feeds the graph the Bekesy tone audiograms, each through its own updater.
 * Otherwise it feeds the graph the raw Bekesy test data. Either way the graph is laid out
 * off-screen, rendered to a bitmap and drawn into the clip rectangle.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UI.Graph;
using PresentationBitmap = System.Windows.Media.Imaging.RenderTargetBitmap;
using FormBitmap = System.Drawing.Bitmap;
using DrawingGraphics = System.Drawing.Graphics;
using BriteMex.Plugin.Aud.UI.PrintObjects;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.GuiTools.WpfGraphs;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    sealed class BekesySweepAudiogram : GraphBase
    {
        double xMin;
        double xMax;
        double yMin;
        double yMax;
        string yUnit;
        string y2Unit;
        /// <summary>
        /// Stays null while no "Y2Offset" row has been given.
        /// </summary>
        double? y2Offset;
        double dBPerOctave;
        bool primaryYLabelAtLeftSide;
        bool useToneAudiogramsAsDataSource;
        protected override void DrawGraph(PaintEventArgs e)
        {
            BekesySymbolGraph graph = new BekesySymbolGraph()
            {
                dBPerOctave = this.dBPerOctave,
                Width = e.ClipRectangle.Width,
                Height = e.ClipRectangle.Height,
                Background = System.Windows.Media.Brushes.White,
                YUnit = this.yUnit,
                Y2UnitString = this.y2Unit,
                Y2Offset = this.y2Offset,
                PrimaryYLabelAtLeftSide = primaryYLabelAtLeftSide,
                AxisThickness = new Thickness(29),
                ValueRect = new Doublelist { xMin, yMin, xMax, yMax}
                
            };
            // The flag picks the updater and the data together. Whichever updater is attached must
            // match the object passed to Update.
            if (useToneAudiogramsAsDataSource)
            {
                UpdaterUsingToneAudiograms.SetAsTheUpdaterFor(graph);

                IList<IToneAudiogram> toneAudiograms = BekesyDataHandler.Instance.GetBekesyToneAudiograms();
                graph.Update(toneAudiograms);
            }
            else
            {
                BekesySweepUpdater.SetAsTheUpdaterFor(graph);
                BekesyTestData bekesyTestData = BekesyDataHandler.Instance.GetBekesyTestData();
                graph.Update(bekesyTestData);
            }

            // Layout is forced by hand because the graph is never placed in a window. Without it
            // the bitmap would be taken before the graph has a size.
            graph.Arrange(new Rect(new System.Windows.Size(graph.Width, graph.Height)));
            graph.UpdateLayout();
            var bitmap = WpfHelper.GetImage(graph, 1.0);
            e.Graphics.DrawImage(bitmap, e.ClipRectangle);
            bitmap.Dispose();
        }

        public override string OptionsType
        {
            get { return "BekesyTest"; }
        }

        /// <summary>
        /// This reads a name and value table. When a name repeats, the later row wins.
        /// </summary>
        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);

            int len = attributes.GetLength(0);
            for (int indx = 0; indx < len; indx++)
            {
                string value = attributes[indx, 1];
                switch (attributes[indx, 0])
                {
                    case "xMin":
                        double.TryParse(value, out xMin);
                        break;
                    case "xMax":
                        double.TryParse(value, out xMax);
                        break;
                    case "yMin":
                        double.TryParse(value, out yMin);
                        break;
                    case "yMax":
                        double.TryParse(value, out yMax);
                        break;
                    case "YUnit":
                        yUnit = value;
                        break;
                    // Both names write the same field, so whichever of the two rows comes last
                    // decides the label.
                    case "Y2Unit":
                    case "Y2UnitString":
                        y2Unit = value;
                        break;
                    // Once this row exists the offset is never null again. A value that cannot be
                    // parsed becomes 0, not null.
                    case "Y2Offset":
                        double tmp;
                        double.TryParse(value, out tmp);
                        y2Offset = tmp;
                        break;
                    case "DecibelPerOctave":
                        double e;
                        double.TryParse(value, out e);
                        dBPerOctave = e;
                        break;
                    // bool.TryParse accepts "true" or "false" in any case. Every other string
                    // gives false, which is the same as leaving the row out.
                    case "PrimaryYLabelAtLeftSide":
                        bool p;
                        bool.TryParse(value, out p);
                        primaryYLabelAtLeftSide = p;
                        break;
                    case "UseToneAudiogramsAsDataSource":
                        bool u;
                        bool.TryParse(value, out u);
                        useToneAudiogramsAsDataSource = u;
                        break;

                }
            }

        }
    }
}
