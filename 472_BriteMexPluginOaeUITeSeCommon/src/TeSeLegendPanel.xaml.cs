/*
 * Hosts six legend lines and their number controls, and forwards each one's curve-selected and
 * checked-changed events as this panel's own events. Each control is wired once when it loads,
 * matched to a slot by the curve number shown in its text box. Initialize stores the ear and
 * commands, which later load and command handlers read. Curve commands from a line are rebuilt
 * with the current Id and ear and then executed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using System.Collections.Generic;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
	/// <summary>
	/// Interaction logic for TeSeLegendPanel.xaml
	/// </summary>
	public partial class TeSeLegendPanel : BriteMex.MeasureControl.MeasureControl
	{
		public event EventHandler<EventArgs<int>> CurveSelected;
		public event EventHandler<EventArgs<int, bool>> CheckedChanged;
		private Commands commands;
		private Ear ear;
		private UserControl dataTab;
		private OaeDataType id;
		/// <summary>
		/// Per-slot flags, set to true once that slot's handlers are attached, so a repeated Loaded
		/// event does not subscribe the same handlers twice.
		/// </summary>
		private Dictionary<int, bool> handleLegendLineVisibiltyChangedEvent = new Dictionary<int, bool>();
		private Dictionary<int, bool> handleLegendNoVisibiltyChangedEvent = new Dictionary<int, bool>();

		public TeSeLegendPanel()
		{
			InitializeComponent();

			// Sizes the overlay dock from controls that exist only after InitializeComponent has
			// run.
			dockLegendOverlays.Width = tabDPanelLegend.Width;
			dockLegendOverlays.Height = tbILegend.Height;

			// There are exactly six slots, indices 0 to 5, so a control showing a number outside 1
			// to 6 is never wired.
			for (int i = 0; i < 6; i++)
			{
				handleLegendLineVisibiltyChangedEvent.Add(i, false);
				handleLegendNoVisibiltyChangedEvent.Add(i, false);
			}
		}

		public void Initialize(Ear ear, Commands commands)
		{
			this.ear = ear;
			this.commands = commands;
			teseLegendOverlays.Initialize(ear, commands);
		}

		private void LegendLine_Loaded(object sender, RoutedEventArgs e)
		{
			for (int i = 0; i < handleLegendLineVisibiltyChangedEvent.Count; i++)
			{
				// The displayed number is 1-based: "3" maps to slot 2. Text that is not a number
				// makes Convert.ToInt32 throw.
				if (i == Convert.ToInt32(((TeSeLegendLine)sender).legendNo.TextBoxCurveId.Text) - 1 && !handleLegendLineVisibiltyChangedEvent[i])
				{
					((TeSeLegendLine)e.Source).legendNo.CheckedChanged += new EventHandler<EventArgs<int, bool>>(legendLine_CheckedChanged);
					((TeSeLegendLine)e.Source).legendNo.CurveSelected += new EventHandler<EventArgs<int>>(legendLine_CurveSelected);
					((TeSeLegendLine)e.Source).CurveSelected += new EventHandler<EventArgs<int>>(legendLine_CurveSelected);
					((TeSeLegendLine)e.Source).CheckedChanged += new EventHandler<EventArgs<int, bool>>(legendLine_CheckedChanged);
					((TeSeLegendLine)e.Source).CurveCommandChangedEvent += new EventHandler<EventArgs<CommandDescriptor>>(TeSeLegendPanel_CurveCommandChangedEvent);
					((TeSeLegendLine)e.Source).Initialize(ear, i);
					handleLegendLineVisibiltyChangedEvent[i] = true;
				}
			}
		}

		void TeSeLegendPanel_CurveCommandChangedEvent(object sender, EventArgs<CommandDescriptor> e)
		{
			// Argument is cast to int, so it must hold a boxed int. The curve id combines the
			// current Id and the stored ear.
			CommandDescriptor command = new CommandDescriptor(e.Value.CommandID, new CurveId(Id, ear, (int)e.Value.Argument));
			commands.Execute(command);
		}

		internal void legendLine_CurveSelected(object sender, EventArgs<int> e)
		{
			if (CurveSelected != null)
			{
				// Re-raised with this panel as the sender, so subscribers do not see the inner
				// legend control.
				CurveSelected(this, new EventArgs<int>(e.Value));
			}
		}

		internal void legendLine_CheckedChanged(object sender, EventArgs<int, bool> e)
		{
			if (CheckedChanged != null)
			{
				CheckedChanged(this, e);
			}
		}

		private void LegendNo_Loaded(object sender, RoutedEventArgs e)
		{
			// Standalone number controls follow the same 1-based slot rule but keep a separate set
			// of flags.
			for (int i = 0; i < handleLegendNoVisibiltyChangedEvent.Count; i++)
			{
				if (i == Convert.ToInt32(((LegendNo)sender).TextBoxCurveId.Text) - 1 && !handleLegendNoVisibiltyChangedEvent[i])
				{
					((LegendNo)e.Source).CheckedChanged += new EventHandler<EventArgs<int, bool>>(legendLine_CheckedChanged);
					((LegendNo)e.Source).CurveSelected += new EventHandler<EventArgs<int>>(legendLine_CurveSelected);

					handleLegendNoVisibiltyChangedEvent[i] = true;
				}
			}
		}

		public TeSeLegendOverlays LegendOverlays
		{
			get { return teseLegendOverlays; }
		}

		public bool ShadedSpectralResponseCurveOverlay
		{
			set { teseLegendOverlays.ShadedSpectralResponseCurvesChecked = value; }
		}

		private double DataTabWidth
		{
			set
			{
				// Until a data tab has been assigned, size values are dropped.
				if (dataTab != null)
				{
					dataTab.Width = value;
				}
			}
		}

		private double DataTabHeight
		{
			set
			{
				if (dataTab != null)
				{
					dataTab.Height = value;
				}
			}
		}

		public UserControl DataTab
		{
			get { return dataTab; }
			set
			{
				dataTab = value;
				// The tab binds to this panel's legendListData. A null value throws here.
				dataTab.DataContext = legendListData;
				dataTabContainer.Child = dataTab;
			}
		}

		public OaeDataType Id
		{
			get { return id; }
			set
			{
				id = value; 
				// Kept in step with the overlays. The command handler also reads Id when it builds
				// a curve id.
				teseLegendOverlays.Id = id;
			}
		}
	}
}
