/*
 * Turns a pediatric control panel's clicks, menu openings and hyperlinks into commands sent
 * through OnCommand on either a stimulus or a masking channel, and refreshes its sub-panels when
 * settings change. The constructor builds an EasyControlPanelViewModel and subscribes to its
 * CommandRequest, so commands raised by the view model take the same OnCommand path as button
 * clicks. The pediatric panel setup taken from configuration is held both here and in the view
 * model. The two UpdateControl overloads push audiometer measurement settings and configuration
 * into the ear, transducer, masking, signal and test-selector panels. The protected overrides give
 * the base class the first signal, the signal that follows a given one, and the default masking
 * noise type.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using BriteMex.Diagnostics;
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

	/// <summary>
	/// Interaction logic for EasyControlPanelPediatricAstera.xaml
	/// </summary>
	public partial class EasyControlPanelPediatricAstera : EasyControlPanelCommon, IControlPanel, IUpdateControl, IDisposable
	{
		#region constructors
		/// <summary>
		/// Binds the control to itself and prepares the view model and panel setup. The connection
		/// state is applied last because UpdateConnectionState sets the visibility of named
		/// elements that exist only after InitializeComponent has run.
		/// </summary>
		public EasyControlPanelPediatricAstera(IConfiguration config, ConnectionState connectionState)
		{
			DataContext = this;

			// Make sure to create the view model before 'InitializeComponent'
            ViewModel = new EasyControlPanelViewModel(config, TM.smAstera);
			// Every CPCommandDescriptor raised by the view model is passed to OnCommand with its
			// command ID, argument and channel.
			ViewModel.CommandRequest += ViewModel_CommandRequest;

			Config = config;
			PanelSetup = config.PluginConfiguration.EasyControlPanelsSetup.PediatricSetup;
			// FillEmptyLists is called on the setup object before the view model receives it;
			// UpdateControl(IConfiguration) repeats the same sequence.
			PanelSetup.FillEmptyLists();
			ViewModel.PanelSetup = PanelSetup;
			InitializeComponent();

			UpdateConnectionState(connectionState);
		}
		#endregion

		#region protected methods
		protected override Signal GetFirstSignalType()
		{
			return Signal.PureTone;
		}

		/// <summary>
		/// The cycle is PureTone, FreqMod, FreshNoise, Microphone; after Microphone,
		/// GetSignalAfterLastStimulus decides. Any other signal, for example WarblingNBN or Ten,
		/// restarts the cycle at PureTone.
		/// </summary>
		protected override Signal GetNextValidSignal(Signal current)
		{
			switch (current)
			{
				case Signal.PureTone:
					return Signal.FreqMod;
				case Signal.FreqMod:
					return Signal.FreshNoise;
				case Signal.FreshNoise:
                    return Signal.Microphone;
				case Signal.Microphone:
					return GetSignalAfterLastStimulus();
				default:
					return GetFirstSignalType();
			}
		}

        /// <summary>
        /// Reads the tone measurement settings of the configuration stored in the constructor.
        /// </summary>
        protected override MaskingNoiseType GetDefaultMaskingSignalType()
        {
            return Config.ToneMeasurementSettings.MaskingNoiseType;
        }
		#endregion

		#region private methods
		private void ViewModel_CommandRequest(object sender, Plugin.EventArgs<CPCommandDescriptor> e)
		{
			OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel.Value);
		}

        /// <summary>
        /// Each menu opener follows the same order: OpenContextMenu prepares the element's menu
        /// from a resource key, DimZalriVio is called, and IsOpen is set last so the menu is shown
        /// only after it has been attached.
        /// </summary>
        private void OpeningEarMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenContextMenu(earPanel, "ContextMenuEarButtons");

            DimZalriVio();

            earPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningTransducerMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenContextMenu(stimulusTransducerPanel, "ContextMenuTransducers");

            DimZalriVio();

            stimulusTransducerPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningMaskingOptionsMenu(object sender, System.Windows.RoutedEventArgs e)
        {
			// Walks up from the clicked element to a button. A click inside any button other than
			// buttonMaskingOn opens the masking-transducer menu on buttonPhoneMasking. A click on
			// buttonMaskingOn, or one where no button is found, opens the masking-options menu.
			var tog = FindParentButton(e.OriginalSource as DependencyObject);

			if (tog != null && tog.Name != "buttonMaskingOn")
			{
				OpenContextMenu(maskingSelectionPanel.buttonPhoneMasking, "ContextMenuMaskingTransducers");
				DimZalriVio();
				maskingSelectionPanel.buttonPhoneMasking.ContextMenu.IsOpen = true;
			}
			else
			{
				OpenContextMenu(maskingSelectionPanel.buttonMaskingOn, "ContextMenuMaskingOptions");
				DimZalriVio();
				maskingSelectionPanel.buttonMaskingOn.ContextMenu.IsOpen = true;
			}
        }

        private void OpeningSignalTypesMenu(object sender, System.Windows.RoutedEventArgs e)
        {
	        OpenContextMenu(signalSelectionPanel, "ContextMenuSignalTypes");
            
	        DimZalriVio();
            
	        signalSelectionPanel.ContextMenu.IsOpen = true;
        }

		private void hyperlinkPanel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Only the hyperlink named SignalTypesHyperlink opens the signal menu; any other
			// hyperlink opens the masking menus.
			if ((e.OriginalSource as System.Windows.Documents.Hyperlink).Name == "SignalTypesHyperlink")
			{
				OpeningSignalTypesMenu(sender, e);
			}
			else
			{
				OpeningMaskingOptionsMenu(sender, e);
			}
		}

        private void OpeningTestMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The menu is anchored on the clicked ToggleButton itself rather than on a fixed
            // panel.
            OpenContextMenu(sender as System.Windows.Controls.Primitives.ToggleButton, "ContextMenuTestButtons");

            DimZalriVio();

            (sender as System.Windows.Controls.Primitives.ToggleButton).ContextMenu.IsOpen = true;
            
        }

        /// <summary>
        /// Shared click handler for the panel's buttons, dispatched on the Name of the element that
        /// raised the event. Channels and the starting state are computed before the switch.
        /// Exceptions from any command are shown in the exception dialog instead of propagating.
        /// </summary>
        private void button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
			try
			{
				// In multi-speaker mode the stimulus channel is fixed to Left; otherwise it is
				// asked from the audiometer. Masking always uses the opposite channel: Left
				// stimulus gives Right masking, and any other stimulus channel gives Left.
				Channel stimulusChannel = ViewModel.IsMultiSpeaker ? Channel.Left : AudService.Instance.Audiometer.GetStimulusChannel();
				Channel maskingChannel = stimulusChannel == Channel.Left ? Channel.Right : Channel.Left;
				// Starts from Condition1 of the measurement condition. NextStim receives it by ref
				// and may change it, and the resulting value is sent as SetAidedCondition_MeasCond
				// after the transducer command.
				AidedCondition aidedCond = EnumUtil.AidedConditionFromTHICondition(ViewModel.MeasurementSettings.MeasCond.Condition1);
				// Captured before any command is sent, so the check after the switch can tell that
				// this click switched to bone.
				bool currentTransducerBone = ViewModel.IsBone;

				var ctrl = (e.OriginalSource as System.Windows.Controls.Control);
				switch (ctrl.Name)
				{
					case "buttonLeft":
					case "buttonRight":
						// The ear button's Tag holds its EarStates value. It is converted to a
						// routing and advanced by NextRouting, then sent as an ear state in
						// multi-speaker mode and as a routing otherwise.
						var routing = NextRouting(EnumUtil.GetRouting((EarStates)ctrl.Tag));
						if (ViewModel.IsMultiSpeaker)
						{
							OnCommand(CPCommandID.SetEarState, EnumUtil.GetEarState(routing), stimulusChannel);
						}
						else
						{
							OnCommand(CPCommandID.SetRouting, routing, stimulusChannel);
						}
						break;
					case "buttonBoth":
						if (ViewModel.IsMultiSpeaker)
						{
							OnCommand(CPCommandID.SetEarState, EnumUtil.GetEarState(NextRouting(RoutingSelection.Both)), stimulusChannel);
						}
						else
						{
							OnCommand(CPCommandID.SetRouting, NextRouting(RoutingSelection.Both), stimulusChannel);
						}
						break;

					case "buttonInsert":
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Insert, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;
					case "buttonPhone":
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Phone, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;
					case "buttonHfPhone":
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.PhoneHigh, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;

					case "buttonBone":
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Bone, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;
					case "buttonSpeaker":
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Speaker, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;
					case "buttonSpeakerAided1":
						// The aided speaker buttons override the starting condition before
						// NextStim sees it.
						aidedCond = AidedCondition.Aided1;
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Speaker, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;
					case "buttonSpeakerAided2":
						aidedCond = AidedCondition.Aided2;
						OnCommand(CPCommandID.TransducerID, NextStim(TransducerSelection.Speaker, ref aidedCond), stimulusChannel);
						OnCommand(CPCommandID.SetAidedCondition_MeasCond, aidedCond, stimulusChannel);
						break;

					case "buttonInsertMasking":
						// Masking transducer buttons use NextMask on the masking channel and send
						// no aided-condition command.
						OnCommand(CPCommandID.TransducerID, NextMask(TransducerSelection.Insert), maskingChannel);
						break;
					case "buttonPhoneMasking":
						OnCommand(CPCommandID.TransducerID, NextMask(TransducerSelection.Phone), maskingChannel);
						break;
					case "buttonHfPhoneMasking":
						OnCommand(CPCommandID.TransducerID, NextMask(TransducerSelection.PhoneHigh), maskingChannel);
						break;

					case "buttonBoneMasking":
						OnCommand(CPCommandID.TransducerID, NextMask(TransducerSelection.Bone), maskingChannel);
						break;
					case "buttonSpeakerMasking":
						OnCommand(CPCommandID.TransducerID, NextMask(TransducerSelection.Speaker), maskingChannel);
						break;

					case "buttonMaskingOn":
						// The toggle's nullable IsChecked value is sent as the on/off argument.
						OnCommand(CPCommandID.MaskingOnOff, ((System.Windows.Controls.Primitives.ToggleButton)ctrl).IsChecked, maskingChannel);
						break;

					case "buttonPureTone":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.PureTone), stimulusChannel);
						break;
					case "buttonWarble":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.FreqMod), stimulusChannel);
						break;
					case "buttonFreshNoise":
					case "buttonFreshNoiseRow2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.FreshNoise), stimulusChannel);
						break;
					case "buttonMic":
					case "buttonMicRow2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.Microphone), stimulusChannel);
						break;
					case "buttonNBN":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.WarblingNBN), stimulusChannel);
						break;
					case "buttonWN":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.WarblingWN), stimulusChannel);
						break;
					case "buttonTen":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.Ten), stimulusChannel);
						break;

					case "buttonPureTone2":
						// The buttons ending in 2 send the same signal choices as the first row,
						// but to the masking channel.
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.PureTone), maskingChannel);
						break;
					case "buttonWarble2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.FreqMod), maskingChannel);
						break;
					case "buttonFreshNoise2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.FreshNoise), maskingChannel);
						break;
					case "buttonMic2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.Microphone), maskingChannel);
						break;
					case "buttonNBN2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.WarblingNBN), maskingChannel);
						break;
					case "buttonWN2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.WarblingWN), maskingChannel);
						break;
					case "buttonTen2":
						OnCommand(CPCommandID.SignalType, NextSignal(Signal.Ten), maskingChannel);
						break;

					// Talk forward
					case "buttonTalkForward":
						OnCommand(CPCommandID.TalkForwardOnOff, testSelectorPanel.buttonTalkForward.IsChecked, stimulusChannel);
						break;

					// Test selector
					case "buttonTestSelector":
						// Opening the test selector is requested as a UI command, and the toggle
						// is reset at once. HandleNotification checks it again on
						// ShowTestSelector.
						OnUICommand(new Plugin.EventArgs<DialogOnOffControlCommand>(new DialogOnOffControlCommand(DialogID.TestSelector, true)));
						testSelectorPanel.buttonTestSelector.IsChecked = false;
						break;

					case "buttonPattern":
						// Cycles the pattern through 1 to 5: 3 becomes 4, and 5 wraps to 1. A
						// stored 0 becomes 1. The toggle is unchecked so it behaves as a push
						// button.
						Config.PediatricMeasurementSettings.VraConfiguration.Pattern = ((Config.PediatricMeasurementSettings.VraConfiguration.Pattern) % 5) + 1;
						((ToggleButton)ctrl).IsChecked = false;
						break;

					case "buttonEffect":
					case "vds1500buttonEffect":
						// Cycles the effect through 1 to 3: 2 becomes 3, and 3 wraps to 1.
						Config.PediatricMeasurementSettings.VraConfiguration.Effect = ((Config.PediatricMeasurementSettings.VraConfiguration.Effect) % 3) + 1;
						((ToggleButton)ctrl).IsChecked = false;
						break;
				}

				// Set last used masking transducer when switching to bone.
				if (ViewModel.IsBone && !currentTransducerBone)
				{
					// Runs only on a transition into bone. Clicks made while bone was already
					// active do not send it again.
					OnCommand(CPCommandID.TransducerID, ViewModel.LastBoneMaskingTransducer, maskingChannel);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowExceptionDialog(ex, true);
			}
        }

        /// <summary>
        /// Exactly one of the three elements is visible for Disconnected, Connecting or Connected;
        /// any other state hides all three. Only on Connected are the settings fetched from the
        /// audiometer into the view model.
        /// </summary>
        protected override void UpdateConnectionState(ConnectionState connectionState)
		{
			connectionExpander.Visibility = ToVisible(connectionState == ConnectionState.Disconnected);
			connectingExpander.Visibility = ToVisible(connectionState == ConnectionState.Connecting);
			connectedBorder.Visibility = ToVisible(connectionState == ConnectionState.Connected);

			if (connectionState == ConnectionState.Connected)
			{
				IMeasurementSettings measSettings;

				AudService.Instance.Audiometer.GetMeasurementSettings(out measSettings);

				ViewModel.MeasurementSettings = measSettings;
			}
		}

        #endregion

        #region public methods
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
		{
			// Stored in the view model before the panels are updated below from the same settings.
			ViewModel.MeasurementSettings = measSettings;

			Channel stim = ViewModel.GetStimulusChannel(measSettings);
			Channel mask = ViewModel.GetMaskingChannel(measSettings);

		    // The binaural check is made for the Left channel and kept in a field.
		    isBinauralValid = MeasCondHelper.IsRoutingValid(measSettings, EarStates.Binaural, Channel.Left);

			var side = MeasCondHelper.GetSide(measSettings.MeasCond);

			earPanel.UpdateStimulusRouting(side, PanelSetup.CycleRouting, PanelSetup.SelectableBinaural);
		    
		    var valTrans = MeasurementSettingsHelper.GetValueTransducer(measSettings, stim);
		    // The transducer panel receives Condition1 when the stimulus is on Left, otherwise
		    // Condition2.
		    stimulusTransducerPanel.UpdateTransducer(valTrans, stim == Channel.Left ? measSettings.MeasCond.Condition1 : measSettings.MeasCond.Condition2);

			var valMask = MeasurementSettingsHelper.GetValueTransducer(measSettings, mask);
			maskingSelectionPanel.UpdateButtons(valMask);
			
			// Signal-type cycling is forced on in multi-speaker mode, whatever the panel setup
			// says.
			bool cycleSignalType = PanelSetup.CycleSignalType || ViewModel.IsMultiSpeaker;

			var stimSignal = MeasurementSettingsHelper.GetValueSignal(measSettings, stim);
			var maskSignal = MeasurementSettingsHelper.GetValueSignal(measSettings, mask);

			signalSelectionPanel.UpdateButtons(stimSignal, maskSignal, PanelSetup.SelectableSignalTypes, cycleSignalType, ViewModel.IsMultiSpeaker);

            testSelectorPanel.buttonTalkForward.IsChecked = measSettings.InterCom.TalkForwardOn;
		}

		/// <summary>
		/// Passes the new configuration to the ear and multi-speaker panels and replaces the panel
		/// setup with the pediatric setup from that configuration.
		/// </summary>
		public override void UpdateControl(IConfiguration configParam)
		{
			earPanel.UpdateControl(configParam);
			multiSpeakerPanel.UpdateControl(configParam);

			// Trigger change events.
			PanelSetup = configParam.PluginConfiguration.EasyControlPanelsSetup.PediatricSetup;
			PanelSetup.FillEmptyLists();
			ViewModel.PanelSetup = PanelSetup;

			// The VRA panel is shown only when the configuration marks the VRA device as
			// animatronic; otherwise it is collapsed and takes no space.
			vraPanel.Visibility = configParam.PluginConfiguration.PediatricConfiguration.IsVraDeviceAnimatronic ? Visibility.Visible : Visibility.Collapsed;
		}
		#endregion

		/// <summary>
		/// Only BecameE4Handset is passed to the base class. ShowTestSelector and CloseTestSelector
		/// set the toggle, and HideTestSelector or any other ID changes nothing.
		/// </summary>
		public override void HandleNotification(NotificationId notificationId)
		{
			switch (notificationId)
			{
				case NotificationId.BecameE4Handset:
					base.HandleNotification(notificationId);
					break;
				case NotificationId.ShowTestSelector:
					testSelectorPanel.buttonTestSelector.IsChecked = true;
					break;
				case NotificationId.CloseTestSelector:
					testSelectorPanel.buttonTestSelector.IsChecked = false;
					break;
				case NotificationId.HideTestSelector:
					break;
			}
		}
	}
}
