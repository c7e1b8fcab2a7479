namespace BriteMex.Plugin.Aud.UI
{
    partial class OverlaysBox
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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverlaysBox));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxSpeechLetters = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.checkBoxSpeechBanana = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.checkBoxUnusableArea = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.checkBoxSeverity = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.checkBoxPictures = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.checkBoxSpeechLetters);
            this.groupBox1.Controls.Add(this.checkBoxSpeechBanana);
            this.groupBox1.Controls.Add(this.checkBoxUnusableArea);
            this.groupBox1.Controls.Add(this.checkBoxSeverity);
            this.groupBox1.Controls.Add(this.checkBoxPictures);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxSpeechLetters
            // 
            resources.ApplyResources(this.checkBoxSpeechLetters, "checkBoxSpeechLetters");
            this.checkBoxSpeechLetters.Name = "checkBoxSpeechLetters";
            this.checkBoxSpeechLetters.UseVisualStyleBackColor = true;
            this.checkBoxSpeechLetters.CheckedChanged += new System.EventHandler(this.checkBoxSpeechLetters_CheckedChanged);
            // 
            // checkBoxSpeechBanana
            // 
            resources.ApplyResources(this.checkBoxSpeechBanana, "checkBoxSpeechBanana");
            this.checkBoxSpeechBanana.Name = "checkBoxSpeechBanana";
            this.checkBoxSpeechBanana.UseVisualStyleBackColor = true;
            this.checkBoxSpeechBanana.CheckedChanged += new System.EventHandler(this.checkBoxSpeechBanana_CheckedChanged);
            // 
            // checkBoxUnusableArea
            // 
            resources.ApplyResources(this.checkBoxUnusableArea, "checkBoxUnusableArea");
            this.checkBoxUnusableArea.Name = "checkBoxUnusableArea";
            this.checkBoxUnusableArea.UseVisualStyleBackColor = true;
            this.checkBoxUnusableArea.CheckedChanged += new System.EventHandler(this.checkBoxUnusableArea_CheckedChanged);
            // 
            // checkBoxSeverity
            // 
            resources.ApplyResources(this.checkBoxSeverity, "checkBoxSeverity");
            this.checkBoxSeverity.Name = "checkBoxSeverity";
            this.checkBoxSeverity.UseVisualStyleBackColor = true;
            this.checkBoxSeverity.CheckedChanged += new System.EventHandler(this.checkBoxSeverity_CheckedChanged);
            // 
            // checkBoxPictures
            // 
            resources.ApplyResources(this.checkBoxPictures, "checkBoxPictures");
            this.checkBoxPictures.Name = "checkBoxPictures";
            this.checkBoxPictures.UseVisualStyleBackColor = true;
            this.checkBoxPictures.CheckedChanged += new System.EventHandler(this.checkBoxPictures_CheckedChanged);
            // 
            // OverlaysBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "OverlaysBox";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBoxSpeechLetters;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBoxSpeechBanana;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBoxUnusableArea;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBoxSeverity;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBoxPictures;

    }
}
