using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents
{
	/// <summary>
	/// Base of the simulation panels of the hearing instrument (HIS) and hearing loss (HLS)
	/// simulators: a mode row (normal or simulated hearing, talk over, the HLS ear buttons) and a
	/// row of ear buttons for the HIS. Each ear button carries its EarStates in Tag.
	/// </summary>
	public class SimulationControlPanel : UserControl, ISimulation
	{
		protected Panel panelMode;
		protected Panel panelLeftRight;

		protected RadioButton radioButtonNormal;
		protected RadioButton radioButtonSimulatedHIS;
		protected CheckBox chkTalkOver;

		protected RadioButton HlsLeftRadioButton;
		protected RadioButton HlsBothRadioButton;
		protected RadioButton HlsRightRadioButton;

		protected RadioButton radioButtonLeft;
		protected RadioButton radioButtonBoth;
		protected RadioButton radioButtonRight;

		/// <summary>The HIS ear buttons, in the order they are shown.</summary>
		protected List<RadioButton> LeftRightList = new List<RadioButton>();

		/// <summary>The HLS ear buttons.</summary>
		protected List<RadioButton> HLSLeftRightList = new List<RadioButton>();

		private EarStates earSelection = EarStates.None;
		private bool leftRightOrder = true;

		public SimulationControlPanel()
		{
			panelMode = new Panel { Dock = DockStyle.Top, Height = 40 };
			panelLeftRight = new Panel { Dock = DockStyle.Top, Height = 32 };

			radioButtonNormal = NewButton(32);
			radioButtonSimulatedHIS = NewButton(32);
			chkTalkOver = new CheckBox { Appearance = Appearance.Button, Size = new Size(36, 36), FlatStyle = FlatStyle.Flat };
			HlsLeftRadioButton = NewButton(28);
			HlsBothRadioButton = NewButton(28);
			HlsRightRadioButton = NewButton(28);
			radioButtonLeft = NewButton(28);
			radioButtonBoth = NewButton(28);
			radioButtonRight = NewButton(28);

			// Mode row, left to right: normal (or simulated), HLS ears, talk over at the right edge.
			int x = 2;
			foreach (Control c in new Control[] { radioButtonNormal, radioButtonSimulatedHIS, HlsLeftRadioButton, HlsBothRadioButton, HlsRightRadioButton })
			{
				c.Location = new Point(x, 2);
				x += c.Width + 2;
				panelMode.Controls.Add(c);
			}
			chkTalkOver.Location = new Point(x + 8, 2);
			panelMode.Controls.Add(chkTalkOver);
			panelMode.Width = chkTalkOver.Right + 2;

			x = 2;
			foreach (RadioButton rb in new RadioButton[] { radioButtonLeft, radioButtonBoth, radioButtonRight })
			{
				rb.Location = new Point(x, 2);
				x += rb.Width + 2;
				panelLeftRight.Controls.Add(rb);
			}

			Controls.Add(panelLeftRight);
			Controls.Add(panelMode);
			Height = panelMode.Height + panelLeftRight.Height;
		}

		private static RadioButton NewButton(int size)
		{
			return new RadioButton { Appearance = Appearance.Button, Size = new Size(size + 4, size + 4), FlatStyle = FlatStyle.Flat, AutoCheck = false };
		}

		/// <summary>
		/// Whether the device plays both ears together only; the HLS panel then shows the both-ears
		/// button alone.
		/// </summary>
		public bool Binaural { get; set; }

		public bool PanelEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		/// <summary>
		/// Simulated (true) or normal hearing: the normal button is checked when the simulation is off.
		/// </summary>
		public virtual bool SimulationMode
		{
			get { return !radioButtonNormal.Checked; }
			set { radioButtonNormal.Checked = !value; }
		}

		public EarStates EarSelection
		{
			get { return earSelection; }
			set
			{
				earSelection = value;
				foreach (RadioButton rb in LeftRightList)
					rb.Checked = rb.Tag is EarStates && (EarStates)rb.Tag == value;
				SetHLSButtonsLeftRightState();
			}
		}

		public bool LeftRightOrder
		{
			get { return leftRightOrder; }
			set
			{
				if (leftRightOrder == value)
					return;
				leftRightOrder = value;
				// The outer ear buttons change places; the both-ears button stays in the middle.
				SwapLocations(radioButtonLeft, radioButtonRight);
				SwapLocations(HlsLeftRadioButton, HlsRightRadioButton);
				SetRadioButtonTabOrder();
			}
		}

		public bool HisButtonPanelEnable
		{
			get { return panelLeftRight.Enabled; }
			set { panelLeftRight.Enabled = value; }
		}

		public bool HlsButtonPanelEnable
		{
			get { return HlsBothRadioButton.Enabled; }
			set
			{
				foreach (RadioButton rb in HLSLeftRightList)
					rb.Enabled = value;
			}
		}

		/// <summary>All ear buttons (HIS row and HLS buttons) enabled or not.</summary>
		public bool LeftRightBothEnabled
		{
			get { return radioButtonBoth.Enabled || HlsBothRadioButton.Enabled; }
			set
			{
				foreach (RadioButton rb in LeftRightList)
					rb.Enabled = value;
				foreach (RadioButton rb in HLSLeftRightList)
					rb.Enabled = value;
			}
		}

		public bool SimulationHisLeftButtonEnabled { get { return radioButtonLeft.Enabled; } set { radioButtonLeft.Enabled = value; } }
		public bool SimulationHisBothButtonEnabled { get { return radioButtonBoth.Enabled; } set { radioButtonBoth.Enabled = value; } }
		public bool SimulationHisRightButtonEnabled { get { return radioButtonRight.Enabled; } set { radioButtonRight.Enabled = value; } }

		public bool SimulationHlsLeftButtonEnabled { get { return HlsLeftRadioButton.Enabled; } set { HlsLeftRadioButton.Enabled = value; } }
		public bool SimulationHlsBothButtonEnabled { get { return HlsBothRadioButton.Enabled; } set { HlsBothRadioButton.Enabled = value; } }
		public bool SimulationHlsRightButtonEnabled { get { return HlsRightRadioButton.Enabled; } set { HlsRightRadioButton.Enabled = value; } }

		public bool TalkOver
		{
			get { return chkTalkOver.Checked; }
			set { chkTalkOver.Checked = value; }
		}

		public bool TalkoverEnabled
		{
			get { return chkTalkOver.Enabled; }
			set { chkTalkOver.Enabled = value; }
		}

		/// <summary>
		/// Wires the buttons: the ear buttons (the HIS row when his, else the HLS buttons) select
		/// their ear; the normal and simulated buttons switch the simulation.
		/// </summary>
		protected void SetupClickEventHandlers(bool his)
		{
			foreach (RadioButton rb in his ? LeftRightList : HLSLeftRightList)
				rb.Click += (s, e) => EarSelection = (EarStates)((Control)s).Tag;
			radioButtonNormal.Click += (s, e) => SimulationMode = !SimulationMode;
			radioButtonSimulatedHIS.Click += (s, e) => SimulationMode = !SimulationMode;
			radioButtonNormal.Visible = !his;
			radioButtonSimulatedHIS.Visible = his;
		}

		/// <summary>
		/// Puts the embedded image "name" (e.g. "res.cp_normal_on_32x32.png") on the button; a
		/// missing image leaves the button without one.
		/// </summary>
		protected void LoadButtonImage(ButtonBase button, string name)
		{
			Stream stream = typeof(SimulationControlPanel).Assembly.GetManifestResourceStream(typeof(SimulationControlPanel).Namespace + "." + name);
			if (stream != null)
				button.Image = Image.FromStream(stream);
		}

		/// <summary>Tab order follows the shown order of the ear buttons.</summary>
		protected void SetRadioButtonTabOrder()
		{
			List<RadioButton> ordered = new List<RadioButton>(LeftRightList);
			ordered.Sort((a, b) => a.Left.CompareTo(b.Left));
			for (int i = 0; i < ordered.Count; i++)
				ordered[i].TabIndex = i;
		}

		/// <summary>Checks the HLS ear button of the selected ear and clears the others.</summary>
		protected void SetHLSButtonsLeftRightState()
		{
			foreach (RadioButton rb in HLSLeftRightList)
				rb.Checked = rb.Tag is EarStates && (EarStates)rb.Tag == earSelection;
		}

		private static void SwapLocations(Control a, Control b)
		{
			Point p = a.Location;
			a.Location = b.Location;
			b.Location = p;
		}
	}
}
