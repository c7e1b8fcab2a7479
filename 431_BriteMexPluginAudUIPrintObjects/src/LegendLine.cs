/*
 * Prints a short legend sample: a horizontal line in a chosen colour and dash style. SetAttributes
 * reads Color, ActionIndex and BackColor from a name and value table. Draw first clears the paint
 * area to the background colour. Only when the action index is 1 or more does it draw a dashed
 * line across the vertical middle of the clip rectangle. ViewOptions and Data always return null
 * and ignore what is assigned, and PrintView returns the control itself.
 */
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin;
using System.Collections.Generic;
using System;
namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class LegendLine : Control, IGraphExtended
    {
        int actionIndex;
        Color lineColor;

        #region IGraphBase Members


        public void SetAttributes(string[,] attributes)
        {
            int len = attributes.GetLength(0);
            for (int indx = 0; indx < len; indx++)
            {
                string value = attributes[indx, 1];
                // Empty values are skipped, so the earlier setting stays in place.
                if (value != string.Empty)
                {
                    switch (attributes[indx, 0])
                    {
                        case "Color":
                            lineColor = Color.FromName (value.Trim ());
                            break;
                        case "ActionIndex":
                            // If the value cannot be parsed, actionIndex becomes 0, and Draw then
                            // leaves the area blank.
                            int.TryParse(value, out actionIndex);
                            break;
                        case "BackColor":
                            BackColor = Color.FromName(value.Trim());
                            int notFoundValue = 215;
                            // LightGray is replaced by an opaque grey with red, green and blue
                            // each set to 215.
                            if (BackColor == Color.LightGray)
                            {
                                // Sätter en något mörkare färg
                                BackColor = Color.FromArgb(255, notFoundValue, notFoundValue, notFoundValue);
                            }
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Each dash length from DashPattern is divided by 3. For example, {6, 3} becomes {2, 1}.
        /// </summary>
        private static Pen GetPen(Color color, int actionIndex)
        {
            Pen pen = new Pen(color);
            var dashPattern = DashPattern.GetDashPattern(actionIndex);
            for (int i = 0; i < dashPattern.Length; i++)
            {
                dashPattern[i] /= 3;
            }
            pen.DashPattern = dashPattern;
            return pen;
         
        }

        public void Draw(PaintEventArgs pe)
        {
            // Rita upp LegendLine
            Graphics g = pe.Graphics;

            g.Clear(BackColor);
            if (actionIndex < 1)
            {
                return;
            }
            

            Pen pen = GetPen(lineColor, actionIndex);
            // The line runs the full width of the clip rectangle at half its height. With integer
            // division, a height of 15 puts it at y = 7.
            g.DrawLine(pen, 0, pe.ClipRectangle.Height / 2, pe.ClipRectangle.Width, pe.ClipRectangle.Height / 2);
        }

        public object ViewOptions
        {
            get
            {
                return null;
            }
            set { }
        }

        public IEnumerable<IAction> Data { get { return null; } set { } }

        #endregion

        public string OptionsType
        {
            get { return "BriteMex.Plugin.Aud.ToneAudiogram"; }
        }

        public Control PrintView
        {
            get
            {
                return this;
            }
        }

    }
}
