/*
 * A user control with two ear toggle buttons and two action buttons, which passes clicks to
 * subscribers and lets the owner set the shown state back. The ear buttons never check themselves.
 * A click only raises EarSelectionChange after the EarSelection setter has updated both buttons,
 * so the field earSelection and the check marks stay in step. The two plain buttons raise
 * ResetPeakHoldChange and ClearAllCurvesChange directly. The properties let the owner enable,
 * reorder and select the controls without raising any event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using StringResource = BriteMex.Plugin.Shared.Vsm.UI.Components.StringResource;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// Measurement panel of the speech-mapping control panel: the ear buttons (left, right), and
	/// the Reset peak hold and Clear all curves buttons. Choosing an ear raises EarSelectionChange
	/// (EventArgs&lt;EarStates&gt;); the buttons raise ResetPeakHoldChange and ClearAllCurvesChange.
	/// </summary>
	public class MeasurementControlPanel : UserControl, IMeasurement
	{
		public event EventHandler<EventArgs<EarStates>> EarSelectionChange;
		public event EventHandler ResetPeakHoldChange;
		public event EventHandler ClearAllCurvesChange;

		private RadioButton radioButtonLeft;
		private RadioButton radioButtonRight;
		private Button buttonResetPeakHold;
		private Button buttonClearAllCurves;

		/// <summary>
		/// The ear currently shown as chosen; None leaves both ear buttons unchecked.
		/// </summary>
		private EarStates earSelection = EarStates.None;
		/// <summary>
		/// True while the left button sits at x=4 and the right one at x=88; the LeftRightOrder
		/// setter keeps this in step with the actual positions.
		/// </summary>
		private bool leftRightOrder = true;

		public MeasurementControlPanel()
		{
			radioButtonLeft = NewEarButton(StringResource.strLeft, EarStates.Left, 4);
			radioButtonRight = NewEarButton(StringResource.strRight, EarStates.Right, 88);
			buttonResetPeakHold = new Button { Location = new Point(4, 36), Size = new Size(166, 24), Text = StringResource.strResetPeakHold };
			buttonClearAllCurves = new Button { Location = new Point(4, 64), Size = new Size(166, 24), Text = StringResource.strClearAllCurves };
			buttonResetPeakHold.Anchor = buttonClearAllCurves.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(buttonResetPeakHold);
			Controls.Add(buttonClearAllCurves);
			// The height follows the last button: 64 + 24 + 4 gives 92 pixels.
			Size = new Size(174, buttonClearAllCurves.Bottom + 4);

			buttonResetPeakHold.Click += delegate { if (ResetPeakHoldChange != null) ResetPeakHoldChange(this, EventArgs.Empty); };
			buttonClearAllCurves.Click += delegate { if (ClearAllCurvesChange != null) ClearAllCurvesChange(this, EventArgs.Empty); };
		}

		private RadioButton NewEarButton(string text, EarStates ear, int x)
		{
			// AutoCheck is false, so a click does not check the button itself; the check mark
			// changes only through the EarSelection setter.
			RadioButton rb = new RadioButton { Appearance = Appearance.Button, AutoCheck = false, Location = new Point(x, 4), Size = new Size(80, 28), Text = text, TextAlign = ContentAlignment.MiddleCenter, Tag = ear };
			rb.Click += new EventHandler(earButton_Click);
			Controls.Add(rb);
			return rb;
		}

		private void earButton_Click(object sender, EventArgs e)
		{
			EarStates ear = (EarStates)((RadioButton)sender).Tag;
			// Clicking the ear already chosen does nothing, so subscribers only hear of real
			// changes.
			if (ear == earSelection)
				return;
			// The setter runs before the event so handlers already read the new selection and see
			// the right button checked.
			EarSelection = ear;
			if (EarSelectionChange != null)
				EarSelectionChange(this, new EventArgs<EarStates>(ear));
		}

		public bool PanelEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		public EarStates EarSelection
		{
			get { return earSelection; }
			set
			{
				earSelection = value;
				// Each button is checked only for its own ear, so setting None or any other value
				// unchecks both.
				radioButtonLeft.Checked = value == EarStates.Left;
				radioButtonRight.Checked = value == EarStates.Right;
			}
		}

		public bool LeftRightOrder
		{
			get { return leftRightOrder; }
			set
			{
				// Swapping only when the value changes keeps repeated sets from toggling the
				// buttons back and forth.
				if (leftRightOrder == value)
					return;
				leftRightOrder = value;
				Point left = radioButtonLeft.Location;
				radioButtonLeft.Location = radioButtonRight.Location;
				radioButtonRight.Location = left;
			}
		}

		public bool LeftRightEnabled
		{
			get { return radioButtonLeft.Enabled; }
			set { radioButtonLeft.Enabled = radioButtonRight.Enabled = value; }
		}

		public bool ResetPeakHoldEnabled
		{
			get { return buttonResetPeakHold.Enabled; }
			set { buttonResetPeakHold.Enabled = value; }
		}

		public bool ClearAllCurvesEnabled
		{
			get { return buttonClearAllCurves.Enabled; }
			set { buttonClearAllCurves.Enabled = value; }
		}
	}
}
