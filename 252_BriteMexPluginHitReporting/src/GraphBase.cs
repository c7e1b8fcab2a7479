/*
 * Shared base for printable graph controls. It turns a two-column name/value attribute table into
 * the selected ear, then hands painting to the subclass through Draw. Subclasses read SelectedEar
 * while drawing, so attributes should be set before any paint.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriteMex.Plugin.Hit.Reporting
{
    public abstract class GraphBase : Control, IGraphExtended
    {
        public abstract string OptionsType { get; }

        protected abstract void DrawGraph(PaintEventArgs e);
        protected EarStates SelectedEar { get; set; }
        
        public void SetAttributes(string[,] attributes)
        {
            SetValue(attributes);
        }

        protected virtual void SetValue(string[,] attributes)
        {
            string value = string.Empty;
            // Reset on every call, so a table without an "EarStates" row selects S1 and does not
            // keep an earlier ear.
            SelectedEar = EarStates.S1;
            // Column 0 holds names and column 1 holds values; an empty table skips the loop.
            for (int i = 0; i <= attributes.GetLength(0) - 1; i++)
            {
                value = attributes[i, 1];
                string attr = attributes[i, 0];
                if (attr == "EarStates")
                {
                    // Matching ignores case, and a later "EarStates" row overrides an earlier one.
                    // An unrecognized value makes Enum.Parse throw.
                    SelectedEar = (EarStates)EarStates.Parse(typeof(EarStates),
                        value,
                        true);
                }
            }
        }

        public IEnumerable<IAction> Data { get; set; }

        public Control PrintView
        {
            get { return this; }
        }

        public void Draw(PaintEventArgs pe)
        {
            DrawGraph(pe);
        }

        public object ViewOptions
        {
            get; set;
        }
    }
}
