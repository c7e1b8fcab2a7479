/*
 * Prints the Bekesy fixed-frequency results as a WPF scatter graph. SetValue reads the print
 * settings for the Y range and the column list. DrawGraph fetches test data from the
 * BekesyDataHandler singleton, sizes the graph to the clip rectangle and attaches the
 * fixed-frequency updater. It then lays the graph out off-screen, turns it into a bitmap and draws
 * that into the paint area.
 */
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
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    sealed class BekesyFixedFrequencyAudiogram : GraphBase
    {
        double yMin;
        double yMax;
        /// <summary>
        /// Stays null unless a "Columns" row is supplied.
        /// </summary>
        Doublelist columns;


        protected override void DrawGraph(PaintEventArgs e)
        {
            BekesyTestData testData= BekesyDataHandler.Instance.GetBekesyTestData();

            WpfXXYScatterGraph graph = new WpfXXYScatterGraph()
            {
                Width = (double)e.ClipRectangle.Width,
                Height = (double)e.ClipRectangle.Height,
                Background = System.Windows.Media.Brushes.White,
                YMin = this.yMin,
                YMax = this.yMax,
                Columns = this.columns,
                ReversalsPerColumn = testData.GetHighestFrequencyCount()
            };

            // The updater must be attached before Update so that Update knows how to read the test
            // data.
            BekesyFixedFrequencyUpdater.SetAsTheUpdaterFor(graph);

            graph.Update(testData);

            // The element is never shown on screen, so Arrange and UpdateLayout are called by hand
            // before it is rasterised.
            graph.Arrange(new Rect(new System.Windows.Size(graph.Width, graph.Height)));
            graph.UpdateLayout();
            var bitmap = WpfHelper.GetImage(graph, 1.0);
            e.Graphics.DrawImage(bitmap, e.ClipRectangle);
            bitmap.Dispose();
        }
#region Local Data Settting

        public override string OptionsType
        {
            get { return "BekesyTest"; }
        }

        /// <summary>
        /// Column 0 of each row is the setting name and column 1 is its value. Unknown names are
        /// skipped. If a number fails to parse, TryParse leaves 0 in the field, so "abc" for yMax
        /// gives a range that ends at 0.
        /// </summary>
        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);

            int len = attributes.GetLength(0);
            for (int indx = 0; indx < len; indx++)
            {
                string value = attributes[indx, 1];
                string type = attributes[indx, 0];
                switch (type)
                {
                    case "yMin":
                        double.TryParse(value, out yMin);
                        break;
                    
                    case "yMax":
                        double.TryParse(value, out yMax);
                        break;
                    case "Columns":
                        var tmpList = value.ParseAsListOfDouble();
                        columns = new Doublelist(tmpList);
                        break;

                }
            }

        }
#endregion
    }
}
