/*
 * Top-level view model for the speaker settings: it owns one SpeakerVm per channel (TalkForward,
 * Ch1, Ch2), relays their command requests upward, and adds the multi-speaker switch, the save-as
 * ear choice and the display names of the five speakers. Child requests arrive through each
 * child's Command event and are re-raised unchanged, so a listener only needs this object. As in
 * SpeakerVm, UseMultiSpeaker and SaveAsEar are not changed by the handlers; they are requested
 * through commands and written back by UpdateControl when a settings delta reports them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class SpeakersSettingsVm : UpdateControlViewModelBase
    {
        public SpeakersSettingsVm()
        {
            // Fixed choices for the save-as ear selector; the selection handler casts each added
            // item back to EarStates.
            ValidEarStates = new List<EarStates>() { EarStates.Left, EarStates.Right, EarStates.Both };
            TalkForwardViewModel = new SpeakerVm(VirtualChannel.TalkForward);
            Channel1ViewModel = new SpeakerVm(VirtualChannel.Ch1);
            Channel2ViewModel = new SpeakerVm(VirtualChannel.Ch2);

            // Every child request is funnelled through ExecuteCommand into this object's own
            // RaiseCommand, and the descriptor still carries the child's channel.
            TalkForwardViewModel.Command += new EventHandler<EventArgs<CPCommandDescriptor>>(ExecuteCommand);
            Channel1ViewModel.Command += new EventHandler<EventArgs<CPCommandDescriptor>>(ExecuteCommand);
            Channel2ViewModel.Command += new EventHandler<EventArgs<CPCommandDescriptor>>(ExecuteCommand);
            MultiSpeakerClickCommand = new DelegateCommand(ExecuteMultiSpeakerClickCommand);
            SaveAsChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(ExecuteSaveAsChangedCommand);

            // Registers the three children with the base class; this class's own UpdateControl
            // overrides never call the children directly.
            AddUpdateControlViewModel(TalkForwardViewModel);
            AddUpdateControlViewModel(Channel1ViewModel);
            AddUpdateControlViewModel(Channel2ViewModel);
        }

        public SpeakerVm TalkForwardViewModel
        {
            get;
            set;
        }

        public SpeakerVm Channel1ViewModel
        {
            get;
            set;
        }

        public SpeakerVm Channel2ViewModel
        {
            get;
            set;
        }

        #region UseMultiSpeaker 

        /// <summary>
        /// Reflects the last reported multi-speaker setting; the click handler reads it to request
        /// the opposite value.
        /// </summary>
        public bool UseMultiSpeaker
        {
            get
            {
                return GetValue<bool>("UseMultiSpeaker");
            }
            set
            {
                SetValue("UseMultiSpeaker", value);
            }
        }

        #endregion

        #region FrontLeftText

        /// <summary>
        /// Display names for the five speakers, filled from configuration; FrontLeft and FrontRight
        /// take the Socket1 and Socket2 names.
        /// </summary>
        public string FrontLeftText
        {
            get
            {
                return GetValue<string>("FrontLeftText");
            }
            set
            {
                SetValue("FrontLeftText", value);
            }
        }

        #endregion

        #region FrontRightText

        public string FrontRightText
        {
            get
            {
                return GetValue<string>("FrontRightText");
            }
            set
            {
                SetValue("FrontRightText", value);
            }
        }

        #endregion

        #region Socket3Text

        public string Socket3Text
        {
            get
            {
                return GetValue<string>("Socket3Text");
            }
            set
            {
                SetValue("Socket3Text", value);
            }
        }

        #endregion

        #region Socket4Text

        public string Socket4Text
        {
            get
            {
                return GetValue<string>("Socket4Text");
            }
            set
            {
                SetValue("Socket4Text", value);
            }
        }

        #endregion

        #region Socket5Text

        public string Socket5Text
        {
            get
            {
                return GetValue<string>("Socket5Text");
            }
            set
            {
                SetValue("Socket5Text", value);
            }
        }

        #endregion

        #region SaveAsEar

        public EarStates SaveAsEar
        {
            get
            {
                return GetValue<EarStates>("SaveAsEar");
            }
            set
            {
                SetValue("SaveAsEar", value);
            }
        }

        #endregion

        public IEnumerable<EarStates> ValidEarStates { get; set; }

        #region MultiSpeakerClickCommand

        public ICommand MultiSpeakerClickCommand
        {
            get
            {
                return GetValue<ICommand>("MultiSpeakerClickCommand");
            }
            set
            {
                SetValue("MultiSpeakerClickCommand", value);
            }
        }

        /// <summary>
        /// Requests the opposite of the current value; for example, when UseMultiSpeaker is false,
        /// the request carries true. The property itself changes only when a delta later reports
        /// the new value.
        /// </summary>
        private void ExecuteMultiSpeakerClickCommand()
        {
            var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetUseMultiSpeaker, !UseMultiSpeaker));
            RaiseCommand(args);
        }

        #endregion

        #region SaveAsChangedCommand

        public ICommand SaveAsChangedCommand
        {
            get
            {
                return GetValue<ICommand>("SaveAsChangedCommand");
            }
            set
            {
                SetValue("SaveAsChangedCommand", value);
            }
        }

        private void ExecuteSaveAsChangedCommand(SelectionChangedEventArgs selectionChanged)
        {
            // Only a selection that adds exactly one item sends a request; events that only remove
            // items, with zero added, are ignored.
            if(selectionChanged.AddedItems != null && selectionChanged.AddedItems.Count == 1)
            {
                // Unboxing cast: the added item must be an EarStates value, as every
                // ValidEarStates entry is.
                var newValue = (EarStates)selectionChanged.AddedItems[0];
                var args = new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetMultiSpeakerSaveAs, newValue));
                RaiseCommand(args);
            }
        }

        #endregion

        /// <summary>
        /// Relays a child SpeakerVm request unchanged; the sender is not passed on.
        /// </summary>
        private void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> cmd)
        {
            RaiseCommand(cmd);
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);

            // The two settings are checked independently, so a single delta may update either,
            // both or neither.
            if (MeasurementSettingsHelper.NewValueUseMultiSpeaker(deltaMeasSettings))
            {
                bool value = MeasurementSettingsHelper.GetValueUseMultiSpeaker(deltaMeasSettings);
                UseMultiSpeaker = value;
            }

            if (MeasurementSettingsHelper.NewValueMultiSpeakerSaveAs(deltaMeasSettings))
            {
                EarStates value = MeasurementSettingsHelper.GetValueMultiSpeakerSaveAs(deltaMeasSettings);
                SaveAsEar = value;
            }
        }

        public override void UpdateControl(IConfiguration config)
        {
            base.UpdateControl(config);
            // Names are copied on every configuration update, without checking whether they
            // changed.
            FrontLeftText = config.GeneralViewOptions.SpeakerNames.Socket1;
            FrontRightText = config.GeneralViewOptions.SpeakerNames.Socket2;
            Socket3Text = config.GeneralViewOptions.SpeakerNames.Socket3;
            Socket4Text = config.GeneralViewOptions.SpeakerNames.Socket4;
            Socket5Text = config.GeneralViewOptions.SpeakerNames.Socket5;
        }
    }
}
