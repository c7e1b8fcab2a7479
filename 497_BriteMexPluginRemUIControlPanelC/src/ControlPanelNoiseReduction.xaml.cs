/*
 * Noise-reduction control panel. After the XAML load it configures the XAML measure group with the
 * sounds, button configurations and configuration, passes it to Initialize, and fills the guidance
 * text from the string resources. Its OnTopMode also hides the guidance group while the panel is
 * on top.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ControlPanelNoiseReduction.xaml
    /// </summary>
    public partial class ControlPanelNoiseReduction : ControlPanelBase
    {


        #region local data

        Sounds sounds;
        Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;
        #endregion

        //temporary for design support
        public ControlPanelNoiseReduction()
        { }
        #region Initialize

        public ControlPanelNoiseReduction(Types.TestModality testModality,
                                    BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
                                    Sounds sounds,
                                    Dictionary<MeasureButton, IButtonConfig> buttonConfigurations,
                                    BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration
                                    ) :
            base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupNoiseReduction(sounds, buttonConfigurations, configuration))
        {
            // Must come before the uses of named XAML elements below, which are null until it
            // runs.
            InitializeComponent();

            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;

            // Configures the XAML group, which Initialize then makes the panel's measure group in
            // place of the one given to the base constructor.
            this.measureGroupNoiseReduction.InitializeNoiseReduction(sounds, buttonConfigurations, configuration);

            this.Initialize(
                this.speechLinkConnect,
                this.speechLinkConnecting,
                this.measureGroupNoiseReduction,
                deviceConnectionState, this.measureExpander);

            // The guidance text is assigned in code from the string resources after the XAML load.
            this.guidanceTekst.Text = StringResource.strGuidanceNoiseReductionDescription;

            DataContext = this;
        }

        #endregion Initialize

        #region OnTopMode

        /// <summary>
        /// OnTopMode is enabled
        /// </summary>
        public override bool OnTopMode
        {
            get
            {
                return onTopMode;
            }
            // The base setter runs first and updates the margin and the measure group; the
            // guidance group's visibility then follows the flag.
            set
            {
                //hide title GuidanceTekst
                base.OnTopMode = value;

                // The guidance group exists only after InitializeComponent. The parameterless
                // constructor skips that call, so the group can be null here.
                if (expandoGuidanceGroup != null)
                {
                    if (value == true)
                    {
                        // Hidden, not Collapsed, so the group keeps its layout space while the
                        // panel is on top.
                        this.expandoGuidanceGroup.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        this.expandoGuidanceGroup.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
        }

        #endregion OnTopMode
    }
}
