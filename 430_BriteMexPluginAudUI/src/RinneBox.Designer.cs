namespace BriteMex.Plugin.Aud.UI
{
    partial class RinneBox
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RinneBox));
            this.RightLabel = new System.Windows.Forms.Label();
            this.LeftLabel = new System.Windows.Forms.Label();
            this.rinneButtonR = new BriteMex.Plugin.Aud.UI.UserViewBoxButton();
            this.rinneButtonL = new BriteMex.Plugin.Aud.UI.UserViewBoxButton();
            this.GroupBoxRinne = new System.Windows.Forms.GroupBox();
            this.GroupBoxRinne.SuspendLayout();
            this.SuspendLayout();
            // 
            // RightLabel
            //
            resources.ApplyResources(this.RightLabel, "RightLabel");
            this.RightLabel.BackColor = System.Drawing.Color.Transparent;
            this.RightLabel.ForeColor = System.Drawing.Color.Red;
            this.RightLabel.Name = "RightLabel";
            // 
            // LeftLabel
            //
            resources.ApplyResources(this.LeftLabel, "LeftLabel");
            this.LeftLabel.BackColor = System.Drawing.Color.Transparent;
            this.LeftLabel.ForeColor = System.Drawing.Color.Blue;
            this.LeftLabel.Name = "LeftLabel";
            // 
            // rinneButtonR
            //
            this.rinneButtonR.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.rinneButtonR, "rinneButtonR");
            this.rinneButtonR.Name = "rinneButtonR";
            this.rinneButtonR.Tag = "RinneCommandR";
            this.rinneButtonR.UseVisualStyleBackColor = true;
            this.rinneButtonR.MouseLeave += new System.EventHandler(this.onMouseLeaving);
            this.rinneButtonR.Click += new System.EventHandler(this.rinneButtonR_Click);
            this.rinneButtonR.MouseEnter += new System.EventHandler(this.onMouseEntering);
            // 
            // rinneButtonL
            //
            this.rinneButtonL.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.rinneButtonL, "rinneButtonL");
            this.rinneButtonL.Name = "rinneButtonL";
            this.rinneButtonL.Tag = "RinneCommandL";
            this.rinneButtonL.UseVisualStyleBackColor = true;
            this.rinneButtonL.MouseLeave += new System.EventHandler(this.onMouseLeaving);
            this.rinneButtonL.Click += new System.EventHandler(this.rinneButtonL_Click);
            this.rinneButtonL.MouseEnter += new System.EventHandler(this.onMouseEntering);
            // 
            // GroupBoxRinne
            //
            this.GroupBoxRinne.BackColor = System.Drawing.Color.Transparent;
            this.GroupBoxRinne.Controls.Add(this.rinneButtonL);
            this.GroupBoxRinne.Controls.Add(this.rinneButtonR);
            this.GroupBoxRinne.Controls.Add(this.LeftLabel);
            this.GroupBoxRinne.Controls.Add(this.RightLabel);
            resources.ApplyResources(this.GroupBoxRinne, "GroupBoxRinne");
            this.GroupBoxRinne.Name = "GroupBoxRinne";
            this.GroupBoxRinne.TabStop = false;
            // 
            // RinneBox
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GroupBoxRinne);
            this.Name = "RinneBox";
            this.Tag = "RinneCommand";
            this.GroupBoxRinne.ResumeLayout(false);
            this.GroupBoxRinne.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label RightLabel;
        private System.Windows.Forms.Label LeftLabel;
        private UserViewBoxButton rinneButtonR;
        private UserViewBoxButton rinneButtonL;
        private System.Windows.Forms.GroupBox GroupBoxRinne;
    }
}
