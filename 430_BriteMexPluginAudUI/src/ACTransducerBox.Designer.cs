namespace BriteMex.Plugin.Aud.UI
{
    partial class ACTransducerBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ACTransducerBox));
            this.GroupBoxACTransducer = new System.Windows.Forms.GroupBox();
            this.labelACTransducer = new System.Windows.Forms.Label();
            this.GroupBoxACTransducer.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBoxACTransducer
            // 
            this.GroupBoxACTransducer.BackColor = System.Drawing.Color.Transparent;
            this.GroupBoxACTransducer.Controls.Add(this.labelACTransducer);
            resources.ApplyResources(this.GroupBoxACTransducer, "GroupBoxACTransducer");
            this.GroupBoxACTransducer.Name = "GroupBoxACTransducer";
            this.GroupBoxACTransducer.TabStop = false;
            // 
            // labelACTransducer
            // 
            resources.ApplyResources(this.labelACTransducer, "labelACTransducer");
            this.labelACTransducer.Name = "labelACTransducer";
            // 
            // ACTransducerBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxACTransducer);
            this.Name = "ACTransducerBox";
            this.Tag = "ToggleACTransducerCommand";
            this.GroupBoxACTransducer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox GroupBoxACTransducer;
        private System.Windows.Forms.Label labelACTransducer;
    }
}
