/*
 * Shows the patient's left and right response states as the panel background. Callers pass the
 * states through one of the PatientResponse overloads, which store the two flags together with
 * each ear's routing and call Refresh only when a flag has changed. OnPaintBackground then chooses
 * a transparent background, a single gradient or a two-colour split. The colours of the split come
 * from PatientResponseGradientCalculator, given the stored routing states, and each brush is
 * created and disposed within one paint.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriteMex.Plugin.Aud.UI
{
    // Implements  a panel with a gradient background.
    public class GradientPatientResponsePanel : Panel
    {
        PatientResponderSelection _patientResponderSelection;
        private BriteMex.Plugin.EarStates _routingToTheLeft;
        private BriteMex.Plugin.EarStates _routingToTheRight;
        /// <summary>
        /// Both flags start false, so a new panel paints as transparent until a response arrives.
        /// </summary>
        private bool? _patientResponseLeft = false;
        private bool? _patientResponseRight = false;
        private System.ComponentModel.IContainer components;

        // Constructor
        public GradientPatientResponsePanel()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When set to Off, any visible response uses the green gradient instead of the side
        /// colours; the setter does not repaint, so the change shows at the next paint.
        /// </summary>
        public PatientResponderSelection PatientResponderSelection
        {
            get
            {
                return _patientResponderSelection;
            }
            set
            {
                _patientResponderSelection = value;
            }
        }

        internal void PatientResponse(bool? leftResponseOn, bool? rightResponseOn, BriteMex.Plugin.EarStates routingToTheLeftParam, BriteMex.Plugin.EarStates routingToTheRightParam)
        {
            // Routing is stored only together with a flag change, so a call that alters just the
            // routing states neither saves them nor repaints.
            if (_patientResponseLeft != leftResponseOn ||
                _patientResponseRight != rightResponseOn)
            {
                _patientResponseLeft = leftResponseOn;
                _patientResponseRight = rightResponseOn;
                _routingToTheLeft = routingToTheLeftParam;
                _routingToTheRight = routingToTheRightParam;
                // Refresh repaints at once rather than waiting for the message loop.
                this.Refresh();
            }
        }

        internal void PatientResponse(BriteMex.Plugin.Aud.Data.Configuration.IConfiguration config, BriteMex.Plugin.EarStates routingToTheLeftParam, BriteMex.Plugin.EarStates routingToTheRightParam)
        {
            if (config.RuntimeState != null)
            {
                this.PatientResponse(config.RuntimeState.LeftResponseOn, config.RuntimeState.RightResponseOn, routingToTheLeftParam, routingToTheRightParam);
            }
            else
            {
                // Without runtime state both flags become null; a null left flag skips the
                // transparent case, and with right also null OnPaintBackground paints the green
                // gradient.
                this.PatientResponse(null, null, 0, 0);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base call paints the BackColor first; the gradients below are drawn over it.
            base.OnPaintBackground(e);

            // Worked cases: left false with right false or null gives transparent; right null or
            // responder Off gives green; both true gives the split; left true alone gives blue;
            // any other state, such as right true with left false or null, gives red.
            if (this._patientResponseLeft == false
                && (_patientResponseRight == null || _patientResponseRight == false))
            {
                // if both ears response are false, both are off set to transparent on the gui (usable with skinned systems)
                this.BackColor = Color.Transparent;
                return;
            }
            if (this._patientResponseRight == null || this.PatientResponderSelection == PatientResponderSelection.Off)
            {
                // Fill from top with green to white
                GradientPanel(e.Graphics, Color.LimeGreen, Color.White, LinearGradientMode.Vertical);
            }
            else if (this._patientResponseLeft == true && this._patientResponseRight == true)
            {
                // Fill Left & right with their routing colours to white
                GradientPanel_TwoColours(e.Graphics, Color.White, LinearGradientMode.Vertical);
                return;
            }
            else if (this._patientResponseLeft == true)
            {
                // Fill from top with blue to white
                GradientPanel(e.Graphics, Color.Blue, Color.White, LinearGradientMode.Vertical);
            }
            else
            {
                // Fill from top with red to white
                GradientPanel(e.Graphics, Color.Red, Color.White, LinearGradientMode.Vertical);
            }
        }

        // Private methods
        private void GradientPanel(Graphics graphics, Color fromColor, Color toColor, LinearGradientMode mode)
        {
            if (this.ClientRectangle.Width > 0)
                if (this.ClientRectangle.Height > 0)
                {
                    // The brush spans the whole client rectangle, so fromColor sits at its top
                    // edge and toColor at its bottom edge in Vertical mode.
                    LinearGradientBrush myBrush = new LinearGradientBrush(this.ClientRectangle,
                        fromColor,
                        toColor,
                        mode);
                    graphics.FillRectangle(myBrush, this.ClientRectangle);
                    myBrush.Dispose();
                }
        }

        private void GradientPanel_TwoColours(Graphics graphics, Color toColor, LinearGradientMode mode)
        {
            // For a width of 111 the left half is 55 pixels wide and the right half starts at 55
            // and is 56 wide, so an odd pixel goes to the right side and the halves meet without a
            // gap.
            int leftFilled = this.Width / 2;
            int rightFilled = this.Width % 2;
            Rectangle clientRectLeft = new Rectangle(0, 0, leftFilled, this.Height);
            Rectangle clientRectRight = new Rectangle(leftFilled, 0, leftFilled + rightFilled, this.Height);
            if (this.ClientRectangle.Width > 0)
                if (this.ClientRectangle.Height > 0)
                {
                    // The calculator turns each ear's routing state into the starting colour of
                    // that half; both halves fade to toColor.
                    PatientResponseGradientCalculator calculator = new PatientResponseGradientCalculator(_routingToTheLeft, _routingToTheRight);
                    LinearGradientBrush myBrush = new LinearGradientBrush(clientRectLeft,
                        calculator.ColorToTheLeft,
                        toColor,
                        mode);
                    graphics.FillRectangle(myBrush, clientRectLeft);
                    myBrush.Dispose();

                    myBrush = new LinearGradientBrush(clientRectRight, calculator.ColorToTheRight, toColor, mode);
                    graphics.FillRectangle(myBrush, clientRectRight);
                    myBrush.Dispose();
                }
        }

        // Dispose
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on a managed dispose and only when one was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GradientPatientResponsePanel
            // 
            this.Size = new System.Drawing.Size(111, 67);
            this.ResumeLayout(false);

        }

        #endregion
    }

}
