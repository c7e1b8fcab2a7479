/*
 * View model for the ear-routing panel, linking button clicks and incoming settings. An ear click
 * becomes a CPCommandDescriptor with the Ears id and the chosen RoutingSelection, sent through the
 * base class's RaiseCommand. In the other direction, measurement-settings deltas refresh
 * SelectedEar, and configuration updates refresh LookPatientInTheEye. Properties are stored under
 * string keys by the base GetValue/SetValue, so each key must stay identical to its property name.
 */
#region Using directives

using System;
using System.Windows.Input;
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

#endregion

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    public class TestEarPanelControlVm : UpdateControlViewModelBase
    {
        #region Fields

        /// <summary>   The configuration. </summary>
        private IConfiguration _config;

        #endregion Fields

        public TestEarPanelControlVm()
        {
            // The command is built in the constructor, so it exists before any view binds to
            // EarButtonClickCommand.
            EarButtonClickCommand = new DelegateCommand<RoutingSelection>(EarButtonClickCommandExecuted);
        }

        #region Commands

        public ICommand EarButtonClickCommand
        {
            get { return GetValue<ICommand>("EarButtonClickCommand"); }
            set { SetValue<ICommand>("EarButtonClickCommand", value); }
        }

        public RoutingSelection SelectedEar
        {
            get { return GetValue<RoutingSelection>("SelectedEar"); }
            set { SetValue<RoutingSelection>("SelectedEar", value); }
        }

        public bool LookPatientInTheEye
        {
            get { return GetValue<bool>("LookPatientInTheEye"); }
            set { SetValue<bool>("LookPatientInTheEye", value); }
        }
        private void EarButtonClickCommandExecuted(RoutingSelection value)
        {
            // The channel is fixed at RightChannel whatever ear is picked; for example, choosing
            // the left ear sends (Ears, left-ear value, RightChannel).
            EventArgs<CPCommandDescriptor> e1 = new EventArgs<CPCommandDescriptor>(
                new CPCommandDescriptor(CPCommandID.Ears, value, Channel.RightChannel));
            RaiseCommand(e1);
        }

        #endregion Commands

        internal void SetConfiguration(IConfiguration value)
        {
            _config = value;
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // SelectedEar is overwritten only when the delta carries a new right-channel routing,
            // so deltas about other settings leave the current ear selection as it is.
            if (MeasurementSettingsHelper.NewValueRouting(deltaMeasSettings, Channel.RightChannel))
            {
                SelectedEar = MeasurementSettingsHelper.GetValueRouting(deltaMeasSettings, Channel.RightChannel);
            }
        }

        public override void UpdateControl(IConfiguration config)
        {
            // A null configuration returns early and keeps the previous LookPatientInTheEye value.
            if (config == null)
            {
                return;
            }

            LookPatientInTheEye = config.PluginConfiguration.LookPatientInTheEye;
        }
    }
}
