/*
 * Holds the routing selection of channels 1 and 2 and turns a routing choice into a Routing
 * command that carries the chosen value and its channel. A choice does not change the shown
 * routing directly. Channel1Routing and Channel2Routing are set only in UpdateControl, when
 * MeasurementSettingsHelper reports a new routing for that channel in the delta. IsTone is fixed
 * at construction.
 */
using NorsaVel.WpfMvvm;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.WpfControls.ControlPanel.Common
{
    /// <summary>
    /// View model of the routing (left, right, both ears) of each channel. A choice sends a
    /// Routing command for its channel; the shown routing follows only the settings that come
    /// back through UpdateControl. IsTone tells the tone panel (true) from the Bekesy panel.
    /// </summary>
    public class RoutingSettingsVm : UpdateControlViewModelBase
    {
        public RoutingSettingsVm(bool isTone)
        {
            IsTone = isTone;
            // The RoutingSelection comes in as the command parameter from the view, so one command
            // per channel serves every routing button of that channel.
            Channel1RoutingClickedCommand = new DelegateCommand<RoutingSelection>(r => SendRouting(Channel.Ch1, r));
            Channel2RoutingClickedCommand = new DelegateCommand<RoutingSelection>(r => SendRouting(Channel.Ch2, r));
        }

        /// <summary>
        /// Set only in the constructor, because the setter is private, so a view model never
        /// switches panels after it is created.
        /// </summary>
        public bool IsTone { get; private set; }

        public RoutingSelection Channel1Routing
        {
            get { return GetValue<RoutingSelection>("Channel1Routing"); }
            set { SetValue<RoutingSelection>("Channel1Routing", value); }
        }

        public RoutingSelection Channel2Routing
        {
            get { return GetValue<RoutingSelection>("Channel2Routing"); }
            set { SetValue<RoutingSelection>("Channel2Routing", value); }
        }

        public System.Windows.Input.ICommand Channel1RoutingClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel1RoutingClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel1RoutingClickedCommand", value); }
        }

        public System.Windows.Input.ICommand Channel2RoutingClickedCommand
        {
            get { return GetValue<System.Windows.Input.ICommand>("Channel2RoutingClickedCommand"); }
            set { SetValue<System.Windows.Input.ICommand>("Channel2RoutingClickedCommand", value); }
        }

        /// <summary>
        /// The base update runs first. Each channel's routing is read from the delta through
        /// MeasurementSettingsHelper, and only when that channel is flagged new; otherwise the
        /// previous routing stays shown.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            base.UpdateControl(measSettings, deltaMeasSettings);
            if (MeasurementSettingsHelper.NewValueRouting(deltaMeasSettings, Channel.Ch1))
            {
                Channel1Routing = MeasurementSettingsHelper.GetValueRouting(deltaMeasSettings, Channel.Ch1);
            }
            if (MeasurementSettingsHelper.NewValueRouting(deltaMeasSettings, Channel.Ch2))
            {
                Channel2Routing = MeasurementSettingsHelper.GetValueRouting(deltaMeasSettings, Channel.Ch2);
            }
        }

        private void SendRouting(Channel channel, RoutingSelection routing)
        {
            // Only the requested routing is sent; the view model's own routing properties are left
            // untouched.
            RaiseCommand(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.Routing, routing, channel)));
        }
    }
}
