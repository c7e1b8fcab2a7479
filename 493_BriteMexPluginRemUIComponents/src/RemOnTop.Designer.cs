using System;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
    public partial class RemOnTop
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeComponents();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemOnTop));
            this.viewPanel = new System.Windows.Forms.Panel();
            this.controlPanelPanel = new System.Windows.Forms.Panel();
            this.onTopToolStrip = new ToolStripEx();
            this.toolStripTM_ComboBox = new TM_ToolStripComboBox();
            this.toolStripButtonDeviceSelection = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEarSelect = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonViewMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonViewModeScale = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonLeftRight1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonBoth = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLeftRight2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDelta = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOntarget = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOnTopMode = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEnableOpenRem = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveData = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRecd = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonParkingSensor = new System.Windows.Forms.ToolStripButton();
            this.onTopToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // viewPanel
            // 
            resources.ApplyResources(this.viewPanel, "viewPanel");
            this.viewPanel.Name = "viewPanel";
            // 
            // controlPanelPanel
            // 
            resources.ApplyResources(this.controlPanelPanel, "controlPanelPanel");
			this.controlPanelPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.controlPanelPanel.Name = "controlPanelPanel";
            // 
            // onTopToolStrip
            // 
            this.onTopToolStrip.ClickThrough = true;
            this.onTopToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.onTopToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTM_ComboBox,
            this.toolStripButtonDeviceSelection,
            this.toolStripButtonEarSelect,
            this.toolStripButtonViewMode,
            this.toolStripButtonViewModeScale,
            this.toolStripSeparator1,
            this.toolStripButtonLeftRight1,
            this.toolStripButtonBoth,
            this.toolStripButtonLeftRight2,
            this.toolStripSeparator2,
            this.toolStripButtonDelta,
            this.toolStripButtonOntarget,
            this.toolStripButtonOnTopMode,
            this.toolStripButtonEnableOpenRem,
            this.toolStripButtonSaveData,
            this.toolStripButtonRecd,
            this.toolStripButtonParkingSensor});
            resources.ApplyResources(this.onTopToolStrip, "onTopToolStrip");
            this.onTopToolStrip.Name = "onTopToolStrip";
            // 
            // toolStripTM_ComboBox
            // 
            this.toolStripTM_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripTM_ComboBox.Items.AddRange(new object[] {
            resources.GetString("toolStripTM_ComboBox.Items"),
            resources.GetString("toolStripTM_ComboBox.Items1"),
            resources.GetString("toolStripTM_ComboBox.Items2")});
            this.toolStripTM_ComboBox.Name = "toolStripTM_ComboBox";
            this.toolStripTM_ComboBox.SelectedTM = ((BriteMex.Plugin.Rem.Types.TestModality)(TestModality.FreeField));
            resources.ApplyResources(this.toolStripTM_ComboBox, "toolStripTM_ComboBox");
            this.toolStripTM_ComboBox.ToolTipText = StringResources.strTestModality;
            // 
            // toolStripButtonDeviceSelection
            // 
            this.toolStripButtonDeviceSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDeviceSelection, "toolStripButtonDeviceSelection");
            this.toolStripButtonDeviceSelection.Name = "toolStripButtonDeviceSelection";
            this.toolStripButtonDeviceSelection.Tag = ToolStripCommon.ToolStripButtonTypes.deviceSelection;
            // 
            // toolStripButtonEarSelect
            // 
            this.toolStripButtonEarSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEarSelect, "toolStripButtonEarSelect");
            this.toolStripButtonEarSelect.Name = "toolStripButtonEarSelect";
            this.toolStripButtonEarSelect.Tag = ToolStripCommon.ToolStripButtonTypes.measEar;
            this.toolStripButtonEarSelect.ToolTipText = StringResources.strSelectEar;
            // 
            // toolStripButtonViewMode
            // 
            this.toolStripButtonViewMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonViewMode, "toolStripButtonViewMode");
            this.toolStripButtonViewMode.Name = "toolStripButtonViewMode";
            this.toolStripButtonViewMode.Tag = ToolStripCommon.ToolStripButtonTypes.viewMode;
            // 
            // toolStripButtonViewModeScale
            // 
            this.toolStripButtonViewModeScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonViewModeScale, "toolStripButtonViewModeScale");
            this.toolStripButtonViewModeScale.Name = "toolStripButtonViewModeScale";
            this.toolStripButtonViewModeScale.Tag = ToolStripCommon.ToolStripButtonTypes.viewModeScale;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonLeftRight1
            // 
            this.toolStripButtonLeftRight1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonLeftRight1, "toolStripButtonLeftRight1");
            this.toolStripButtonLeftRight1.Name = "toolStripButtonLeftRight1";
            this.toolStripButtonLeftRight1.Tag = ToolStripCommon.ToolStripButtonTypes.leftView;
            // 
            // toolStripButtonBoth
            // 
            this.toolStripButtonBoth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonBoth, "toolStripButtonBoth");
            this.toolStripButtonBoth.Name = "toolStripButtonBoth";
            this.toolStripButtonBoth.Tag = ToolStripCommon.ToolStripButtonTypes.bothView;
            // 
            // toolStripButtonLeftRight2
            // 
            this.toolStripButtonLeftRight2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonLeftRight2, "toolStripButtonLeftRight2");
            this.toolStripButtonLeftRight2.Name = "toolStripButtonLeftRight2";
            this.toolStripButtonLeftRight2.Tag = ToolStripCommon.ToolStripButtonTypes.rightView;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonDelta
            // 
            this.toolStripButtonDelta.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDelta, "toolStripButtonDelta");
            this.toolStripButtonDelta.Name = "toolStripButtonDelta";
            this.toolStripButtonDelta.Tag = ToolStripCommon.ToolStripButtonTypes.delta;
            // 
            // toolStripButtonOntarget
            // 
            this.toolStripButtonOntarget.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOntarget, "toolStripButtonOntarget");
            this.toolStripButtonOntarget.Name = "toolStripButtonOntarget";
            this.toolStripButtonOntarget.Tag = "onTarget";
            // 
            // toolStripButtonOnTopMode
            // 
            this.toolStripButtonOnTopMode.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonOnTopMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOnTopMode, "toolStripButtonOnTopMode");
            this.toolStripButtonOnTopMode.Name = "toolStripButtonOnTopMode";
            this.toolStripButtonOnTopMode.Tag = ToolStripCommon.ToolStripButtonTypes.onTopMode;
            // 
            // toolStripButtonEnableOpenRem
            // 
            this.toolStripButtonEnableOpenRem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEnableOpenRem, "toolStripButtonEnableOpenRem");
            this.toolStripButtonEnableOpenRem.Name = "toolStripButtonEnableOpenRem";
            this.toolStripButtonEnableOpenRem.Tag = "openRem";
            this.toolStripButtonEnableOpenRem.Click += new System.EventHandler(this.toolStripButtonEnableOpenRem_Click);
            // 
            // toolStripButtonSaveData
            // 
            this.toolStripButtonSaveData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSaveData, "toolStripButtonSaveData");
            this.toolStripButtonSaveData.Name = "toolStripButtonSaveData";
            this.toolStripButtonSaveData.Tag = "savedata";
            this.toolStripButtonSaveData.ToolTipText = StringResources.strSaveData;
            this.toolStripButtonSaveData.Click += new System.EventHandler(this.toolStripButtonSaveData_Click);
            // 
            // toolStripButtonRecd
            // 
            this.toolStripButtonRecd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRecd, "toolStripButtonRecd");
            this.toolStripButtonRecd.Name = "toolStripButtonRecd";
            this.toolStripButtonRecd.Tag = ToolStripCommon.ToolStripButtonTypes.recd;
            // 
            // toolStripButtonParkingSensor
            // 
            this.toolStripButtonParkingSensor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonParkingSensor, "toolStripButtonParkingSensor");
            this.toolStripButtonParkingSensor.Name = "toolStripButtonParkingSensor";
            this.toolStripButtonParkingSensor.Tag = "parkingSensor";
            // 
            // RemOnTop
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.viewPanel);
            this.Controls.Add(this.controlPanelPanel);
            this.Controls.Add(this.onTopToolStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemOnTop";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.TopMost = true;
            this.onTopToolStrip.ResumeLayout(false);
            this.onTopToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Panel viewPanel;
        private System.Windows.Forms.Panel controlPanelPanel;
        private ToolStripEx onTopToolStrip;
        private System.Windows.Forms.ToolStripButton toolStripButtonViewMode;
        private System.Windows.Forms.ToolStripButton toolStripButtonViewModeScale;
        private System.Windows.Forms.ToolStripButton toolStripButtonLeftRight1;
        private System.Windows.Forms.ToolStripButton toolStripButtonBoth;
        private System.Windows.Forms.ToolStripButton toolStripButtonLeftRight2;
        private System.Windows.Forms.ToolStripButton toolStripButtonOnTopMode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private TM_ToolStripComboBox toolStripTM_ComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonEarSelect;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelta;
        private System.Windows.Forms.ToolStripButton toolStripButtonEnableOpenRem;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveData;
        private System.Windows.Forms.ToolStripButton toolStripButtonRecd;
        private System.Windows.Forms.ToolStripButton toolStripButtonDeviceSelection;
        private System.Windows.Forms.ToolStripButton toolStripButtonOntarget;
        private System.Windows.Forms.ToolStripButton toolStripButtonParkingSensor;
    }
}
