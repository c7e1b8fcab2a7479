namespace BriteMex.Plugin.Aud.UI
{
    partial class SISIValue
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelLevelAndScore;
        private System.Windows.Forms.Label scoreLabel;
        private System.Windows.Forms.Label levelLabel;
        private System.Windows.Forms.Label freqLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLevelAndScore = new System.Windows.Forms.Panel();
            this.scoreLabel = new System.Windows.Forms.Label();
            this.levelLabel = new System.Windows.Forms.Label();
            this.freqLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelLevelAndScore.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLevelAndScore
            // 
            this.panelLevelAndScore.BackColor = System.Drawing.Color.White;
            this.panelLevelAndScore.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLevelAndScore.Controls.Add(this.scoreLabel);
            this.panelLevelAndScore.Controls.Add(this.levelLabel);
            this.panelLevelAndScore.Location = new System.Drawing.Point(56, 5);
            this.panelLevelAndScore.Margin = new System.Windows.Forms.Padding(10, 5, 3, 3);
            this.panelLevelAndScore.Name = "panelLevelAndScore";
            this.panelLevelAndScore.Size = new System.Drawing.Size(111, 21);
            this.panelLevelAndScore.TabIndex = 0;
            // 
            // scoreLabel
            // 
            this.scoreLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.scoreLabel.Location = new System.Drawing.Point(56, 3);
            this.scoreLabel.Name = "scoreLabel";
            this.scoreLabel.Size = new System.Drawing.Size(50, 13);
            this.scoreLabel.TabIndex = 1;
            this.scoreLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // levelLabel
            // 
            this.levelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.levelLabel.Location = new System.Drawing.Point(15, 3);
            this.levelLabel.Name = "levelLabel";
            this.levelLabel.Size = new System.Drawing.Size(34, 13);
            this.levelLabel.TabIndex = 0;
            this.levelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // freqLabel
            // 
            this.freqLabel.AutoSize = true;
            this.freqLabel.Location = new System.Drawing.Point(9, 9);
            this.freqLabel.Margin = new System.Windows.Forms.Padding(9, 9, 3, 0);
            this.freqLabel.MinimumSize = new System.Drawing.Size(34, 13);
            this.freqLabel.Name = "freqLabel";
            this.freqLabel.Size = new System.Drawing.Size(34, 13);
            this.freqLabel.TabIndex = 1;
            this.freqLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.freqLabel);
            this.flowLayoutPanel1.Controls.Add(this.panelLevelAndScore);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(190, 30);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // dliValue
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "sisiValue";
            this.Size = new System.Drawing.Size(190, 30);
            this.panelLevelAndScore.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
