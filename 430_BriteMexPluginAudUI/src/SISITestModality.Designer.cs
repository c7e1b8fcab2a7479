namespace BriteMex.Plugin.Aud.UI
{
    partial class SISITestModality
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.containsAudiometerPanel = new BriteMex.Plugin.Aud.UI.WpfHost<BriteMex.Plugin.Aud.UI.AudiometerPanelWpf>();
            this.sisiViewPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // containsAudiometerPanel
            //
            this.containsAudiometerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.containsAudiometerPanel.Location = new System.Drawing.Point(0, 0);
            this.containsAudiometerPanel.Name = "containsAudiometerPanel";
            this.containsAudiometerPanel.Size = new System.Drawing.Size(764, 100);
            this.containsAudiometerPanel.TabIndex = 1;
            // 
            // sisiViewPanel
            // 
            this.sisiViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sisiViewPanel.Location = new System.Drawing.Point(0, 100);
            this.sisiViewPanel.Name = "sisiViewPanel";
            this.sisiViewPanel.Size = new System.Drawing.Size(764, 440);
            this.sisiViewPanel.TabIndex = 2;
            this.sisiViewPanel.TabStop = true;
            // 
            // SISITestModality
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.sisiViewPanel);
            this.Controls.Add(this.containsAudiometerPanel);
            this.Name = "SISITestModality";
            this.Size = new System.Drawing.Size(495, 301);
            this.ResumeLayout(false);

        }

        #endregion

        private WpfHost<AudiometerPanelWpf> containsAudiometerPanel;
        private System.Windows.Forms.Panel sisiViewPanel;
    }
}
