namespace BriteMex.Plugin.Aud.UI
{
    partial class ReliabilityBox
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReliabilityBox));
            this.GroupBoxReliability = new System.Windows.Forms.GroupBox();
            this.ReliabilityButton = new BriteMex.Plugin.Aud.UI.UserViewBoxButton();
            this.GroupBoxReliability.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBoxReliability
            //
            this.GroupBoxReliability.BackColor = System.Drawing.Color.Transparent;
            this.GroupBoxReliability.Controls.Add(this.ReliabilityButton);
            resources.ApplyResources(this.GroupBoxReliability, "GroupBoxReliability");
            this.GroupBoxReliability.Name = "GroupBoxReliability";
            this.GroupBoxReliability.TabStop = false;
            // 
            // ReliabilityButton
            //
            this.ReliabilityButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.ReliabilityButton, "ReliabilityButton");
            this.ReliabilityButton.Name = "ReliabilityButton";
            this.ReliabilityButton.Tag = StringResource.NoSignal;
            this.ReliabilityButton.UseVisualStyleBackColor = true;
            this.ReliabilityButton.MouseLeave += new System.EventHandler(this.onMouseLeaving);
            this.ReliabilityButton.Click += new System.EventHandler(this.reliabilityButton_Click);
            this.ReliabilityButton.MouseEnter += new System.EventHandler(this.onMouseEntering);
            // 
            // ReliabilityBox
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxReliability);
            this.Name = "ReliabilityBox";
            this.Tag = "ReliabilityCommand";
            this.GroupBoxReliability.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox GroupBoxReliability;
        private UserViewBoxButton ReliabilityButton;
    }
}
