namespace BriteMex.Plugin.Rem.UI.Components
{
    partial class FittingDetailsControlBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlBase));
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelGender = new System.Windows.Forms.Label();
            this.comboBoxGender = new System.Windows.Forms.ComboBox();
            this.labelTargetRule = new System.Windows.Forms.Label();
            this.comboBoxCouplerType = new System.Windows.Forms.ComboBox();
            this.labelCouplerType = new System.Windows.Forms.Label();
            this.labelAppliedRecd = new System.Windows.Forms.Label();
            this.labelAppliedReug = new System.Windows.Forms.Label();
            this.labelFittingMode = new System.Windows.Forms.Label();
            this.comboBoxFittingMode = new System.Windows.Forms.ComboBox();
            this.comboBoxAppliedRecd = new System.Windows.Forms.ComboBox();
            this.comboBoxTargetRule = new System.Windows.Forms.ComboBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.comboBoxAppliedReug = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelGender);
            this.panel1.Controls.Add(this.comboBoxGender);
            this.panel1.Controls.Add(this.labelTargetRule);
            this.panel1.Controls.Add(this.comboBoxCouplerType);
            this.panel1.Controls.Add(this.labelCouplerType);
            this.panel1.Controls.Add(this.labelAppliedRecd);
            this.panel1.Controls.Add(this.labelAppliedReug);
            this.panel1.Controls.Add(this.labelFittingMode);
            this.panel1.Controls.Add(this.comboBoxFittingMode);
            this.panel1.Controls.Add(this.comboBoxAppliedRecd);
            this.panel1.Controls.Add(this.comboBoxTargetRule);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.comboBoxAppliedReug);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelGender
            // 
            resources.ApplyResources(this.labelGender, "labelGender");
            this.labelGender.Name = "labelGender";
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGender.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxGender, "comboBoxGender");
            this.comboBoxGender.Name = "comboBoxGender";
            // 
            // labelTargetRule
            // 
            resources.ApplyResources(this.labelTargetRule, "labelTargetRule");
            this.labelTargetRule.Name = "labelTargetRule";
            // 
            // comboBoxCouplerType
            // 
            this.comboBoxCouplerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxCouplerType, "comboBoxCouplerType");
            this.comboBoxCouplerType.FormattingEnabled = true;
            this.comboBoxCouplerType.Name = "comboBoxCouplerType";
            // 
            // labelCouplerType
            // 
            resources.ApplyResources(this.labelCouplerType, "labelCouplerType");
            this.labelCouplerType.Name = "labelCouplerType";
            // 
            // labelAppliedRecd
            // 
            resources.ApplyResources(this.labelAppliedRecd, "labelAppliedRecd");
            this.labelAppliedRecd.Name = "labelAppliedRecd";
            // 
            // labelAppliedReug
            // 
            resources.ApplyResources(this.labelAppliedReug, "labelAppliedReug");
            this.labelAppliedReug.Name = "labelAppliedReug";
            // 
            // labelFittingMode
            // 
            resources.ApplyResources(this.labelFittingMode, "labelFittingMode");
            this.labelFittingMode.Name = "labelFittingMode";
            // 
            // comboBoxFittingMode
            // 
            this.comboBoxFittingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFittingMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxFittingMode, "comboBoxFittingMode");
            this.comboBoxFittingMode.Name = "comboBoxFittingMode";
            // 
            // comboBoxAppliedRecd
            // 
            this.comboBoxAppliedRecd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppliedRecd.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAppliedRecd, "comboBoxAppliedRecd");
            this.comboBoxAppliedRecd.Name = "comboBoxAppliedRecd";
            // 
            // comboBoxTargetRule
            // 
            this.comboBoxTargetRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxTargetRule, "comboBoxTargetRule");
            this.comboBoxTargetRule.Name = "comboBoxTargetRule";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // comboBoxAppliedReug
            // 
            this.comboBoxAppliedReug.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppliedReug.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAppliedReug, "comboBoxAppliedReug");
            this.comboBoxAppliedReug.Name = "comboBoxAppliedReug";
            // 
            // FittingDetailsControlBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FittingDetailsControlBase";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        protected System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelTargetRule;
        protected System.Windows.Forms.ComboBox comboBoxTargetRule;
        private System.Windows.Forms.Label labelFittingMode;
        public System.Windows.Forms.ComboBox comboBoxAppliedReug;
        private System.Windows.Forms.Label labelAppliedReug;
        private System.Windows.Forms.Label labelAppliedRecd;
        private System.Windows.Forms.ComboBox comboBoxFittingMode;
        public System.Windows.Forms.ComboBox comboBoxAppliedRecd;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.ComboBox comboBoxCouplerType;
        private System.Windows.Forms.Label labelCouplerType;
        private System.Windows.Forms.Label labelGender;
        private System.Windows.Forms.ComboBox comboBoxGender;
    }
}
