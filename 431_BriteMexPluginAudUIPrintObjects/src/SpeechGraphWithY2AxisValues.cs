/*
 * Paints a speech graph for printing, with an optional second Y axis that numbers the words of the
 * currently selected word list. DrawGraph rebuilds the axis values from
 * SpeechTestHandler.Instance, builds a WPF speech graph through CreateWpfSpeechGraph, renders it
 * to a bitmap and draws that bitmap centered on a white background. SetValue reads print-layout
 * attributes into the protected flags after the base class has applied its own.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Forms;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using SDPLUI = BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    ///<summary>
    /// Draw a Speech Graph which has a second graph for the list length display.
    ///</summary>
    public class SpeechGraphWithY2AxisValues : SpeechGraphBase
    {
        protected bool showLevelLabels = true;
        protected bool boldFont = true;
        protected bool adjustAspectRatio;
        protected string y2Unit = System.String.Empty;
        protected double? y2Offset = 0;
        protected Dictionary<double, object> YAxisSecondaryValues;

        /// <summary>
        /// Returns a new Thickness with each side increased by the matching offset.
        /// </summary>
        static Thickness Delta(Thickness thickness, double l, double t, double r, double b)
        {
            return new Thickness(thickness.Left + l,
                                thickness.Top + t,
                                thickness.Right + r,
                                thickness.Bottom + b);
        }

        protected override void DrawGraph(System.Windows.Forms.PaintEventArgs e)
        {
            // When there is no current material, the Y2 fields keep their values from the last
            // paint, or the initial offset 0 with no values.
            if (SpeechTestHandler.Instance.CurrentMaterial != null)
            {
                if (SpeechTestHandler.Instance.CurrentMaterial.SelectedWordList.Words.Count < 1)
                {
                    //has no wordlist selected. Do not draw Y2 Axis
                    y2Offset = null;
                    YAxisSecondaryValues = null;
                }
                else
                {
                    y2Offset = 0;
                    YAxisSecondaryValues = new Dictionary<double, object>();
                    int length = SpeechTestHandler.Instance.CurrentMaterial.SelectedWordList.Words.Count;
                    // Label spacing by list length: up to 25 words, every word; 26 to 49, every
                    // 2nd; 50 to 69, every 3rd; 70 to 89, every 4th. With 90 or more no branch
                    // matches and the step stays 1. For 30 words the keys are 1, 3, ..., 29.
                    int step = 1;
                    if ((length > 25) && (length < 50))
                    {
                        step = 2;
                    }
                    if ((length >= 50) && (length < 70))
                    {
                        step = 3;
                    }
                    if ((length >= 70) && (length < 90))
                    {
                        step = 4;
                    }
                    for (int i = 1; i < length + 1; i += step)
                    {
                        YAxisSecondaryValues.Add(i, null);
                    }
                }
            }

            // Font size 11 in Arial; the primary Y label is then moved off the left side.
            WpfSpeechGraph wpfSpeechGraph = CreateWpfSpeechGraph(11, new System.Windows.Media.FontFamily("Arial"), y2Offset, y2Unit, YAxisSecondaryValues);
            wpfSpeechGraph.PrimaryYLabelAtLeftSide = false;

            // Arranged to the clip rectangle and laid out so that ActualWidth and ActualHeight are
            // set before the image is taken.
            wpfSpeechGraph.Arrange(new System.Windows.Rect(new System.Windows.Size(e.ClipRectangle.Width, e.ClipRectangle.Height)));
            wpfSpeechGraph.UpdateLayout();
            wpfSpeechGraph.Refresh(false);


            Bitmap graphBitmap = WpfHelper.GetImage(wpfSpeechGraph, 4);

            e.Graphics.Clear(System.Drawing.Color.White);

            //BitMap is drawn centered
            int deltaX = (int)((e.ClipRectangle.Width - wpfSpeechGraph.ActualWidth) / 2);
            int deltaY = (int)((e.ClipRectangle.Height - wpfSpeechGraph.ActualHeight) / 2);

            // Each offset is half the leftover space; a 600-pixel-wide clip and a 500-pixel-wide
            // graph give a deltaX of 50.
            e.Graphics.DrawImage(graphBitmap, new System.Drawing.Point(deltaX, deltaY));
            // A new bitmap is made on every paint, so it is disposed right after drawing.
            graphBitmap.Dispose();
        }

        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);

            string stringValue = string.Empty;

            // Each row holds a name in column 0 and a value in column 1; empty values and unknown
            // names are skipped, so the defaults stay.
            for (int i = 0; i < attributes.GetLength(0); i++)
            {
                stringValue = attributes[i, 1];
                if (stringValue != System.String.Empty)
                {
                    switch (attributes[i, 0])
                    {
                        case "AdjustAspectRatio":
                            adjustAspectRatio = Utility.GetBoolean(stringValue);
                            break;
                        case "ShowLevelLabels":
                            showLevelLabels = Utility.GetBoolean(stringValue);
                            break;
                        case "BoldFont":
                            boldFont = Utility.GetBoolean(stringValue);
                            break;
                    }
                }
            }
        }
    }
}
