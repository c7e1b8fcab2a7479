namespace BriteMex.Plugin.Aud.UI
{
	partial class AudiometerPanelSISI
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelSISI));
			this.midUnitLabel = new System.Windows.Forms.Label();
			this.midFreqLabel = new System.Windows.Forms.Label();
			this.patientResponsePanel = new GradientPatientResponsePanel();
			this.btStore = new BriteMex.GuiTools.ButtonNoDlgKeys();
			this.spinUpDownFrq = new SpinUpDown();
			this.patientResponsePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// midUnitLabel
			// 
			this.midUnitLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.midUnitLabel, "midUnitLabel");
			this.midUnitLabel.Name = "midUnitLabel";
			// 
			// midFreqLabel
			// 
			resources.ApplyResources(this.midFreqLabel, "midFreqLabel");
			this.midFreqLabel.BackColor = System.Drawing.Color.Transparent;
			this.midFreqLabel.Name = "midFreqLabel";
			// 
			// patientResponsePanel
			// 
			resources.ApplyResources(this.patientResponsePanel, "patientResponsePanel");
			this.patientResponsePanel.BackColor = System.Drawing.Color.Transparent;
			this.patientResponsePanel.Controls.Add(this.midUnitLabel);
			this.patientResponsePanel.Controls.Add(this.midFreqLabel);
			this.patientResponsePanel.Name = "patientResponsePanel";
			this.patientResponsePanel.PatientResponderSelection = default(BriteMex.Plugin.Aud.PatientResponderSelection);
			// 
			// btStore
			// 
			resources.ApplyResources(this.btStore, "btStore");
			this.btStore.Name = "btStore";
			this.btStore.UseVisualStyleBackColor = true;
			// 
			// spinUpDownFrq
			// 
			this.spinUpDownFrq.ArrowSpacing = 8;
			this.spinUpDownFrq.DecreaseColor = System.Drawing.Color.FromArgb(13, 59, 149);
			this.spinUpDownFrq.IncreaseColor = System.Drawing.Color.FromArgb(13, 59, 149);
			resources.ApplyResources(this.spinUpDownFrq, "spinUpDownFrq");
			this.spinUpDownFrq.Name = "spinUpDownFrq";
			this.spinUpDownFrq.Orentation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// AudiometerPanelSISI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.spinUpDownFrq);
			this.Controls.Add(this.btStore);
			this.Controls.Add(this.patientResponsePanel);
			this.Name = "AudiometerPanelSISI";
			this.Controls.SetChildIndex(this.patientResponsePanel, 0);
			this.Controls.SetChildIndex(this.btStore, 0);
			this.Controls.SetChildIndex(this.spinUpDownFrq, 0);
			this.patientResponsePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label midUnitLabel;
		private System.Windows.Forms.Label midFreqLabel;
		private GradientPatientResponsePanel patientResponsePanel;
		private BriteMex.GuiTools.ButtonNoDlgKeys btStore;
		private SpinUpDown spinUpDownFrq;
	}
}
