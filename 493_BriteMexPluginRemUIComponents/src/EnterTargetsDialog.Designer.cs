namespace BriteMex.Plugin.Rem.UI.Components
{
    partial class EnterTargetsDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterTargetsDialog));
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.targetCurveTypeComboBox = new System.Windows.Forms.ComboBox();
            this.DisplayInfoLabel = new System.Windows.Forms.Label();
            this.targetCurveTypeLabel = new System.Windows.Forms.Label();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.Panel2);
            this.mainPanel.Controls.Add(this.Panel1);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // Panel2
            // 
            resources.ApplyResources(this.Panel2, "Panel2");
            this.Panel2.Name = "Panel2";
            // 
            // Panel1
            // 
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // targetCurveTypeComboBox
            // 
            resources.ApplyResources(this.targetCurveTypeComboBox, "targetCurveTypeComboBox");
            this.targetCurveTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.targetCurveTypeComboBox.FormattingEnabled = true;
            this.targetCurveTypeComboBox.Name = "targetCurveTypeComboBox";
            // 
            // DisplayInfoLabel
            // 
            resources.ApplyResources(this.DisplayInfoLabel, "DisplayInfoLabel");
            this.DisplayInfoLabel.Name = "DisplayInfoLabel";
            // 
            // targetCurveTypeLabel
            // 
            resources.ApplyResources(this.targetCurveTypeLabel, "targetCurveTypeLabel");
            this.targetCurveTypeLabel.Name = "targetCurveTypeLabel";
            // 
            // EnterTargetsDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.targetCurveTypeLabel);
            this.Controls.Add(this.DisplayInfoLabel);
            this.Controls.Add(this.targetCurveTypeComboBox);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterTargetsDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.EnterTargetsDialog_Shown);
            this.mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel Panel2;
        private System.Windows.Forms.Panel Panel1;
        private System.Windows.Forms.ComboBox targetCurveTypeComboBox;
        private System.Windows.Forms.Label DisplayInfoLabel;
        private System.Windows.Forms.Label targetCurveTypeLabel;
    }
}
