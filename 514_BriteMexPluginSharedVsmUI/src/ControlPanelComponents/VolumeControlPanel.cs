/*
 * Keeps a fixed-layout set of WinForms track bars in step with the levels passed in through
 * IVolume. Each level is held as an integer slider position ten times its value, so every read
 * divides by scale and every write goes through ToPosition, which rounds and clamps. The updating
 * flag separates the code's own slider moves from the user's: setters and Step raise it around
 * their writes, so the ValueChanged handlers neither link the ears nor raise events. lastLeft and
 * lastRight hold the ear positions last reported, and the linked move takes its delta from them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.SoundUtility;
using StringResource = BriteMex.Plugin.Shared.Vsm.UI.Components.StringResource;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// Volume panel of the VSM control panels: a slider per ear (or one single-speaker slider), a
	/// check box linking the ears and the microphone sensitivity slider. Slider positions are the
	/// levels in tenths of their unit. Moving a slider raises VolumeChange (EventArgs&lt;Volume&gt;),
	/// SingleSpeakerVolumeChange or MicrophoneChange (EventArgs&lt;double&gt;).
	/// </summary>
	public class VolumeControlPanel : UserControl, IVolume
	{
		/// <summary>
		/// Slider positions per unit: a level of -12.3 is position -123, and anything finer is
		/// rounded away.
		/// </summary>
		private const double scale = 10.0;

		public event EventHandler VolumeChange;
		public event EventHandler SingleSpeakerVolumeChange;
		public event EventHandler MicrophoneChange;

		private Label labelLeft;
		private Label labelRight;
		private Label labelMaster;
		private Label labelMicrophone;
		private TrackBar trackBarLeft;
		private TrackBar trackBarRight;
		private TrackBar trackBarMaster;
		private TrackBar trackBarMicrophone;
		private CheckBox checkBoxLink;

		/// <summary>
		/// The step put into each Volume that the Volume getter builds; only SetVolumeSliders sets
		/// it.
		/// </summary>
		private double volumeStep = 1.0;
		private bool sliderLREnabled = true;
		private bool volumeEnabled = true;
		private bool volumeMasterEnabled;
		private bool microphoneEnabled = true;
		private bool compactMode;
		// True while the panel moves its own sliders, so their handlers raise nothing.
		private bool updating;
		/// <summary>
		/// Ear positions as of the last VolumeChange or programmatic set; a linked move adds the
		/// moved ear's change since then to the other ear.
		/// </summary>
		private int lastLeft;
		private int lastRight;

		public VolumeControlPanel()
		{
			// Rows sit at y 4, 40, 76 and 100; the single-speaker slider shares the left ear's row
			// because UpdateControls never shows both at once.
			labelLeft = NewLabel(StringResource.strLeft, 4);
			trackBarLeft = NewTrackBar(4);
			labelRight = NewLabel(StringResource.strRight, 40);
			trackBarRight = NewTrackBar(40);
			labelMaster = NewLabel(StringResource.strVolume, 4);
			trackBarMaster = NewTrackBar(4);
			checkBoxLink = new CheckBox { Location = new Point(4, 76), AutoSize = true, Text = StringResource.strLinkEars, Checked = true };
			Controls.Add(checkBoxLink);
			labelMicrophone = NewLabel(StringResource.strMicrophone, 100);
			trackBarMicrophone = NewTrackBar(100);
			// Full height is 100 + 32 + 4 = 136 pixels; CompactMode shrinks it to the right ear's
			// bottom, 40 + 32 + 4 = 76.
			Size = new Size(174, trackBarMicrophone.Bottom + 4);

			trackBarLeft.ValueChanged += new EventHandler(trackBarEar_ValueChanged);
			trackBarRight.ValueChanged += new EventHandler(trackBarEar_ValueChanged);
			trackBarMaster.ValueChanged += new EventHandler(trackBarMaster_ValueChanged);
			trackBarMicrophone.ValueChanged += new EventHandler(trackBarMicrophone_ValueChanged);
			UpdateControls();
		}

		private Label NewLabel(string text, int y)
		{
			Label label = new Label { Location = new Point(4, y + 6), Size = new Size(40, 16), Text = text };
			Controls.Add(label);
			return label;
		}

		private TrackBar NewTrackBar(int y)
		{
			// AutoSize off with a fixed height keeps every row 32 pixels; the right anchor lets
			// the slider widen with the panel.
			TrackBar trackBar = new TrackBar { Location = new Point(44, y), Width = 126, AutoSize = false, Height = 32, TickStyle = TickStyle.BottomRight };
			trackBar.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			Controls.Add(trackBar);
			return trackBar;
		}

		private static int ToPosition(TrackBar trackBar, double value)
		{
			// Rounds to the nearest position and clamps it into the slider's range, so
			// out-of-range levels never throw: 3.46 gives 35, and 25.0 on a slider with Maximum
			// 100 gives 100.
			int pos = (int)Math.Round(value * scale);
			return Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, pos));
		}

		private static void SetRange(TrackBar trackBar, double minimum, double maximum, double reference, double step)
		{
			// Example: minimum -20, maximum 10 and step 0.5 give Minimum -200, Maximum 100 and a
			// 5-position step; a step of 0.04 rounds to 0 and is raised to 1 position.
			trackBar.Minimum = (int)Math.Round(minimum * scale);
			trackBar.Maximum = (int)Math.Round(maximum * scale);
			int stepPos = Math.Max(1, (int)Math.Round(step * scale));
			trackBar.SmallChange = stepPos;
			trackBar.LargeChange = stepPos;
			// Ticks every step, so one of them falls on the reference when it lies on the grid.
			trackBar.TickFrequency = stepPos;
			trackBar.Tag = reference;
		}

		private void UpdateControls()
		{
			// The ear pair shows only when volume is on and single-speaker mode is off; the
			// single-speaker slider follows its own flag alone, so with both flags on it is the
			// only one shown.
			bool twoEars = volumeEnabled && !volumeMasterEnabled;
			labelLeft.Visible = trackBarLeft.Visible = labelRight.Visible = trackBarRight.Visible = twoEars;
			checkBoxLink.Visible = twoEars && !compactMode;
			labelMaster.Visible = trackBarMaster.Visible = volumeMasterEnabled;
			// SliderLREnabled greys out every level slider, the single-speaker one included, and
			// Step also checks it.
			trackBarLeft.Enabled = trackBarRight.Enabled = checkBoxLink.Enabled = sliderLREnabled;
			trackBarMaster.Enabled = sliderLREnabled;
			// Compact mode hides the microphone row and the link box; MicrophoneEnabled only greys
			// the microphone out.
			labelMicrophone.Visible = trackBarMicrophone.Visible = !compactMode;
			trackBarMicrophone.Enabled = microphoneEnabled;
		}

		#region Slider events

		private void trackBarEar_ValueChanged(object sender, EventArgs e)
		{
			// The handler's own write to the other ear, and every setter, lands here; returning
			// stops that move from linking back or raising VolumeChange.
			if (updating)
				return;
			// Example: lastLeft 50, left dragged to 55, right at 40, so right becomes 45. The
			// result is clamped, so a right ear already at Maximum stays there and the gap between
			// the ears changes.
			if (checkBoxLink.Checked)
			{
				// Linked: the other ear moves by the same amount.
				updating = true;
				if (sender == trackBarLeft)
					trackBarRight.Value = Math.Max(trackBarRight.Minimum, Math.Min(trackBarRight.Maximum, trackBarRight.Value + trackBarLeft.Value - lastLeft));
				else
					trackBarLeft.Value = Math.Max(trackBarLeft.Minimum, Math.Min(trackBarLeft.Maximum, trackBarLeft.Value + trackBarRight.Value - lastRight));
				updating = false;
			}
			// Raised once per user move, whether or not the ears are linked.
			OnVolumeChange();
		}

		private void OnVolumeChange()
		{
			// Recording before the event makes the next linked move measure from the positions
			// just reported.
			lastLeft = trackBarLeft.Value;
			lastRight = trackBarRight.Value;
			if (VolumeChange != null)
				VolumeChange(this, new EventArgs<Volume>(Volume));
		}

		private void trackBarMaster_ValueChanged(object sender, EventArgs e)
		{
			// Step moves this slider without setting updating, so a volume key also raises
			// SingleSpeakerVolumeChange through this handler.
			if (!updating && SingleSpeakerVolumeChange != null)
				SingleSpeakerVolumeChange(this, new EventArgs<double>(SingleSpeakerVolume));
		}

		private void trackBarMicrophone_ValueChanged(object sender, EventArgs e)
		{
			if (!updating && MicrophoneChange != null)
				MicrophoneChange(this, new EventArgs<double>(Microphone));
		}

		#endregion

		#region IVolume

		public bool PanelEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		/// <summary>The on-top window's form: the level sliders only.</summary>
		public bool CompactMode
		{
			get { return compactMode; }
			set
			{
				compactMode = value;
				UpdateControls();
				// Height follows the row layout: 76 pixels compact, 136 full.
				Height = compactMode ? trackBarRight.Bottom + 4 : trackBarMicrophone.Bottom + 4;
			}
		}

		public Volume Volume
		{
			// Builds a fresh Volume each time: positions -123 and 40 with step 0.5 give -12.3, 4.0
			// and 0.5.
			get { return new Volume(trackBarLeft.Value / scale, trackBarRight.Value / scale, volumeStep); }
			set
			{
				// A null volume leaves the sliders and the last positions as they are.
				if (value == null)
					return;
				// No VolumeChange is raised for this set, and the last positions are reset so that
				// a later linked drag measures from here.
				updating = true;
				trackBarLeft.Value = ToPosition(trackBarLeft, value.LeftVolume);
				trackBarRight.Value = ToPosition(trackBarRight, value.RightVolume);
				lastLeft = trackBarLeft.Value;
				lastRight = trackBarRight.Value;
				updating = false;
			}
		}

		public double SingleSpeakerVolume
		{
			get { return trackBarMaster.Value / scale; }
			set
			{
				updating = true;
				trackBarMaster.Value = ToPosition(trackBarMaster, value);
				updating = false;
			}
		}

		public double Microphone
		{
			get { return trackBarMicrophone.Value / scale; }
			set
			{
				updating = true;
				trackBarMicrophone.Value = ToPosition(trackBarMicrophone, value);
				updating = false;
			}
		}

		public bool MicrophoneEnabled
		{
			get { return microphoneEnabled; }
			set { microphoneEnabled = value; UpdateControls(); }
		}

		public bool SliderLREnabled
		{
			get { return sliderLREnabled; }
			set { sliderLREnabled = value; UpdateControls(); }
		}

		public bool VolumeEnabled
		{
			get { return volumeEnabled; }
			set { volumeEnabled = value; UpdateControls(); }
		}

		public bool VolumeMasterEnabled
		{
			get { return volumeMasterEnabled; }
			set { volumeMasterEnabled = value; UpdateControls(); }
		}

		/// <summary>The single-speaker slider takes the same range and step as the ear sliders.</summary>
		public void SetVolumeSliders(double minimum, double maximum, double left, double right, double reference, double step, bool linked)
		{
			// Held for the whole method so the range and value writes cause no linking and no
			// events.
			updating = true;
			volumeStep = step;
			SetRange(trackBarLeft, minimum, maximum, reference, step);
			SetRange(trackBarRight, minimum, maximum, reference, step);
			// The single-speaker slider gets the range and step but no new position;
			// SingleSpeakerVolume sets its value.
			SetRange(trackBarMaster, minimum, maximum, reference, step);
			trackBarLeft.Value = ToPosition(trackBarLeft, left);
			trackBarRight.Value = ToPosition(trackBarRight, right);
			lastLeft = trackBarLeft.Value;
			lastRight = trackBarRight.Value;
			// Ticking or clearing the link box moves neither ear.
			checkBoxLink.Checked = linked;
			updating = false;
		}

		public void SetMicrophoneSlider(double minimum, double maximum, double value, double reference, double step)
		{
			updating = true;
			SetRange(trackBarMicrophone, minimum, maximum, reference, step);
			trackBarMicrophone.Value = ToPosition(trackBarMicrophone, value);
			updating = false;
		}

		/// <summary>One step up (volume key): the single speaker, or both ears.</summary>
		public void VolumeUp()
		{
			Step(1);
		}

		/// <summary>One step down (volume key).</summary>
		public void VolumeDown()
		{
			Step(-1);
		}

		private void Step(int direction)
		{
			// The keys do nothing while the panel is disabled or the level sliders are greyed out.
			if (!Enabled || !sliderLREnabled)
				return;
			if (volumeMasterEnabled)
			{
				// One step in positions, clamped at the ends.
				trackBarMaster.Value = Math.Max(trackBarMaster.Minimum, Math.Min(trackBarMaster.Maximum, trackBarMaster.Value + direction * trackBarMaster.SmallChange));
				return;
			}
			if (!volumeEnabled)
				return;
			// Both ears move one step each, whether or not they are linked; updating stops the
			// handler from adding the link delta on top.
			updating = true;
			trackBarLeft.Value = Math.Max(trackBarLeft.Minimum, Math.Min(trackBarLeft.Maximum, trackBarLeft.Value + direction * trackBarLeft.SmallChange));
			trackBarRight.Value = Math.Max(trackBarRight.Minimum, Math.Min(trackBarRight.Maximum, trackBarRight.Value + direction * trackBarRight.SmallChange));
			updating = false;
			// One VolumeChange for both ears, which also records lastLeft and lastRight.
			OnVolumeChange();
		}

		#endregion
	}
}
