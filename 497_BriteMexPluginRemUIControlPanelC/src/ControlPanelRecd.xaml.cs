/*
 * RECD control panel. It configures its XAML measure group with the sounds and button
 * configurations, hands that group to Initialize, and records the help namespace and the RECD
 * guidance keyword. HelpLink_LinkClicked opens online help through HelpLogger with those two
 * values. The force-coupler-first setting, which the base ignores, is passed on to the measure
 * group here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Data.Configuration;
using IxbeVel.MediaConfiguration;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for ControlPanelRecd.xaml
    /// </summary>
    public partial class ControlPanelRecd : ControlPanelBase
    {

        #region local data

        Sounds sounds;
        Dictionary<MeasureButton, IButtonConfig> buttonConfigurations;


        #region helpnamespace
        /// <summary>
        /// Filled by the constructor from HelpNamespaceProvider and passed to HelpLogger.ShowHelp.
        /// </summary>
        private String helpNamespace;

        [
        System.ComponentModel.CategoryAttribute("Misc"),
        System.ComponentModel.Description("Get or set the Help Namespace of this component.")
        ]
        public String HelpNamespace
        {
            get { return this.helpNamespace; }
            set { this.helpNamespace = value; }
        }
        #endregion

        #region helpkeyword
        /// <summary>
        /// Set by the constructor to the RECD guidance keyword and passed with the namespace to
        /// HelpLogger.ShowHelp.
        /// </summary>
        private String helpKeyword;

        /// <summary>
        /// Set the HelpKeyword
        /// </summary>
        [
        System.ComponentModel.CategoryAttribute("Misc"),
        System.ComponentModel.Description("Get or set the Help Keyword of this component.")
        ]
        public String HelpKeyword
        {
            get
            {
                return this.helpKeyword;
            }
            set
            {
                this.helpKeyword = value;
            }
        }
        #endregion


        #endregion local data

        //temporary for design support
        public ControlPanelRecd()
        { }

        #region Initialize

        public ControlPanelRecd(Types.TestModality testModality,
                                    BriteMex.Plugin.Shared.Vsm.Types.ConnectionState deviceConnectionState,
                                    Sounds sounds,
                                    Dictionary<MeasureButton, IButtonConfig> buttonConfigurations
                                    ) :
            base(testModality, deviceConnectionState, sounds, buttonConfigurations, new MeasureGroupRecd(sounds, buttonConfigurations))
        {
            // Must run before the named XAML elements below are used.
            InitializeComponent();

            this.buttonConfigurations = buttonConfigurations;
            this.sounds = sounds;

            this.measureGroupRecd.InitializeRecd(sounds, buttonConfigurations);

            // Initialize also applies the initial connection state. No DataContext assignment
            // follows, so the one set by the base constructor stays in place.
            this.Initialize(this.speechLinkConnect, this.speechLinkConnecting, this.measureGroupRecd, deviceConnectionState, this.measureExpander);

            //Help
            this.HelpNamespace = HelpNamespaceProvider.HelpNamespace;
            this.HelpKeyword = HelpInfo.strHelpKeywordRecdGuidance;
        }
        #endregion Initialize




        #region MeasureGroups maintenance


        /// <summary>
        /// Only calls the base, so the measuring view switch is unchanged.
        /// </summary>
        protected override void ShowControlPanel() //controlpanel / measuregroup
        {
            base.ShowControlPanel();
        }

        #endregion MeasureGroups maintenance



        #region forceMeasureCouplerFirst


        /// <summary>
        /// Forwards the flag to the measure group through MeasureExpando, which is the group that
        /// Initialize stored.
        /// </summary>
        public override void SetForceMeasureCouplerFirst(bool forceMeasureCouplerFirst)
        {
            MeasureExpando.SetForceMeasureCouplerFirst(forceMeasureCouplerFirst);
        }

        #endregion

        #region Help

        /// <summary>
        /// Show Online help
        /// </summary>
        private void HelpLink_LinkClicked(object sender, RoutedEventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Show Online help
        /// </summary>
        private void ShowHelp()
        {
            // The help event argument stays null because the call comes from a routed click
            // handler rather than from a WinForms help event.
            System.Windows.Forms.HelpEventArgs noHelpEvent = null;
            // The panel's ToString() result, the namespace and the keyword go to HelpLogger, which
            // shows the help.
            HelpLogger.ShowHelp(this.ToString(), this.HelpNamespace, this.HelpKeyword, noHelpEvent);
        }
        #endregion Help
    }
}
