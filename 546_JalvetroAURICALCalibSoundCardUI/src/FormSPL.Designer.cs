namespace Jalvetro.AURICALCalibSoundCard.UI
{
    partial class FormSPL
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSPL));
            this.labelSPL = new System.Windows.Forms.Label();
            this.labelUnit = new System.Windows.Forms.Label();
            this.labelTBmic = new System.Windows.Forms.Label();
            this.label_NotAvaliable = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelSPL
            // 
            resources.ApplyResources(this.labelSPL, "labelSPL");
            this.labelSPL.Name = "labelSPL";
            // 
            // labelUnit
            // 
            resources.ApplyResources(this.labelUnit, "labelUnit");
            this.labelUnit.Name = "labelUnit";
            // 
            // labelTBmic
            // 
            resources.ApplyResources(this.labelTBmic, "labelTBmic");
            this.labelTBmic.Name = "labelTBmic";
            // 
            // label_NotAvaliable
            // 
            resources.ApplyResources(this.label_NotAvaliable, "label_NotAvaliable");
            this.label_NotAvaliable.ForeColor = System.Drawing.Color.DarkRed;
            this.label_NotAvaliable.Name = "label_NotAvaliable";
            // 
            // FormSPL
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_NotAvaliable);
            this.Controls.Add(this.labelTBmic);
            this.Controls.Add(this.labelUnit);
            this.Controls.Add(this.labelSPL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FormSPL";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSPL_FormClosed);
            this.Load += new System.EventHandler(this.FormSPL_Load);
            this.Shown += new System.EventHandler(this.FormSPL_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSPL_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Controls
        private System.Windows.Forms.Label labelSPL;
        private System.Windows.Forms.Label labelUnit;
        private System.Windows.Forms.Label labelTBmic;
        private System.Windows.Forms.Label label_NotAvaliable;
        #endregion
    }
}
