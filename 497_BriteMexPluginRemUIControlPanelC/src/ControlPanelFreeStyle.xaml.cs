/*
 * Free-style control panel. The base constructor receives a new free-style measure group built
 * from the sounds, button configurations and favourite sounds. After the XAML load, the
 * XAML-created group gets the vocal-effort flag and the configuration data and is handed to
 * Initialize with the connect, connecting and expander elements. Volume exposes the panel's own
 * volume control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ControlPanelFreeStyle.xaml
    /// </summary>
    public partial class ControlPanelFreeStyle : ControlPanelBase
    {

        #region local Data

        Sounds sounds;
        Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;
        BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration;
        #endregion

        //temporary for design support
        public ControlPanelFreeStyle()
        {

        }

        #region Initialize

        public ControlPanelFreeStyle(Types.TestModality testModality,
                                    BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
                                    Sounds sounds,
                                    Dictionary<MeasureButton, IButtonConfig> buttonConfigurations,
                                    Sounds favoriteSounds,
                                    BriteMex.Plugin.Rem.Data.Configuration.Configuration configuration,
                                    Boolean supportsvocaleffort
                                    ) :
            base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupFreeStyle(sounds, buttonConfigurations, favoriteSounds))
        {
            // Must run first: the named XAML elements used below are null until it has built them.
            InitializeComponent();

            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;
            this.configuration = configuration;

            // This configures the XAML group, not the instance given to the base constructor;
            // Initialize then makes this one the panel's measure group.
            this.measureGroupFreeStyle.SetSupportsVocalEffort(supportsvocaleffort);
            this.measureGroupFreeStyle.InitializeFreeStyle(sounds, buttonConfigurations, configuration, favoriteSounds);

            // Initialize also applies deviceConnectionState, which selects the view that is
            // showing.
            this.Initialize(
                this.speechLinkConnect,
                this.speechLinkConnecting,
                this.measureGroupFreeStyle,
                deviceConnectionState,
                this.measureExpander);

            DataContext = this;
        }


        #endregion

        /// <summary>
        /// Returns the XAML volume element instead of the base's null.
        /// </summary>
        public override IVolume Volume
        {
            get { return this.volume; }
        }

        #region OnTopMode

        /// <summary>
        /// OnTopMode is enabled
        /// </summary>
        public override bool OnTopMode
        {
            // Reads the base field, and the setter defers entirely to the base, so this panel
            // behaves exactly like ControlPanelBase here.
            get
            {
                return onTopMode;
            }
            set
            {
                base.OnTopMode = value;
            }
        }
        #endregion OnTopMode
    }
}
