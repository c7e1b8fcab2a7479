/*
 * Shows a wizard page where the user enables or disables plugins, each as an EnableConfigureCtrl
 * row added through AddPlugin. Checking one plugin turns off every other checked plugin whose
 * CanCreate shares a data type with it. Before any plugin is turned off,
 * EnsureNoOpenActionsForPluginEvent lets subscribers veto the change. Finish and Next reject a
 * state where every added plugin is disabled, and a plugin's mnemonic key raises Configure with
 * its type name.
 */
namespace BriteMex.Kernel.UI.Forms.Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Kernel.Data.Types;
    using Utility;

    using NorsaVel.NoahDataTypeCodes;
    using Diagnostics;
    using System.ComponentModel;


    public class PluginSelectionCtrl : JalvetroWizardPageBase
    {

        #region private fields

        /// <summary>
        /// Counts AddPlugin calls; Finish compares it with the number of unchecked rows to detect
        /// that all plugins are disabled.
        /// </summary>
        int pluginCount = 0;
        private String helpNamespace;
        private String helpKeyword;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        #endregion private fields

        #region ctor

        public PluginSelectionCtrl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            Text = ResourceStrings.Applications;

            HelpNamespace = HelpNamespaceProvider.HelpNamespace;
            HelpKeyword = HelpInfo.ConfigurationWizardPluginsHelp;

        }
        #endregion ctor

        #region public methods

        public void AddPlugin(string typeName, string pluginName, bool disabled, DataTypeCollection canCreate)
        {
            EnableConfigureCtrl ctrl = new EnableConfigureCtrl();
            ctrl.Name = typeName;
            // A name without '&' gets one in front, so its first letter becomes the mnemonic; for
            // example "Reports" becomes "&Reports". ProcessDialogChar relies on this.
            if (!pluginName.Contains("&"))
                ctrl.Text = "&" + pluginName;
            else
                ctrl.Text = pluginName;
            ctrl.Checked = !disabled;
            ctrl.CanCreate = canCreate;
            // With Dock Top, a control further forward in the z-order docks later, so BringToFront
            // places each new row below the rows added before it.
            ctrl.Dock = DockStyle.Top;
            ctrl.Configure += new EventHandler(ctrl_Configure);
            ctrl.CheckedChanged += new EventHandler(Ctrl_CheckedChanged);

            Controls.Add(ctrl);
            ctrl.BringToFront();

            pluginCount++;
        }

        /// <summary>
        /// When a row is checked, every other checked row that can create any of the same data
        /// types is collected once and then unchecked. If a veto stops one of them, this row is
        /// unchecked again and the loop stops: rows already unchecked stay off, and the remaining
        /// ones stay on. When a row is unchecked and the veto refuses, the row is checked again.
        /// </summary>
        private void Ctrl_CheckedChanged(object sender, EventArgs e)
        {
            var ctrl = (EnableConfigureCtrl)sender;

            if (ctrl.Checked)
            {
                var disableControls = new List<EnableConfigureCtrl>();
                foreach (DataType dataType in ctrl.CanCreate) // CanCreate of the enabled plugin
                {
                    foreach (var plugin in this.Controls)
                    {
                        var control = plugin as EnableConfigureCtrl;

                        //if control is a plugin control and not the same control as ctrl and plugin is enabled
                        // and ctrl requires datatype and plugin can create datatype, mark plugin for disable               
                        if (control != null && control != ctrl && control.Checked &&
                            control.CanCreate.Contains(dataType) && !disableControls.Contains(control))
                        {
                            disableControls.Add(control);
                        }
                    }
                }

                foreach (var control in disableControls)
                {
                    // Ask if user wants to continue
                    if (EnsureNoOpenActionsForDisabledPlugin(control, control.Text.Replace("&", ""), ctrl.Text.Replace("&", "")))
                        control.Checked = false; // disable marked plugins
                    else
                    {
                        ctrl.Checked = false; // cancel enable
                        break;
                    }
                }
            }
            else
            {
                if (!EnsureNoOpenActionsForDisabledPlugin(ctrl, ctrl.Text.Replace("&", "")))
                    ctrl.Checked = true; // cancel disable
            }
        }
        
        public event EventHandler<EnsureNoOpenActionsForPluginEventArgs> EnsureNoOpenActionsForPluginEvent;
        
        /// <summary>
        /// Raises the event with the row's type name, and the subscriber sets Result. If Result is
        /// false, a warning is shown: with enablingPlugin it says that enabling one plugin would
        /// disable the other, and without it, it names only the plugin being disabled. With no
        /// subscriber, the change is always allowed.
        /// </summary>
        private bool EnsureNoOpenActionsForDisabledPlugin(EnableConfigureCtrl control, string disablingPlugin, string enablingPlugin = null)
        {
            var handler = EnsureNoOpenActionsForPluginEvent;
            if (handler != null)
            {
                var args = new EnsureNoOpenActionsForPluginEventArgs(control.Name);
                handler(this, args);

                if (!args.Result)
                {
                    if (enablingPlugin != null)
                        ExceptionHandler.ShowWarningDialog(string.Format(ResourceStrings.EnableWillDisablePluginWithData, enablingPlugin, disablingPlugin), MessageBoxButtons.OK);
                    else
                        ExceptionHandler.ShowWarningDialog(string.Format(ResourceStrings.DisablePluginWithData, disablingPlugin), MessageBoxButtons.OK);
                } 
                return args.Result;
            }
            return true;
        }

        /// <summary>
        /// For example, with three plugins added and all three unchecked, 3 equals pluginCount, so
        /// a warning is shown, every row is checked again and the page refuses to finish.
        /// </summary>
        public override bool Finish()
        {
            if (GetDisabledPluginTypeNames().Length == pluginCount)
            {
                ExceptionHandler.ShowWarningDialog(   StringResource.HideAllPluginsError, MessageBoxButtons.OK);

                // Enable all of the first page and refresh.
                foreach (var obj in Controls)
                {
                    var ctrlplugin = obj as EnableConfigureCtrl;
                    if (ctrlplugin != null)
                    {
                        ctrlplugin.Checked = true;
                    }
                }

                return false;
            }

            return true;
        }


        /// <summary>
        /// Moving forward runs the same all-disabled check as finishing.
        /// </summary>
        public override bool Next()
        {           
            return Finish();
        }

        /// <summary>
        /// Preprocesses keyboard input that is not handled by the control.  
        /// We override this method overwrite default behaviour in CheckBox, 
        /// where getting focus by keyboard manually pressing enter results in an unintentianol change of checked state 
        /// (because CheckBox.ProcessDialogChar also handles enter).
        /// </summary>
        /// <param name="charCode">The character to process.</param>
        /// <returns>true if the character was processed; otherwise, false.</returns>
        protected override bool ProcessDialogChar(char charCode)
        {
            // Compares in upper case, so a mnemonic matches in either case.
            var key = charCode.ToString().ToUpper()[0];
            foreach (var ctrl in Controls)
            {
                if(ctrl is EnableConfigureCtrl)
                {
                    // Finds the character after the first '&'; for "&Reports" the index is 1, so
                    // 'R' matches. A match opens that plugin's configuration rather than toggling
                    // its check state.
                    int index = ((EnableConfigureCtrl)ctrl).Text.IndexOf('&') + 1;
                    if (((EnableConfigureCtrl)ctrl).Text.ToUpper()[index] == key)
                    {
                        ctrl_Configure(ctrl, null);
                        return true;
                    }
                }
            }

            // Characters that match no plugin fall through to the normal dialog handling.
            return base.ProcessDialogChar(charCode);
        }

        #endregion public methods

        #region event handling

        /// <summary>
        /// Forwards a row's configure request, or a mnemonic match, as the page's Configure event,
        /// using the row's Name, which AddPlugin set to the plugin type name.
        /// </summary>
        void ctrl_Configure(object sender, EventArgs e)
        {
            EnableConfigureCtrl ctrl = (EnableConfigureCtrl)sender;

            OnConfigure(ctrl.Name);
        }

        #endregion event handling

        #region public methods

        /// <summary>
        /// The page never allows going back.
        /// </summary>
        public override bool PreviousEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the type names of unchecked plugin rows in Controls order, and an empty array if
        /// none are unchecked. Rows not added by AddPlugin are skipped.
        /// </summary>
        public string[] GetDisabledPluginTypeNames()
        {
            var disabled = new List<string>();
            foreach (var obj in Controls)
            {
                var ctrl = obj as EnableConfigureCtrl;
                if (ctrl != null && !ctrl.Checked)
                {
                    disabled.Add(ctrl.Name);
                }
            }
            return disabled.ToArray();
        }

        #endregion public methods

        #region protected events

        public event EventHandler<ConfigureEventArgs> Configure;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected virtual void OnConfigure(string typeName)
        {
            if (Configure != null)
                Configure(this, new ConfigureEventArgs(typeName));
        }

        private void PluginSelectionCtrl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Wired to HelpRequested in InitializeComponent. It assumes the page already has a
            // Parent.
            Utility.HelpLogger.ShowHelp(Parent.ToString(), HelpNamespace, HelpKeyword, hlpevent);
        }

        [
        Category("Misc"),
        Description("Get or set the Help Namespace of this component.")
        ]
        public string HelpNamespace
        {

            get
            {
                return this.helpNamespace;
            }
            set
            {
                this.helpNamespace = value;
            }
        }

        [
        Category("Misc"),
        Description("Get or set the Help Keyword of this component.")
        ]
        public string HelpKeyword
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
        #endregion protected events

        #region Dispose

        /// <summary>
        /// Disposes the designer container when it exists, then the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region InitializeComponent

        /// <summary>
        /// Builds the two labels and the page colours from the resource file. It also hooks the
        /// help handler, so the constructor must call it first.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PluginSelectionCtrl));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Name = "label1";
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(111)))), ((int)(((byte)(214)))));
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.SystemColors.Window;
            this.Name = "PluginSelectionCtrl";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.PluginSelectionCtrl_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent
    }
}
