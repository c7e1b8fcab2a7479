namespace BriteMex.Plugin.Aud.UI
{
    partial class AudiometricPropertiesBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometricPropertiesBox));
            this.GroupBoxStenger = new System.Windows.Forms.GroupBox();
            this.buttonAudProperties = new UserViewBoxButton();
            this.GroupBoxStenger.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBoxStenger
            // 
            this.GroupBoxStenger.BackColor = System.Drawing.Color.Transparent;
            this.GroupBoxStenger.Controls.Add(this.buttonAudProperties);
            resources.ApplyResources(this.GroupBoxStenger, "GroupBoxStenger");
            this.GroupBoxStenger.Name = "GroupBoxStenger";
            this.GroupBoxStenger.TabStop = false;
            // 
            // buttonAudProperties
            // 
            resources.ApplyResources(this.buttonAudProperties, "buttonAudProperties");
            this.buttonAudProperties.Name = "buttonAudProperties";
            this.buttonAudProperties.Tag = "AudiometricPropertiesCommand";
            this.buttonAudProperties.UseVisualStyleBackColor = true;
            this.buttonAudProperties.Click += new System.EventHandler(this.buttonAudProperties_Click);
            // 
            // AudiometricPropertiesBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxStenger);
            this.Name = "AudiometricPropertiesBox";
            this.Tag = "";
            this.GroupBoxStenger.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox GroupBoxStenger;
        private UserViewBoxButton buttonAudProperties;
    }
}
