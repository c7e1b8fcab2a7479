/*
 * Hosts a toolbar with one drop-down button for picking the frequency resolution, plus a context
 * menu, and hands both to the CommonMenuHandler base through overridden properties. Each of the
 * six resolution menu items carries a command name in its Tag. UpdateControl(IConfiguration)
 * decides whether the button is visible at all. UpdateControl(measSettings, deltaMeasSettings)
 * moves the check mark and the button image only when the delta settings carry a new resolution.
 * Both overloads then forward the same arguments to MenuCommon.
 */
#region Using directives
using System.Windows.Forms;
using System.Collections.Generic;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.GuiTools;

using BriteMex.BaseGraph;
#endregion


namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Menu handler whose only specialized toolbar item is the frequency resolution drop-down;
    /// everything else is delegated to MenuCommon.
    /// </summary>
    public class MenuSpecialTest : CommonMenuHandler, IUpdateControl
    {
        /// <summary>
        /// Empty context menu; it is assigned as this control's ContextMenu and exposed to the base
        /// through SpecializedContextMenu.
        /// </summary>
        private System.Windows.Forms.ContextMenu specialTestContextMenu;
        /// <summary>
        /// Toolbar button whose image mirrors the selected resolution and whose drop-down holds the
        /// six resolution menu items.
        /// </summary>
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonFrequencyResolution;

        #region Constructor

        public MenuSpecialTest()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        #endregion

        #region Properties



        /// <summary>
        /// Supplies the toolbar built in InitializeComponent to the base class.
        /// </summary>
        protected override System.Windows.Forms.ToolStrip SpecializedToolbar
        {
            get { return this.toolStrip1; }
        }

        protected override System.Windows.Forms.ContextMenu SpecializedContextMenu
        {
            get { return this.specialTestContextMenu; }
        }

        /// <summary>
        /// Exposes the resolution button so other code can reach it; its visibility is still set by
        /// UpdateControl(IConfiguration).
        /// </summary>
        public ToolStripDropDownButton FrequencyResolutionButton
        {
            get
            {
                return this.toolStripDropDownButtonFrequencyResolution;
            }
        }

        /// <summary>
        /// Write-only; reflects a resolution value in the menu check marks and the button image
        /// without issuing any command.
        /// </summary>
        private FrequencyResolution FrequencyResolution
        {
            set
            {
                // StandardExtra has no menu item of its own, so it checks the Standard item just
                // as Standard does.
                this.standardFrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.Standard) || (value == FrequencyResolution.StandardExtra);
                this.octave6FrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.Octave6);
                this.octave12FrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.Octave12);
                this.octave24FrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.Octave24);
                this.octave48FrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.Octave48);
                this.oneHzResolutionFrequenciesToolStripMenuItem.Checked = (value == FrequencyResolution.SdlResolution1Hz);

                // Copies the image of the matching menu item onto the button, e.g. Octave24 gives
                // the button the octave24 item's image.
                switch (value)
                {
                    case FrequencyResolution.Octave6:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.octave6FrequenciesToolStripMenuItem.Image;
                        break;
                    case FrequencyResolution.Octave12:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.octave12FrequenciesToolStripMenuItem.Image;
                        break;
                    case FrequencyResolution.Octave24:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.octave24FrequenciesToolStripMenuItem.Image;
                        break;
                    case FrequencyResolution.Octave48:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.octave48FrequenciesToolStripMenuItem.Image;
                        break;
                    case FrequencyResolution.SdlResolution1Hz:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.oneHzResolutionFrequenciesToolStripMenuItem.Image;
                        break;
                    // Standard, StandardExtra and any other value all fall back to the standard
                    // item's image.
                    default:
                        this.toolStripDropDownButtonFrequencyResolution.Image = this.standardFrequenciesToolStripMenuItem.Image;
                        break;
                }
            }
        }

        #endregion

        #region Public members

        #region IUpdateControl Members

        /// <summary>
        /// Recomputes the button's visibility from the connection state, the device capabilities
        /// and the manual entry flag.
        /// </summary>
        public void UpdateControl(IConfiguration config)
        {
            // Stays false when not connected or when no capabilities are known.
            bool controlDeviceCapable = false;
            if (config.RuntimeState.ConnectionState == ConnectionState.Connected && config.RuntimeState.DeviceCapabilities != null)
            {
                controlDeviceCapable = config.RuntimeState.DeviceCapabilities.CanBeControlled;
            }

            // The && chain short-circuits on a false controlDeviceCapable, so DeviceCapabilities
            // is only dereferenced once it is known to be non-null. The button also stays hidden
            // in manual entry mode and for the four listed audiometer types.
            this.toolStripDropDownButtonFrequencyResolution.Visible = controlDeviceCapable && (config.GeneralMeasurementSettings.ManualEntry == false)
                    && (
                        (config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.Hat500)       //only visible if no Hat500
                        && (config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.NoSpeech)
                        && (config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.MildAudio_V20_Speech)
                        && (config.RuntimeState.DeviceCapabilities.Audiometer != Audiometers.MildAudio_V20_Lite_Speech)
                    );

            // Forwarded after the local update so the common menu applies the same configuration.
            this.MenuCommon.UpdateControl(config);
        }

        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // Leaves the check marks alone unless the delta settings contain a new resolution
            // value.
            if (MeasurementSettingsHelper.NewValueFrequencyResolution(deltaMeasSettings))
            {
                this.FrequencyResolution = MeasurementSettingsHelper.GetValueFrequencyResolution(deltaMeasSettings);
            }

            // Forwarded whether or not the resolution changed.
            this.MenuCommon.UpdateControl(measSettings, deltaMeasSettings);
        }

        #endregion

        #endregion

        #region Protected members

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private members

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MenuSpecialTest));
            this.specialTestContextMenu = new System.Windows.Forms.ContextMenu();
            this.octave6FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave12FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave24FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oneHzResolutionFrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardFrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.octave48FrequenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new BriteMex.Utility.ToolStripEx();
            this.toolStripDropDownButtonFrequencyResolution = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardFrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.standardFrequenciesToolStripMenuItem, "standardFrequenciesToolStripMenuItem");
            this.standardFrequenciesToolStripMenuItem.Name = "standardFrequenciesToolStripMenuItem";
            this.standardFrequenciesToolStripMenuItem.Tag = "SetResolutionStandardFrequenciesCommand";
            // 
            // octave6FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave6FrequenciesToolStripMenuItem, "octave6FrequenciesToolStripMenuItem");
            this.octave6FrequenciesToolStripMenuItem.Name = "octave6FrequenciesToolStripMenuItem";
            this.octave6FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave6Command";
            // 
            // octave12FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave12FrequenciesToolStripMenuItem, "octave12FrequenciesToolStripMenuItem");
            this.octave12FrequenciesToolStripMenuItem.Name = "octave12FrequenciesToolStripMenuItem";
            this.octave12FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave12Command";
            // 
            // octave24FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave24FrequenciesToolStripMenuItem, "octave24FrequenciesToolStripMenuItem");
            this.octave24FrequenciesToolStripMenuItem.Name = "octave24FrequenciesToolStripMenuItem";
            this.octave24FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave24Command";
            // 
            // octave48FrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.octave48FrequenciesToolStripMenuItem, "octave48FrequenciesToolStripMenuItem");
            this.octave48FrequenciesToolStripMenuItem.Name = "octave48FrequenciesToolStripMenuItem";
            this.octave48FrequenciesToolStripMenuItem.Tag = "SetResolutionOctave48Command";
            // 
            // oneHzResolutionFrequenciesToolStripMenuItem
            // 
            resources.ApplyResources(this.oneHzResolutionFrequenciesToolStripMenuItem, "oneHzResolutionFrequenciesToolStripMenuItem");
            this.oneHzResolutionFrequenciesToolStripMenuItem.Name = "oneHzResolutionFrequenciesToolStripMenuItem";
            this.oneHzResolutionFrequenciesToolStripMenuItem.Tag = "SetResolution1HzCommand";
            // 
            // toolStrip1
            // 
            this.toolStrip1.ClickThrough = true;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonFrequencyResolution});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripDropDownButtonFrequencyResolution
            // 
            this.toolStripDropDownButtonFrequencyResolution.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonFrequencyResolution.Name = "toolStripDropDownButtonFrequencyResolution";
            this.toolStripDropDownButtonFrequencyResolution.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.standardFrequenciesToolStripMenuItem,
            this.octave6FrequenciesToolStripMenuItem,
            this.octave12FrequenciesToolStripMenuItem,
            this.octave24FrequenciesToolStripMenuItem,        
            this.octave48FrequenciesToolStripMenuItem,
            this.oneHzResolutionFrequenciesToolStripMenuItem});
            resources.ApplyResources(this.toolStripDropDownButtonFrequencyResolution, "toolStripDropDownButtonFrequencyResolution");
            this.toolStripDropDownButtonFrequencyResolution.Tag = "";
            // 
            // MenuSpecialTest
            // 
            this.ContextMenu = this.specialTestContextMenu;
            this.Controls.Add(this.toolStrip1);
            this.Name = "MenuSpecialTest";
            resources.ApplyResources(this, "$this");
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Toolbar created in InitializeComponent; it draws 24x24 images and holds only the
        /// resolution button.
        /// </summary>
        private BriteMex.Utility.ToolStripEx toolStrip1;
        private System.Windows.Forms.ToolStripMenuItem standardFrequenciesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem octave6FrequenciesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem octave12FrequenciesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem octave24FrequenciesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem octave48FrequenciesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oneHzResolutionFrequenciesToolStripMenuItem;
        #endregion

        #endregion

    }
}
