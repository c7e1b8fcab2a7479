namespace BriteMex.Plugin.Aud.UI
{
    partial class SISIPlayerPanel
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SISIPlayerPanel));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.thePanel = new PaintedPanelBorder();
            this.totalCountLabel = new System.Windows.Forms.Label();
            this.stopButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.startButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.resetCountButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.countCorrectsButton = new BriteMex.GuiTools.ButtonNoDlgKeys();
            this.scoreLabel = new System.Windows.Forms.Label();
            this.thePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "sound.bmp");
            this.imageList1.Images.SetKeyName(1, "AudioCd.bmp");
            this.imageList1.Images.SetKeyName(2, "OpenFolder.bmp");
            // 
            // thePanel
            // 
            this.thePanel.BackColor = System.Drawing.Color.Transparent;
            this.thePanel.Controls.Add(this.totalCountLabel);
            this.thePanel.Controls.Add(this.stopButton);
            this.thePanel.Controls.Add(this.startButton);
            this.thePanel.Controls.Add(this.resetCountButton);
            this.thePanel.Controls.Add(this.countCorrectsButton);
            this.thePanel.Controls.Add(this.scoreLabel);
            resources.ApplyResources(this.thePanel, "thePanel");
            this.thePanel.Name = "thePanel";
            // 
            // totalCountLabel
            // 
            resources.ApplyResources(this.totalCountLabel, "totalCountLabel");
            this.totalCountLabel.Name = "totalCountLabel";
            // 
            // stopButton
            // 
            resources.ApplyResources(this.stopButton, "stopButton");
            this.stopButton.Name = "stopButton";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // resetCountButton
            // 
            resources.ApplyResources(this.resetCountButton, "resetCountButton");
            this.resetCountButton.Name = "resetCountButton";
            this.resetCountButton.UseVisualStyleBackColor = true;
            this.resetCountButton.Click += new System.EventHandler(this.CounterReset_Command);
            // 
            // countCorrectsButton
            // 
            resources.ApplyResources(this.countCorrectsButton, "countCorrectsButton");
            this.countCorrectsButton.Name = "countCorrectsButton";
            this.countCorrectsButton.UseVisualStyleBackColor = true;
            this.countCorrectsButton.Click += new System.EventHandler(this.CounterUp_Command);
            // 
            // scoreLabel
            // 
            resources.ApplyResources(this.scoreLabel, "scoreLabel");
            this.scoreLabel.Name = "scoreLabel";
            // 
            // SISIPlayerPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.thePanel);
            this.Name = "SISIPlayerPanel";
            this.thePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private PaintedPanelBorder thePanel;
        private BriteMex.GuiTools.ButtonNoDlgKeys stopButton;
        private BriteMex.GuiTools.ButtonNoDlgKeys startButton;
        private BriteMex.GuiTools.ButtonNoDlgKeys resetCountButton;
        private BriteMex.GuiTools.ButtonNoDlgKeys countCorrectsButton;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label totalCountLabel;
        private System.Windows.Forms.Label scoreLabel;
    }
}
