/*
 * Lets the user pick a RECD type from a combo box and turns each pick into a coupler adapter and
 * an earpiece value, raising a change event for each value that differs from the cached pair. The
 * host pushes the current adapter and earpiece back in through the two setters, which update that
 * cache and reselect the matching combo item. Clicks on the both-ears check box, the coupler
 * measurement link and the coupler measurement button are passed on as events. InitializeRecd must
 * run before use so that the base configuration and the single button group exist; most
 * signal-related overrides do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;

using IxbeVel.MediaConfiguration;

using BriteMex.Plugin.Rem.Data.Configuration;

using BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf.Resources;

using BriteMex.Data.RemHit.Rem200_4;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	/// <summary>
	/// Interaction logic for MeasureGroupRecd.xaml
	/// </summary>
	public partial class MeasureGroupRecd
	{
		/// <summary>
		/// Last adapter pushed by the host; the selection handler compares against it but never
		/// writes it, so only SetRecdCouplerAdapter changes it.
		/// </summary>
		private TCouplerAdapter _coupler;

		private TEarpiece _earpiece;

		#region Event

		public event EventHandler<EventArgs<bool>> ApplyRecdBothEarsChanged;

		/// <summary>
		/// Preset to an empty delegate so the selection handler can raise it without a null check,
		/// unlike the events that have none.
		/// </summary>
		public event EventHandler<EventArgs<TCouplerAdapter>> RecdCouplerAdapterChanged = delegate { return; };

		public event EventHandler<EventArgs<TEarpiece>> RecdEarpieceTypeChanged = delegate { return; };

		public event EventHandler LaunchCouplerMeasurementWizard;

		#endregion Event

		public MeasureGroupRecd() : base()
		{
			InitializeComponent();
			DataContext = this;
		}

		public MeasureGroupRecd(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations) : base (sounds, buttonConfigurations) { }

		public void InitializeRecd(Sounds sounds, Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
		{
			this.Initialize(sounds, buttonConfigurations);

			// The coupler measurement button gets the default MeasureButton value, which keeps it
			// apart from Button1 used by the button group below.
			this.buttonCouplerMeasurement.CurveNo = default(MeasureButton);
			this.InitButtonGroup(this.buttonGroup1, MeasureButton.Button1);
		}

		public IEnumerable<RecdType> ValuesForRecdTypeComboBox
		{
			get
			{
				return Enum.GetValues(typeof(RecdType)).Cast<RecdType>();
			}
		}

		#region Event Handling

		private void recdTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var cmb = sender as ComboBox;

			if (cmb == null)
			{
				e.Handled = true;

				return;
			}

			// A user pick does not refresh the cache, so picking the same type twice before the
			// host replies raises the events both times.
			var selectedItem = (RecdType)cmb.SelectedItem;

			var couplerAdapter = EnumUtil.GetCoupler(selectedItem);

			if (couplerAdapter != this._coupler)
			{
				this.RecdCouplerAdapterChanged(this, new EventArgs<TCouplerAdapter>(couplerAdapter));
			}

			var earpiece = EnumUtil.GetEarpiece(selectedItem);

			if (earpiece != this._earpiece)
			{
				this.RecdEarpieceTypeChanged(this, new EventArgs<TEarpiece>(earpiece));
			}

			e.Handled = true;
		}

		void checkBoxRecdBothEars_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (this.ApplyRecdBothEarsChanged != null)
			{
				this.ApplyRecdBothEarsChanged(this, new EventArgs<bool>(this.checkBoxRecdBothEars.IsChecked.Value));
			}

			e.Handled = true;
		}

		private void couplerMeasurementLink_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (this.LaunchCouplerMeasurementWizard != null)
			{
				this.LaunchCouplerMeasurementWizard(this, e);
			}
		}

		private void buttonCouplerMeasurement_ButtonClick(object sender, EventArgs<MeasureButton> e)
		{
			if (this.LaunchCouplerMeasurementWizard != null)
			{
				this.LaunchCouplerMeasurementWizard(this, e);
			}
		}

		#endregion

		#region overrides

		protected override void InitButtonGroup(ButtonGroup buttonGroup, MeasureButton measureButton)
		{
			base.InitButtonGroup(buttonGroup, measureButton);

			// Runs after the base setup, so this title replaces whatever the base assigned; the
			// dictionary must already hold measureButton, or the indexer throws.
			this.buttonConfigurations[measureButton].Title = StringResource.strEarResponse;
		}

		public override void SetSignalOptions(string SignalName, string Level, TimeSpan duration) { }

		public override void UpdateLevelsWithVocalEffort(bool enabled, REMBaseContextMenu _contextMenu) { }

		public override void ClearSignalOptions() { }

		public override void Update(MeasureButton measureButton)
		{
			base.Update(measureButton);
		}

		protected override void MoveGuiElements(bool onTopEnable) { }

		public override void SetCouplerMeasurementDate(Ear ear, string date)
		{
			// A null date is shown as "-" rather than as an empty label.
			if (date == null) date = "-";

			// Any ear other than Left is written to the right-hand label.
			if (ear == Ear.Left)
			{
				this.leftDateLabel.Content = date;
				return;
			}

			this.rightDateLabel.Content = date;
		}

		public override void SetButtonShowStop(MeasureButton measureButton, bool showStop)
		{
			// Buttons this group does not host are ignored instead of throwing.
			if (!this.buttonLink.ContainsKey(measureButton))
			{
				return;
			}

			this.buttonLink[measureButton].ShowStopSymbol = showStop;
		}

		public override void SetApplyRecdToBothEars(bool value)
		{
			this.checkBoxRecdBothEars.IsChecked = value;
		}

		public override void SetRecdCouplerAdapter(TCouplerAdapter value)
		{
			// The field is set before the combo box is reselected, so the SelectionChanged this
			// can trigger compares against the new value.
			this._coupler = value;
			this.UpdateComboBox();
		}

		public override void SetRecdEarpiecetype(TEarpiece value)
		{
			this._earpiece = value;
			this.UpdateComboBox();
		}

		private void UpdateComboBox()
		{
			// Waits until both values are non-default: after only SetRecdCouplerAdapter has run,
			// the earpiece is still default and nothing is selected.
			if (this._earpiece != default(TEarpiece) && this._coupler != default(TCouplerAdapter))
			{
				this.recdTypeComboBox.SelectedItem = EnumUtil.GetRecdType(this._coupler, this._earpiece);
			}
		}

		public override void SetApplyRecdToBothEarsEnabled(bool value)
		{
			this.checkBoxRecdBothEars.IsEnabled = value;
		}

		public override void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst)
		{
			// The date grid and the coupler measurement button swap places; Hidden keeps the
			// hidden one's layout space, so the panel does not resize.
			if (forceMeasureCouplerFirst)
			{
				this.couplerResponseDateGrid.Visibility = System.Windows.Visibility.Hidden;
				this.buttonCouplerMeasurement.Visibility = System.Windows.Visibility.Visible;
				return;
			}

			this.couplerResponseDateGrid.Visibility = System.Windows.Visibility.Visible;
			this.buttonCouplerMeasurement.Visibility = System.Windows.Visibility.Hidden;
		}

		public override void SetCouplerMeasurementLinkEnabled(bool enabled)
		{
			base.SetCouplerMeasurementLinkEnabled(enabled);

			// The same flag drives both the link and the button, so both ways of launching the
			// coupler measurement are enabled or disabled together.
			this.couplerMeasurementLink.IsEnabled = enabled;

			this.buttonCouplerMeasurement.MainButtonEnabled = enabled;
		}

        public override void UpdateSounds(IxbeVel.MediaConfiguration.Sounds sounds)
        {
        }
		#endregion
	}
}
