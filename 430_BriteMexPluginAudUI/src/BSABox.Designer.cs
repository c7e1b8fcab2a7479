namespace BriteMex.Plugin.Aud.UI
{
    partial class BSABox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BSABox));
            this.GroupBoxBSA = new System.Windows.Forms.GroupBox();
            this.BSAButton = new UserViewBoxButton();
            this.GroupBoxBSA.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBoxBSA
            // 
            this.GroupBoxBSA.BackColor = System.Drawing.Color.Transparent;
            this.GroupBoxBSA.Controls.Add(this.BSAButton);
            resources.ApplyResources(this.GroupBoxBSA, "GroupBoxBSA");
            this.GroupBoxBSA.Name = "GroupBoxBSA";
            this.GroupBoxBSA.TabStop = false;
            // 
            // BSAButton
            // 
            this.BSAButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.BSAButton, "BSAButton");
            this.BSAButton.Name = "BSAButton";
            this.BSAButton.Tag = "StoreMaskingThresholdCommand";
            this.BSAButton.UseVisualStyleBackColor = true;
            this.BSAButton.Click += new System.EventHandler(this.bsaBoxButton_Click);
            // 
            // BSABox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxBSA);
            this.Name = "BSABox";
            this.Tag = "StoreMaskingThresholdCommand";
            this.GroupBoxBSA.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox GroupBoxBSA;
        private UserViewBoxButton BSAButton;
    }
}
