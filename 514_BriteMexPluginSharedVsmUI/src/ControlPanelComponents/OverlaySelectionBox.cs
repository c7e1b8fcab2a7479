/*
 * A user control of auto-sized check boxes stacked in a column, with a Default button below them,
 * for turning overlays on and off. Each box sends its CheckedChanged to one shared handler, which
 * picks the matching per-overlay event by comparing the sender, then raises
 * OverlaySelectionChanged. Property setters and SetPersonalSpeechBananaSelectionMode go through
 * SetChecked. SetChecked raises the settingFromCode flag, so changes made in code stay silent and
 * do not echo back to the owner. The Default button only forwards the request: it changes no box
 * itself, and the owner is expected to set the properties in answer.
 */
namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin;

    /// <summary>
    /// Check boxes choosing the overlays drawn on the speech map (pictures, speech banana, speech
    /// letters, severity, normal audiogram, unusable area, personal speech banana, visible speech)
    /// and a button restoring the default overlays. A change by the user raises the overlay's
    /// *Selection_Changed event with the new state, then OverlaySelectionChanged; setting a
    /// property from code raises nothing.
    /// </summary>
    public class OverlaySelectionBox : UserControl
	{
		/// <summary>
		/// Vertical step between check boxes; the Default button uses its own height instead.
		/// </summary>
		private const int rowHeight = 20;

		private CheckBox checkPictures;
		private CheckBox checkSpeechBanana;
		private CheckBox checkSpeechLetters;
		private CheckBox checkSeverity;
		private CheckBox checkNormalAudiogram;
		private CheckBox checkUnusableArea;
		private CheckBox checkPersonalSpeechBanana;
		private CheckBox checkVisibleSpeech;
		private Button buttonDefault;
		/// <summary>
		/// The gap around the column, used for the top, left and bottom padding in LayoutBoxes.
		/// </summary>
		private int innerMargin = 4;
		/// <summary>
		/// True only during SetChecked, so box_CheckedChanged can tell changes made in code from
		/// user clicks.
		/// </summary>
		private bool settingFromCode;

		public event EventHandler<EventArgs<bool>> PicturesSelection_Changed;
		public event EventHandler<EventArgs<bool>> SpeechBananaSelection_Changed;
		public event EventHandler<EventArgs<bool>> SpeechLettersSelection_Changed;
		public event EventHandler<EventArgs<bool>> SeveritySelection_Changed;
		public event EventHandler<EventArgs<bool>> NormalAudiogramSelection_Changed;
		public event EventHandler<EventArgs<bool>> PersonalSpeechBananaSelection_Changed;
		public event EventHandler<EventArgs<bool>> UnusableAreaSelection_Changed;
		public event EventHandler<EventArgs<bool>> VisibleSpeechSelection_Changed;
		public event EventHandler DefaultOverlaySettings_Click;
		public event EventHandler OverlaySelectionChanged;

		public OverlaySelectionBox()
		{
			checkPictures = AddCheckBox("Pictures");
			checkSpeechBanana = AddCheckBox("Speech banana");
			checkSpeechLetters = AddCheckBox("Speech letters");
			checkSeverity = AddCheckBox("Severity");
			checkNormalAudiogram = AddCheckBox("Normal audiogram");
			checkUnusableArea = AddCheckBox("Unusable area");
			checkPersonalSpeechBanana = AddCheckBox("Personal speech banana");
			checkVisibleSpeech = AddCheckBox("Visible speech");
			buttonDefault = new Button();
			buttonDefault.Text = "Default";
			buttonDefault.Click += new EventHandler(buttonDefault_Click);
			Controls.Add(buttonDefault);
			// Layout has to run after every control is added, because LayoutBoxes positions the
			// controls in the order they were added.
			LayoutBoxes();
		}

		private CheckBox AddCheckBox(string text)
		{
			CheckBox box = new CheckBox();
			box.Text = text;
			box.AutoSize = true;
			box.CheckedChanged += new EventHandler(box_CheckedChanged);
			Controls.Add(box);
			return box;
		}

		/// <summary>
		/// Places each control in Controls order at x = innerMargin, moving down by rowHeight per
		/// check box and by its own height for the Default button. With innerMargin 4, the eight
		/// boxes land at y = 4, 24, ... 144, and the button at 164. The control is then sized to
		/// hold the column plus the bottom margin. Its width never drops below 160, and a wider
		/// current width is kept.
		/// </summary>
		private void LayoutBoxes()
		{
			int y = innerMargin;
			foreach (Control control in Controls)
			{
				control.Location = new Point(innerMargin, y);
				y += control == buttonDefault ? control.Height : rowHeight;
			}
			Size = new Size(Math.Max(Width, 160), y + innerMargin);
		}

		/// <summary>
		/// Space between the border and the check boxes
		/// </summary>
		public int InnerMargin
		{
			get { return innerMargin; }
			set
			{
				innerMargin = value;
				// The whole column is laid out again because every control position and the total
				// height depend on the margin.
				LayoutBoxes();
			}
		}

		public bool Pictures { get { return checkPictures.Checked; } set { SetChecked(checkPictures, value); } }
		public bool SpeechBanana { get { return checkSpeechBanana.Checked; } set { SetChecked(checkSpeechBanana, value); } }
		public bool SpeechLetters { get { return checkSpeechLetters.Checked; } set { SetChecked(checkSpeechLetters, value); } }
		public bool Severity { get { return checkSeverity.Checked; } set { SetChecked(checkSeverity, value); } }
		public bool NormalAudiogram { get { return checkNormalAudiogram.Checked; } set { SetChecked(checkNormalAudiogram, value); } }
		public bool UnusableArea { get { return checkUnusableArea.Checked; } set { SetChecked(checkUnusableArea, value); } }
		public bool PersonalSpeechBanana { get { return checkPersonalSpeechBanana.Checked; } set { SetChecked(checkPersonalSpeechBanana, value); } }
		public bool VisibleSpeech { get { return checkVisibleSpeech.Checked; } set { SetChecked(checkVisibleSpeech, value); } }

		/// <summary>
		/// Whether the visible speech overlay can be chosen
		/// </summary>
		[DefaultValue(true)]
		public bool VisibleSpeechEnabled
		{
			get { return checkVisibleSpeech.Enabled; }
			set { checkVisibleSpeech.Enabled = value; }
		}

		/// <summary>
		/// Enables or disables the personal speech banana box and sets its check (from code, no events).
		/// </summary>
		public void SetPersonalSpeechBananaSelectionMode(bool enable, bool check)
		{
			// The box is enabled before its check is set. Setting the check goes through
			// SetChecked, so neither step raises a selection event.
			checkPersonalSpeechBanana.Enabled = enable;
			SetChecked(checkPersonalSpeechBanana, check);
		}

		private void SetChecked(CheckBox box, bool value)
		{
			settingFromCode = true;
			// The finally block clears the flag even if a CheckedChanged handler throws, so later
			// user clicks are not silently swallowed.
			try
			{
				box.Checked = value;
			}
			finally
			{
				settingFromCode = false;
			}
		}

		private void box_CheckedChanged(object sender, EventArgs e)
		{
			// Changes made through SetChecked stop here, so no event is raised for them.
			if (settingFromCode)
				return;
			CheckBox box = (CheckBox)sender;
			EventHandler<EventArgs<bool>> handler = null;
			// The sender is matched by reference against the eight fields; a box not in this chain
			// leaves handler null and only OverlaySelectionChanged is raised.
			if (box == checkPictures) handler = PicturesSelection_Changed;
			else if (box == checkSpeechBanana) handler = SpeechBananaSelection_Changed;
			else if (box == checkSpeechLetters) handler = SpeechLettersSelection_Changed;
			else if (box == checkSeverity) handler = SeveritySelection_Changed;
			else if (box == checkNormalAudiogram) handler = NormalAudiogramSelection_Changed;
			else if (box == checkUnusableArea) handler = UnusableAreaSelection_Changed;
			else if (box == checkPersonalSpeechBanana) handler = PersonalSpeechBananaSelection_Changed;
			else if (box == checkVisibleSpeech) handler = VisibleSpeechSelection_Changed;
			if (handler != null)
				handler(this, new EventArgs<bool>(box.Checked));
			// The general change event always follows the specific one, so listeners that only
			// redraw get one notice per user change.
			if (OverlaySelectionChanged != null)
				OverlaySelectionChanged(this, EventArgs.Empty);
		}

		private void buttonDefault_Click(object sender, EventArgs e)
		{
			// The click is forwarded unchanged. The boxes keep their state until the owner sets
			// the properties, and those sets raise no further events.
			if (DefaultOverlaySettings_Click != null)
				DefaultOverlaySettings_Click(this, e);
			if (OverlaySelectionChanged != null)
				OverlaySelectionChanged(this, EventArgs.Empty);
		}
	}
}
