/*
 * Shows a drop-down list of GDI+ dash styles, drawing each entry as a horizontal line in that
 * style and in LineColor instead of as text. The constructor switches to owner drawing, so
 * OnDrawItem paints every entry. Load fills the list from dashStyles and selects the first entry.
 * Until Load runs, the list is empty, so SelectedDash reads Solid and setting it selects nothing.
 */
using System.Windows.Forms;
using System.Drawing; 
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;


namespace BriteMex.Plugin.Aud.UI
{
    public class DashComboBox : ComboBox
    {
        #region Public Methods
        public DashComboBox()
        {
            // OwnerDrawFixed makes OnDrawItem paint every item at one fixed height.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        
        public void Load()
        {
            this.Items.Clear();
            this.Items.AddRange(this.dashStyles);
            // Index 0 is Solid, the first entry of dashStyles.
            this.SelectedIndex = 0;
        }


        #endregion

        #region Properties
        [Category("Appearance")]
        public Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                this.lineColor = value;
                // Invalidate repaints the control so the shown line takes the new color at once.
                this.Invalidate();
            }
        }

        [Browsable(false)]
        public DashStyle SelectedDash
        {
            get
            {
                // Before Load, or with nothing selected, Solid is returned.
                if (this.SelectedItem == null)
                {
                    return DashStyle.Solid;
                }
                return (DashStyle)this.SelectedItem;
            }
            set
            {
                // A linear search; if the value is not among the items, the current selection
                // stays unchanged.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    if ((DashStyle)this.Items[i] == value)
                    {
                        this.SelectedIndex = i;
                        break;
                    }
                }
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            if (e.Index < 0 || e.Index >= this.Items.Count)
            {
                return;
            }

            // A highlighted entry in the closed edit box keeps the control's back color, while a
            // highlighted entry in the open list gets a light grey fill.
            if ((e.State & (DrawItemState.Focus | DrawItemState.Selected)) != 0)
            {
                if ((e.State & DrawItemState.ComboBoxEdit) != 0)
                {
                    using( SolidBrush backBrush = new SolidBrush(this.BackColor))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                    }
                }
                else
                {
                    using (SolidBrush backBrush = new SolidBrush(Color.FromArgb(232, 232, 232)))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                    }
                }
            }
            else
            {
                e.DrawBackground();
            }

            // Items come from Load, which adds boxed DashStyle values, so this cast holds for
            // them.
            DashStyle dashStyle = (DashStyle)this.Items[e.Index];

            // Custom gets no line, only background and focus rectangle.
            if (dashStyle != DashStyle.Custom)
            {
                using (Pen drawPen = new Pen(lineColor, 2.0f))
                {
                    drawPen.DashStyle = dashStyle;
                    // The line is centered with integer division: Top 20, Height 15 gives y = 20 +
                    // 7 = 27.
                    e.Graphics.DrawLine(drawPen, e.Bounds.Left, e.Bounds.Top + e.Bounds.Height / 2,
                        e.Bounds.Right, e.Bounds.Top + e.Bounds.Height / 2);
                }
            }

            e.DrawFocusRectangle();
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The order here is the display order, and index 0 is the default chosen by Load.
        /// </summary>
        private object[] dashStyles = {
            DashStyle.Solid,
            DashStyle.Dot,
            DashStyle.DashDotDot,
            DashStyle.DashDot,
            DashStyle.Dash,
            DashStyle.Custom
        };

        private Color lineColor = Color.Black;
        #endregion
    }
}
