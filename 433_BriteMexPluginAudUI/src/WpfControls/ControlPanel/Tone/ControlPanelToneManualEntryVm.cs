/*
 * Drives the manual-entry tone panel. It owns a quick-select model, an audiogram-type selector and
 * a swappable test-options model, and routes their commands outward. Choosing an audiogram type,
 * or applying a configuration, replaces the test-options model with either the standard or the
 * auditory-response variant and switches quick select on or off to match. Quick-select commands
 * travel up through RaiseCommand and the Command event, while test-option and UI commands go
 * straight to the IEventRaiser passed in.
 */
using Suite = BriteMex; // the old root name of these namespaces
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using System;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Tone {
    public class ControlPanelToneManualEntryVm : UpdateControlViewModelBase {
        public ToneQuickSelectVm ToneQuickSelectViewModel { get; set; }
        public ToneAudiogramTypeVm AudiogramTypeViewModel { get; set; }
        public TestOptionsManualVmBase TestOptionsViewModel
        {
            get
            {
                return GetValue<TestOptionsManualVmBase>("TestOptionsViewModel");
            }

            set
            {
                SetValue("TestOptionsViewModel", value);
            }
        }

        /// <summary>
        /// True while the standard test options are shown and false for the auditory-response
        /// variant; only the two Create methods set it.
        /// </summary>
        public bool IsQuickSelectEnabled
        {
            get
            {
                return GetValue<bool>("IsQuickSelectEnabled");
            }

            set
            {
                SetValue("IsQuickSelectEnabled", value);
            }
        }
        
        private readonly IEventRaiser _eventRaiser;

        public ControlPanelToneManualEntryVm(IEventRaiser eventRaiser) {
            _eventRaiser = eventRaiser;
            ToneQuickSelectViewModel = new ToneQuickSelectVm();
            ToneQuickSelectViewModel.Command += ExecuteCommand;
            AddUpdateControlViewModel(ToneQuickSelectViewModel);

            AudiogramTypeViewModel = new ToneAudiogramTypeVm();
            AudiogramTypeViewModel.CommandUI += ExecuteAudiogramTypeChanged;
            AddUpdateControlViewModel(AudiogramTypeViewModel);

            // The type selector is already wired, and the panel starts in the standard layout
            // until a configuration or a type change picks another.
            CreateToneTestOptionsStandardView();
        }

        private void CreateToneTestOptionsStandardView() {
            // Unhooking the old model before replacing it stops a discarded model from still
            // sending commands into this class.
            if(TestOptionsViewModel != null)
            {
                TestOptionsViewModel.Command -= ExecuteTestOptionsChanged;
                TestOptionsViewModel.CommandUI -= this.TestOptionsViewModel_CommandUI;
            }
            TestOptionsViewModel = new ToneTestOptionsManualStandardVm();
            TestOptionsViewModel.Command += ExecuteTestOptionsChanged;
            TestOptionsViewModel.CommandUI += this.TestOptionsViewModel_CommandUI;
            AddUpdateControlViewModel(TestOptionsViewModel);
            IsQuickSelectEnabled= true;
        }

        private void CreateToneTestOptionsABRACTransducerView() {
            if (TestOptionsViewModel != null)
            {
                TestOptionsViewModel.Command -= ExecuteTestOptionsChanged;
                TestOptionsViewModel.CommandUI -= this.TestOptionsViewModel_CommandUI;
            }
            TestOptionsViewModel = new ToneTestOptionsManualAuditoryResponseVm();
            TestOptionsViewModel.Command += ExecuteTestOptionsChanged;
            TestOptionsViewModel.CommandUI += this.TestOptionsViewModel_CommandUI;
            AddUpdateControlViewModel(TestOptionsViewModel);
            IsQuickSelectEnabled = false;
        }

        private void TestOptionsViewModel_CommandUI(object sender, CommandEventArgs e) {
            _eventRaiser.OnUICommand(e);
        }

        public void UpdateViews(Logic.IAudioMeasurement audiogram) {
            TestOptionsViewModel.UpdateViews(audiogram);
        }

        //to the View
        private void ExecuteTestOptionsChanged(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> eventArgs) {
            // Channel defaults to Left when the descriptor carries none. VirtualChannel.Left maps
            // to Channel.Left, and every other virtual channel maps to Channel.Right.
            Channel channel = Channel.Left;

            if (eventArgs.Value.Channel.HasValue) {
                channel = eventArgs.Value.Channel.Value == VirtualChannel.Left ? Channel.Left : Channel.Right;
            }

            _eventRaiser.OnCommand(eventArgs.Value.CommandID, eventArgs.Value.Argument, channel);
        }

        private void ExecuteAudiogramTypeChanged(object sender, CommandEventArgs e)
        {
            // The tag must hold a ManualEntryType, which is what ToneAudiogramTypeVm sends. A type
            // that is neither StandardUhlPta nor AuditoryResponseTransducer keeps the current test
            // options, but the UI command is still forwarded.
            var contentTypes = (ManualEntryType)e.Tag;
            if(contentTypes == ManualEntryType.StandardUhlPta)
            {
                CreateToneTestOptionsStandardView();
            }
            else if (contentTypes == ManualEntryType.AuditoryResponseTransducer)
            {
                CreateToneTestOptionsABRACTransducerView();
            }

            _eventRaiser.OnUICommand(e);
        }

        internal void SetConfiguration(IConfiguration value) {
            this.ToneQuickSelectViewModel.SetConfiguration(value);
            // Unlike a type change, every entry type other than StandardUhlPta selects the
            // auditory-response options here, and a null configuration fails on this property
            // access.
            if(value.GeneralMeasurementSettings.ManualEntryType == ManualEntryType.StandardUhlPta)
            {
                this.CreateToneTestOptionsStandardView();
            }
            else
            {
                this.CreateToneTestOptionsABRACTransducerView();
            }

            // Runs after the view is swapped, so the newly created test-options model, not the
            // discarded one, receives the configuration.
            this.TestOptionsViewModel.SetConfiguration(value);
        }

        //From the tone test options
        private void ExecuteCommand(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            this.RaiseCommand(e);
        }
    }


}
