namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The menu and toolbar of the pediatric test modalities, laid out as the other test modality menus
    /// (MenuOldenburg): the top-level menus the common and kernel menus merge into by MergeOrder, and
    /// an own toolbar.
    /// </summary>
    public class MenuPediatric : CommonMenuHandler, IUpdateControl
    {
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuFile;
        private System.Windows.Forms.MenuItem menuEdit;
        private System.Windows.Forms.MenuItem menuView;
        private System.Windows.Forms.MenuItem menuMeasurement;
        private System.Windows.Forms.MenuItem menuTools;
        private System.Windows.Forms.MenuItem menuHelp;
        private BriteMex.Utility.ToolStripEx toolStrip1;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public MenuPediatric()
        {
            InitializeComponent();
        }

        #region Designer Code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The context menu; overrides CommonMenuHandler.SpecializedContextMenu.
        /// </summary>
        protected override System.Windows.Forms.ContextMenu SpecializedContextMenu
        {
            get { return contextMenu1;  }
        }


        /// <summary>
        /// The toolbar; overrides CommonMenuHandler.SpecializedToolbar.
        /// </summary>
        protected override System.Windows.Forms.ToolStrip SpecializedToolbar
        {
            get { return toolStrip1; }
        }


        /// <summary>
        /// Called by the form when the device configuration has changed.
        /// </summary>
        /// <param name="config">The new device configuration.</param>  
        public void UpdateControl(Data.Configuration.IConfiguration config)
        {
            MenuCommon.UpdateControl(config);
        }

        /// <summary>
        /// Called by the form when the measurement settings have changed.
        /// </summary>
        public void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            MenuCommon.UpdateControl(measSettings, deltaMeasSettings);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuEdit = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.menuMeasurement = new System.Windows.Forms.MenuItem();
            this.menuTools = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.toolStrip1 = new BriteMex.Utility.ToolStripEx();
            this.SuspendLayout();

            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFile,
            this.menuEdit,
            this.menuView,
            this.menuMeasurement,
            this.menuTools,
            this.menuHelp});

            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuFile.Text = "&File";

            // 
            // menuEdit
            // 
            
            this.menuEdit.Index = 1;
            this.menuEdit.MergeOrder = 25;
            this.menuEdit.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuEdit.Text = "&Edit";

            // 
            // menuView
            // 
            this.menuView.Index = 2;
            this.menuView.MergeOrder = 50;
            this.menuView.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuView.Text = "&View";

            // 
            // menuMeasurement
            // 
            this.menuMeasurement.Index = 3;
            this.menuMeasurement.MergeOrder = 75;
            this.menuMeasurement.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuMeasurement.Text = "&Measurement";

            // 
            // menuTools
            // 
            this.menuTools.Index = 4;
            this.menuTools.MergeOrder = 100;
            this.menuTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuTools.Text = "&Tools";

            // 
            // menuHelp
            // 
            this.menuHelp.Index = 5;
            this.menuHelp.MergeOrder = 125;
            this.menuHelp.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuHelp.Text = "&Help";

            // 
            // toolStrip1
            // 
            this.toolStrip1.ClickThrough = true;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(150, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";

            // 
            // MenuPediatric
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MenuPediatric";
            this.Size = new System.Drawing.Size(67, 16);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
}
