/*
 * Holds at most one MeasuredRECD control per ear as child controls and lays them out either as a
 * single view or side by side. AddMeasuredRECD must be called for both ears before
 * ResizeMeasuredRECDView, because the resize sizes and places both fields without checking them.
 * The resizing flag keeps a layout pass from running inside another.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    using System.Windows.Forms;
    using BriteMex.Plugin.Rem.DataTypes;

    #region Usings

    #endregion

    /// <summary>
    /// Component that usage place a MeasuredRECD control for either ear
    /// </summary>
    public class MeasuredRECDPanel : Panel
    {

        /// <summary>
        /// Left ear MeasuredRECD component
        /// </summary>
        private MeasuredRECD measuredRECDLeft;
        
        /// <summary>
        /// Right  MeasuredRECD component
        /// </summary>
        private MeasuredRECD measuredRECDRight;

        /// <summary>
        /// Used to control resize events a little
        /// </summary>
        private bool resizing;

        public void AddMeasuredRECD(MeasuredRECD measuredRECD, Ear ear)
        {
            switch (ear)
            {
                case Ear.Left:
                    // The first control added for an ear is kept, and any later control for that
                    // ear is ignored and never joins Controls.
                    if (this.measuredRECDLeft != null)
                    {
                        return;
                    }

                    this.measuredRECDLeft = measuredRECD;
                    this.Controls.Add(this.measuredRECDLeft);
                    break;
                case Ear.Right:
                    if (this.measuredRECDRight != null)
                    {
                        return;
                    }

                    this.measuredRECDRight = measuredRECD;
                    this.Controls.Add(this.measuredRECDRight);
                    break;
            }
        }

        public void ResizeMeasuredRECDView(Types.DualGraphView dualGraphView, bool showBoth)
        {
            // A call made while a layout pass is still running returns at once and does nothing.
            if (this.resizing)
            {
                return;
            }

            try
            {
                float scaleFactor = 0.98f;
                this.resizing = true;

                var basewidth = showBoth ? this.Width / 2 : this.Width;
                // For example, a width of 800 with both shown gives basewidth 400 and width 392,
                // and with one shown gives 784.
                var width = (int)(basewidth * scaleFactor);

                this.measuredRECDLeft.Size = new System.Drawing.Size(width, this.Height);
                this.measuredRECDRight.Size = this.measuredRECDLeft.Size;

                if (!showBoth)
                {
                    // In single view both controls overlap at the origin with the same size.
                    measuredRECDRight.Location = new System.Drawing.Point(0, 0);
                    measuredRECDLeft.Location = new System.Drawing.Point(0, 0);
                    return;
                }

                if (dualGraphView == Types.DualGraphView.LeftOnTop)
                {
                    measuredRECDLeft.Location = new System.Drawing.Point(0, 0);
                    // The right control starts at basewidth, so a gap of 2% of a half width (8
                    // pixels at 400) is left after the left control.
                    measuredRECDRight.Location = new System.Drawing.Point(basewidth, measuredRECDLeft.Top);
                } else if (dualGraphView == Types.DualGraphView.RightOnTop)
                {
                    measuredRECDRight.Location = new System.Drawing.Point(0, 0);
                    // The left control starts at the right control's right edge (392 in the
                    // example), so no gap is left here. Any other DualGraphView value leaves both
                    // locations unchanged.
                    measuredRECDLeft.Location = new System.Drawing.Point(measuredRECDRight.Right, measuredRECDRight.Top);
                }
            }
            finally
            {
                // The flag is cleared on every exit, including the single-view return and
                // exceptions.
                this.resizing = false;
            }
        }
    }
}
