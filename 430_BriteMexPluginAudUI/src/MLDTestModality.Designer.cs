namespace BriteMex.Plugin.Aud.UI {
    partial class MLDTestModality {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private BriteMex.Plugin.Aud.UI.WpfHost<BriteMex.Plugin.Aud.UI.AudiometerPanelWpf> containsAudiometerPanel;
        private System.Windows.Forms.Panel mldViewPanel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.containsAudiometerPanel = new BriteMex.Plugin.Aud.UI.WpfHost<BriteMex.Plugin.Aud.UI.AudiometerPanelWpf>();
            this.mldViewPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // containsAudiometerPanel
            // 
            this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this.containsAudiometerPanel.Name = "containsAudiometerPanel";
            this.containsAudiometerPanel.Size = new System.Drawing.Size(764, 100);
            this.containsAudiometerPanel.TabIndex = 0;
            // 
            // mldViewPanel
            // 
            this.mldViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mldViewPanel.Location = new System.Drawing.Point(0, 100);
            this.mldViewPanel.Name = "mldViewPanel";
            this.mldViewPanel.Size = new System.Drawing.Size(764, 440);
            this.mldViewPanel.TabIndex = 2;
            this.mldViewPanel.TabStop = true;
            // 
            // MLDTestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.mldViewPanel);
            this.Controls.Add(containsAudiometerPanel);
            this.Name = "MLDTestModality";
            this.Size = new System.Drawing.Size(479, 285);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
