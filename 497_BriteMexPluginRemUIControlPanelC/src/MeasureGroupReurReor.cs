/*
 * Holds one measurement button group with a signal options panel and a signal spectrum panel.
 * InitializeReurReor runs the base setup, wires the three groups, and hands the base the menu
 * items of the button's ContextMenuReurReor, passing null for the MPO and copy-to items. The
 * context menu override then shows the button's current function in the menu and passes any later
 * change to OnButtonFunctionChanged. Signal settings appear in the options panel and, in on-top
 * mode, also as the button's tooltip, while MoveGuiElements hides both side panels in that mode.
 */
using System;
using System.Collections.Generic;

using IxbeVel.MediaConfiguration;

using BriteMex.Plugin.Rem.Data.Configuration;

using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;
using MenuItemWithRadioButton = BriteMex.Plugin.Oae.UI.UiCommon.MenuItemWithRadioButton;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	/// <summary>
	/// Interaction logic for MeasureGroupReurReor.xaml
	/// </summary>
	public partial class MeasureGroupReurReor
	{
		private int measureGroupReurReorHeight;

		public MeasureGroupReurReor() : base() { InitializeComponent(); }

		public MeasureGroupReurReor(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) : base (sounds, buttonConfigurations)
		{ }

		

		public void InitializeReurReor(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
		{
			this.measureGroupReurReorHeight = (int)this.Height + 20;
			
			this.Initialize(sounds, buttonConfigurations);

			this.InitButtonGroup(this.buttonGroup1, MeasureButton.Button1);
			this.InitSignalOptionsGroup(this.signalOptionsGroup1);
			this.InitShowSignalSpectrumGroup(this.showSignalSpectrumGroup1);

			// Every cast assumes the button group's context menu is a ContextMenuReurReor; any
			// other menu type throws InvalidCastException here.
			this.InitContextMenues(MeasureButton.Button1,
				(REMBaseContextMenu)this.buttonGroup1.CustomContextMenu,
				((ContextMenuReurReor)this.buttonGroup1.CustomContextMenu).levelMenuItemDialog,
				((ContextMenuReurReor)this.buttonGroup1.CustomContextMenu).buttonTitleMenuDialog,
				((ContextMenuReurReor)(this.buttonGroup1.CustomContextMenu)).signalTypeMenuItem,
				((ContextMenuReurReor)this.buttonGroup1.CustomContextMenu).durationTimeMenuItemDialog,
				null, null, null,
				((ContextMenuReurReor)this.buttonGroup1.CustomContextMenu).internalSignalMenuItem,
				null
			);

			// Set only here, not in the constructors, so bindings to this object resolve only
			// after this method has run.
			DataContext = this;
		}

		protected override void InitContextMenues(MeasureButton measureButton, REMBaseContextMenu remBaseContextMenu, ContextMenuDialog levelmenuDialog, ButtonTitleMenuDialog buttonTitleMenuDialog, MenuItemWithRadioButton signalTypeMenuItem, ContextMenuDialog durationMenuDialog, ContextMenuDialog mpoCouplerLevelMenuItemDialog, ContextMenuDialog mpoRealEarLevelMenuItemDialog, System.Windows.Controls.MenuItem mpoMenuItem, System.Windows.Controls.MenuItem internalSignalMenuItem, CopyToMenuItem copyToMenuItem)
		{
			base.InitContextMenues(measureButton, remBaseContextMenu, levelmenuDialog, buttonTitleMenuDialog, signalTypeMenuItem, durationMenuDialog, mpoCouplerLevelMenuItemDialog, mpoRealEarLevelMenuItemDialog, mpoMenuItem, internalSignalMenuItem, copyToMenuItem);

			// The menu is brought in line with the stored button function first, then watched for
			// changes; calling this twice for one button subscribes the handler twice.
			if (this.ButtonLink[measureButton].CustomContextMenu is REMBaseContextMenu)
			{
				var cm = this.ButtonLink[measureButton].CustomContextMenu as REMBaseContextMenu;

				cm.UpdateButtonFunction(this.ButtonLink[measureButton].ButtonConfig.ButtonFunction);

				cm.ButtonFunctionChanged += contextMenu_ButtonFunctionChanged;
			}
		}

		void contextMenu_ButtonFunctionChanged(object sender, ButtonFunctionChangedEventArgs e)
		{
			this.OnButtonFunctionChanged(e.MeasureButton, e.ButtonFunction);
		}

		#region overrides

		public override void SetSignalOptions(string SignalName, string Level, TimeSpan duration)
		{
			if (this.signalOptionsGroup1 != null)
			{
				this.signalOptionsGroup1.Show(SignalName, Level, duration);
			}

			// Outside on-top mode the tooltip stays null, which also clears any tooltip left from
			// an earlier on-top call.
			string tooltip = null;

			if (this.OnTopMode)
			{
				// Signal "Noise", level "65" give "Noise", then " 65 dB", then a line holding the
				// duration text, one per line.
				tooltip = String.Format("{0}\n {1} {2}\n {3}",
						SignalName,
						Level,
						"dB",
						this.signalOptionsGroup1.GetTimeSpanString(duration)
				);
			}

			this.buttonGroup1.ToolTip = tooltip;
		}

		public override void ClearSignalOptions()
		{
			if (this.signalOptionsGroup1 != null)
			{
				this.signalOptionsGroup1.Clear();
			}

			// Outside on-top mode nothing needs clearing, because SetSignalOptions has already
			// left the tooltip null.
			if (this.OnTopMode)
			{
				this.buttonGroup1.ToolTip = null;
			}
		}

		public override void Update(MeasureButton measureButton)
		{
			base.Update(measureButton);
		}

		protected override void MoveGuiElements(bool onTopEnable)
		{
			// Hidden rather than Collapsed, so the panels keep their layout space while invisible.
			if (onTopEnable)
			{
				if (this.showSignalSpectrumGroup1 != null)
				{
					this.showSignalSpectrumGroup1.Visibility = System.Windows.Visibility.Hidden;
				}

				if (this.signalOptionsGroup1 != null)
				{
					this.signalOptionsGroup1.Visibility = System.Windows.Visibility.Hidden;
				}
			}
			else
			{
				if (this.showSignalSpectrumGroup1 != null)
				{
					this.showSignalSpectrumGroup1.Visibility = System.Windows.Visibility.Visible;
				}

				if (this.signalOptionsGroup1 != null)
				{
					this.signalOptionsGroup1.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

		#endregion
	}
}
