/*
 * Base control for the view boxes. It paints a white-to-grey gradient background, relays button
 * presses upward as Command events, and swallows dialog keys. It sorts boxes by box type first and
 * then by priority. Subclasses override the empty UpdateControl hooks to react to new measurement
 * data, configuration or settings.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This is the main user control that represents the class that each box is derived from, such as the Audiogram.cs
    /// </summary>
    public class UserViewBox : UserControlNoDlgKeys, IComparable, IUserViewBox
    {
        #region Variables


        /// <summary>
        /// A description for a particular view.
        /// </summary>
        protected BoxType type_;
        /// <summary>
        /// Secondary sort key used by CompareTo when two boxes have the same BoxType.
        /// </summary>
        protected int priority_;
        
        private LinearGradientBrush brush;
        #endregion

        #region Events
        public event EventHandler<CommandEventArgs> Command;
        
        /// <summary>
        /// formTag becomes the command name through ToString, so it must be non-null; buttonTag is
        /// passed along unchanged as the command argument.
        /// </summary>
        protected internal void OnCommand(object formTag, object buttonTag)
        {
            if (Command != null)
            {
                Command(this, new CommandEventArgs(formTag.ToString(), buttonTag));
            }
        }

        protected internal void OnCommand(object formTag)
        {
            if (Command != null)
            {
                Command(this, new CommandEventArgs(formTag.ToString()));
            }
        }


        #endregion
        
        #region Methods
        /// <summary>
        /// Scales the bitmap used by the BSW.
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        protected virtual System.Drawing.Bitmap ScaleBitmap(System.Drawing.Bitmap bmp, int width, int height)
        {
            // Width-to-height ratio keeps the aspect when resizing, e.g. a 400x200 bitmap limited
            // to width 100 gives ratio 2 and a 100x50 result.
            float aFloat = (float)bmp.Width / (float)bmp.Height;

            // Width is checked before height, so height is only fitted when the width already
            // fits, e.g. 100x300 with height limit 150 gives ratio 1/3 and a 50x150 result.
            if (bmp.Width > width)
            {
                return new System.Drawing.Bitmap(bmp, new System.Drawing.Size(width, (int)Math.Round((width / aFloat))));
            }
            else if (bmp.Height > height)
            {
                return new System.Drawing.Bitmap(bmp, new System.Drawing.Size((int)Math.Round((height * aFloat)), height));
            }
            // Returns the same instance, not a copy, when the bitmap already fits both limits.
            return bmp;
        }

        public int CompareTo(object obj)
        {
            // Boxes of the same type are ordered by priority difference, e.g. priorities 3 and 5
            // give -2, so the first sorts earlier; obj must implement IUserViewBox or the cast
            // throws.
            if (this.type_ == ((IUserViewBox)obj).Type)
            {
                return this.priority_ - ((IUserViewBox)obj).Priority;
            }
            // Boxes of different types are ordered by their BoxType enum values.
            return this.type_.CompareTo(((IUserViewBox)obj).Type);
        }
        /// <summary>
        /// Gets the box priority.
        /// </summary>
        public int BoxPriority
        {
            get { return this.priority_; }
        }

        /// <summary>
        /// The BoxType.
        /// </summary>
        public BoxType BoxType
        {
            get { return this.type_; }
        }
        #endregion

        protected override void OnPaintBackground(PaintEventArgs e)
        {
  	        // The brush is built once, from the client rectangle at the first paint, and reused
  	        // for later paints.
  	        if (this.brush == null)
            {
                this.brush = 
                    new LinearGradientBrush(this.ClientRectangle,
                                            System.Drawing.Color.White,
                                            System.Drawing.Color.FromArgb(234, 234, 234),
                                            LinearGradientMode.Vertical);
            }
            e.Graphics.FillRectangle(this.brush, this.ClientRectangle);
        }

        /// <summary>
        /// Returning false without calling the base skips dialog-key handling here and does not
        /// pass the key to the parent.
        /// </summary>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            return false;
        }

        protected virtual void onMouseLeaving(object sender, EventArgs e)
        {
            // Only Button senders are expected; any other sender makes the cast yield null, and
            // setting FlatStyle then throws.
            Button button = (sender as Button);
            button.FlatStyle = FlatStyle.Flat;
        }

        protected virtual void onMouseEntering(object sender, EventArgs e)
        {
            Button button = (sender as Button); 
            // Popup gives the button a raised look while the pointer is over it, and Flat restores
            // it when the pointer leaves.
            button.FlatStyle = FlatStyle.Popup;
        }

        #region Interface implementations 
        private System.ComponentModel.IContainer components = null;
        #region IUpdateControl
        /// <summary>
        /// Updates the UserViewBox to handle the data in IAudioMeasurement.
        /// </summary>
        /// <param name="measData">Interface to measurement data.</param>
        public virtual void UpdateControl(IAudioMeasurement measData)
        {
        }
        #endregion

        #region IUserViewBox
        /// <summary>
        /// These setters feed the type and priority that CompareTo uses for ordering.
        /// </summary>
        public BoxType Type { get => type_; set => type_ = value; }
        public int Priority { get => priority_; set => priority_ = value; }
        #endregion
        /// <summary>
        /// Test to update UserViews due to config change.
        /// </summary>
        public virtual void UpdateControl(IConfiguration config)
        {
        }

        /// <summary>
        /// Test to update UserViews due to config change.
        /// </summary>
        public virtual void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Generated Code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserViewBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UserViewBox";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
