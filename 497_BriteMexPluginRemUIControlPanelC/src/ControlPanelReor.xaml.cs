/*
 * Control panel that runs the shared ControlPanelBase setup with a MeasureGroupReurReor built from
 * the same sounds and button configurations. After the XAML loads, it initializes the measure
 * group in the markup and hands it, with the connection indicators and expander, to the base
 * class.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Types;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    public partial class ControlPanelReor : ControlPanelBase
    {
        private IxbeVel.MediaConfiguration.Sounds sounds;
        private Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;

        public ControlPanelReor(
            Types.TestModality testModality,
            ConnectionState deviceConnectionState,
            IxbeVel.MediaConfiguration.Sounds sounds,
            Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
            : base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupReurReor(sounds, buttonConfigurations))
        {
            // Must come first, because speechLinkConnect, measureGroupReurReor and measureExpander
            // used below are created by the XAML loading.
            InitializeComponent();
            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;

            // Gives the markup's measure group the same sounds and configurations that the base
            // received, so both work on one dictionary.
            measureGroupReurReor.InitializeReurReor(sounds, buttonConfigurations);

            Initialize(speechLinkConnect, speechLinkConnecting, measureGroupReurReor,
                        deviceConnectionState, measureExpander);
            
            // Makes XAML bindings resolve against this panel's own properties.
            DataContext = this;
        }

        public ControlPanelReor()
        {
        }
    }
}
