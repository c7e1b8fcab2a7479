/*
 * Builds the T2 loudness-scaling panel's three child view models (channel settings, test options,
 * monitor level) and registers each with the base through AddUpdateControlViewModel. It re-raises
 * every command they raise, so the owning view receives one command stream. SetConfiguration
 * reaches only the monitor-level child.
 */
using System;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common;
using BriteMex.Plugin.Aud.UI.WpfControls.Controls;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.LoundnessScaling
{
    public class LoudnessScalingControlPanelT2Vm : ConnectionStateViewModel
    {

        public LoudnessScaling.ChannelSettingsVm ChannelSettingsViewModel { get; set; }
        public TestOptionsVm TestOptionsViewModel { get; set; }
        public MonitorLevelVm MonitorLevelViewModel { get; set; }

        public LoudnessScalingControlPanelT2Vm(IEventRaiser eventRaiser)
            : base(eventRaiser)
        {
            // ChannelSettingsVm and TestOptionsVm get false here, where the T1 view model passes
            // true; MonitorLevelVm gets TM.LoudnessScaling and false in both.
            this.ChannelSettingsViewModel = new LoudnessScaling.ChannelSettingsVm(false);
            this.ChannelSettingsViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.ChannelSettingsViewModel);

            this.TestOptionsViewModel = new TestOptionsVm(false);
            this.TestOptionsViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.TestOptionsViewModel);

            this.MonitorLevelViewModel = new MonitorLevelVm(TM.LoudnessScaling, false);
            this.MonitorLevelViewModel.Command += ExecuteCommand;
            this.AddUpdateControlViewModel(this.MonitorLevelViewModel);
        }

        /// <summary>
        /// Passes the child's event args on unchanged, so the command ID, argument and channel are
        /// kept.
        /// </summary>
        void ExecuteCommand(object sender, EventArgs<CPCommandDescriptor> e)
        {
            this.RaiseCommand(e);
        }
        internal void SetConfiguration(IConfiguration value)
        {
            this.MonitorLevelViewModel.SetConfiguration(value);
        }
    }
}
