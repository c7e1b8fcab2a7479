/*
 * Renders the tinnitus evaluations as a WPF symbol graph and copies the result onto the print page
 * as a bitmap. SetValue reads the stored axis limits before drawing. DrawGraph then builds a new
 * graph for the clip rectangle and attaches a bold label. It lets TinnitusUpdater and the tinnitus
 * data fill the graph, forces a layout pass and draws the resulting image. The layout handler
 * keeps the label in the graph's corner whenever the layout changes.
 */
using System;
using System.Drawing;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Graph;
using BriteMex.Plugin.Aud.UILibrary;
using Brushes = System.Windows.Media.Brushes;
using UserControl = System.Windows.Forms.UserControl;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    sealed class TinnitusAudiogram : GraphBase
    {
        /// <summary>
        /// Axis limits read by SetValue; each stays 0 until a matching attribute is stored.
        /// </summary>
        double xMin;
        double xMax;
        double yMin;
        double yMax;
        System.Windows.Controls.Label graphDateLabel;
        private WpfAudiogramSymbolGraph graph;

        protected override void DrawGraph(System.Windows.Forms.PaintEventArgs e)
        {
            // ValueRect takes the limits in the order xMin, yMin, xMax, yMax.
            WpfAudiogramSymbolGraph wpfAudiogramSymbolGraph = new WpfAudiogramSymbolGraph
                                                                  {
                                                                      Width = e.ClipRectangle.Width,
                                                                      Height = e.ClipRectangle.Height,
                                                                      Background = Brushes.White,
                                                                      ValueRect = new Doublelist{
                                                                     xMin,
                                                                     yMin,
                                                                     xMax,
                                                                     yMax
                                                                     }
                                                                  }; 
                                    
            graph = wpfAudiogramSymbolGraph;
            
            graph.LayoutUpdated += Graph_LayoutUpdated;
            // The label starts with the no-audiogram text and is added to the graph as a foreign
            // element, so it is laid out together with the graph.
            graphDateLabel = new System.Windows.Controls.Label()
                                 {
                                     FontSize = 12,
                                     FontWeight = System.Windows.FontWeights.Bold,
                                     Content = AudStringResources.NoAudiogramFound
                                 };
            graph.AddForeignElement(graphDateLabel);
            TinnitusUpdater.SetAsTheUpdaterFor(graph);
            graph.Update(TinnitusDataHandler.Instance.GetEvaluations(true));
            // Arrange and UpdateLayout give the off-screen graph its size and raise LayoutUpdated
            // before the image is taken.
            graph.Arrange(new System.Windows.Rect(new System.Windows.Size(graph.Width, graph.Height)));
            graph.UpdateLayout();
            var bitmap = graph.GetImage(1.0);
            e.Graphics.DrawImage(bitmap, e.ClipRectangle);
            // The bitmap is scaled into the clip rectangle and disposed right after, since each
            // paint creates a new one.
            bitmap.Dispose();
        }

        /// <summary>
        /// Subtracting the label's actual size places its bottom-right corner at the largest x and
        /// y tick coordinates.
        /// </summary>
        void Graph_LayoutUpdated(object sender, EventArgs e)
        {
            graphDateLabel.SetValue(System.Windows.Controls.Canvas.LeftProperty, graph.MaxXtickCoordinate - graphDateLabel.ActualWidth);
            graphDateLabel.SetValue(System.Windows.Controls.Canvas.TopProperty, graph.MaxYtickCoordinate - graphDateLabel.ActualHeight);
        }

        #region Storage

        public override string OptionsType
        {
            get { return "TinnitusTest"; }
        }

        /// <summary>
        /// Reads name/value rows, with column 0 holding the name and column 1 the value; other
        /// names are ignored here. TryParse uses the current culture and sets the limit to 0 when
        /// the text does not parse.
        /// </summary>
        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);
            double value;
            for (int j = 0, nRows = attributes.GetLength(0); j < nRows; j++)
            {
                string strValue = attributes[j, 1];

                switch (attributes[j, 0])
                {
                    case "xMin":
                        Double.TryParse(strValue, out value);
                        xMin = value;
                        break;
                    case "xMax":
                        Double.TryParse(strValue, out value);
                        xMax = value;
                        break;
                    case "yMin":
                        Double.TryParse(strValue, out value);
                        yMin = value;
                        break;
                    case "yMax":
                        Double.TryParse(strValue, out value);
                        yMax = value;
                        break;
                }
            }
        }
        #endregion
    }
}
