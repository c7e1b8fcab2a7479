/*
 * Control panel built like ControlPanelReor: it passes a new MeasureGroupReurReor to
 * ControlPanelBase, loads its XAML, configures the measure group in the markup and then calls the
 * base Initialize with its connection indicators and expander.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Types;
using System.Collections.Generic;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    public partial class ControlPanelReur : ControlPanelBase
    {
        private IxbeVel.MediaConfiguration.Sounds sounds;
        private Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;

        public ControlPanelReur(
            Types.TestModality testModality,
            ConnectionState deviceConnectionState,
            IxbeVel.MediaConfiguration.Sounds sounds,
            Dictionary<MeasureButton, IButtonConfig> buttonConfigurations)
            : base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupReurReor(sounds, buttonConfigurations))
        {
            // Creates the named elements used below; calling Initialize before this line would
            // pass unassigned fields to the base.
            InitializeComponent();
            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;

             // The markup's measure group gets the same sounds and dictionary as the base, so both
             // share one set of button configurations.
             measureGroupReurReor.InitializeReurReor(sounds, buttonConfigurations);

            Initialize(speechLinkConnect, speechLinkConnecting, measureGroupReurReor, 
                        deviceConnectionState, measureExpander);

            // Bindings in the XAML read this panel's properties.
            DataContext = this;
        }

        public ControlPanelReur()
        {
        }
    }
}
