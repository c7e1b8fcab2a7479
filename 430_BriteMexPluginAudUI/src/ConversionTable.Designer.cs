namespace BriteMex.Plugin.Aud.UI
{
    partial class ConversionTable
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConversionTable));
            this.groupBoxConversionTable = new System.Windows.Forms.GroupBox();
            this.eraTypeReadOnlyLabel = new System.Windows.Forms.Label();
            this.conversionTableReadOnlyLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.audiogramNotEraTypeLabel = new System.Windows.Forms.Label();
            this.groupBoxConversionTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxConversionTable
            // 
            this.groupBoxConversionTable.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxConversionTable.Controls.Add(this.eraTypeReadOnlyLabel);
            this.groupBoxConversionTable.Controls.Add(this.conversionTableReadOnlyLabel);
            this.groupBoxConversionTable.Controls.Add(this.label2);
            this.groupBoxConversionTable.Controls.Add(this.label1);
            this.groupBoxConversionTable.Controls.Add(this.audiogramNotEraTypeLabel);
            resources.ApplyResources(this.groupBoxConversionTable, "groupBoxConversionTable");
            this.groupBoxConversionTable.Name = "groupBoxConversionTable";
            this.groupBoxConversionTable.TabStop = false;
            // 
            // eraTypeReadOnlyLabel
            // 
            resources.ApplyResources(this.eraTypeReadOnlyLabel, "eraTypeReadOnlyLabel");
            this.eraTypeReadOnlyLabel.Name = "eraTypeReadOnlyLabel";
            // 
            // conversionTableReadOnlyLabel
            // 
            resources.ApplyResources(this.conversionTableReadOnlyLabel, "conversionTableReadOnlyLabel");
            this.conversionTableReadOnlyLabel.Name = "conversionTableReadOnlyLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // audiogramNotEraTypeLabel
            // 
            resources.ApplyResources(this.audiogramNotEraTypeLabel, "audiogramNotEraTypeLabel");
            this.audiogramNotEraTypeLabel.Name = "audiogramNotEraTypeLabel";
            // 
            // ConversionTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxConversionTable);
            this.Name = "ConversionTable";
            this.groupBoxConversionTable.ResumeLayout(false);
            this.groupBoxConversionTable.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxConversionTable;
        private System.Windows.Forms.Label eraTypeReadOnlyLabel;
        private System.Windows.Forms.Label conversionTableReadOnlyLabel;
        private System.Windows.Forms.Label audiogramNotEraTypeLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
