namespace BriteMex.Plugin.Aud.UI
{
	partial class AudiometerPanelSpeech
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudiometerPanelSpeech));
			this.patientResponsePanel = new GradientPatientResponsePanel();
			this.speechStatusLabel = new System.Windows.Forms.Label();
			this.rightVUMeter = new VUMeterControlHorizontal();
			this.leftVUMeter = new VUMeterControlHorizontal();
			this.buttonStore = new BriteMex.GuiTools.ButtonNoDlgKeys();
			this.buttonMask = new BriteMex.GuiTools.ButtonNoDlgKeys();
			this.buttonStim = new BriteMex.GuiTools.ButtonNoDlgKeys();
			this.patientResponsePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// patientResponsePanel
			// 
			this.patientResponsePanel.BackColor = System.Drawing.Color.Transparent;
			this.patientResponsePanel.Controls.Add(this.speechStatusLabel);
			resources.ApplyResources(this.patientResponsePanel, "patientResponsePanel");
			this.patientResponsePanel.Name = "patientResponsePanel";
			this.patientResponsePanel.PatientResponderSelection = default(BriteMex.Plugin.Aud.PatientResponderSelection);
			// 
			// speechStatusLabel
			// 
			this.speechStatusLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.speechStatusLabel, "speechStatusLabel");
			this.speechStatusLabel.Name = "speechStatusLabel";
			// 
			// rightVUMeter
			// 
			resources.ApplyResources(this.rightVUMeter, "rightVUMeter");
			this.rightVUMeter.Maximum = 3F;
			this.rightVUMeter.Minimum = -20F;
			this.rightVUMeter.Name = "rightVUMeter";
			this.rightVUMeter.Value = -40F;
			// 
			// leftVUMeter
			// 
			resources.ApplyResources(this.leftVUMeter, "leftVUMeter");
			this.leftVUMeter.Maximum = 3F;
			this.leftVUMeter.Minimum = -20F;
			this.leftVUMeter.Name = "leftVUMeter";
			this.leftVUMeter.Value = -40F;
			// 
			// buttonStore
			// 
			resources.ApplyResources(this.buttonStore, "buttonStore");
			this.buttonStore.Name = "buttonStore";
			this.buttonStore.UseVisualStyleBackColor = true;
			// 
			// buttonMask
			// 
			resources.ApplyResources(this.buttonMask, "buttonMask");
			this.buttonMask.Name = "buttonMask";
			this.buttonMask.UseVisualStyleBackColor = true;
			// 
			// buttonStim
			// 
			resources.ApplyResources(this.buttonStim, "buttonStim");
			this.buttonStim.Name = "buttonStim";
			this.buttonStim.UseVisualStyleBackColor = true;
			// 
			// AudiometerPanelSpeech
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.buttonStim);
			this.Controls.Add(this.buttonMask);
			this.Controls.Add(this.buttonStore);
			this.Controls.Add(this.leftVUMeter);
			this.Controls.Add(this.rightVUMeter);
			this.Controls.Add(this.patientResponsePanel);
			this.Name = "AudiometerPanelSpeech";
			this.Controls.SetChildIndex(this.patientResponsePanel, 0);
			this.Controls.SetChildIndex(this.rightVUMeter, 0);
			this.Controls.SetChildIndex(this.leftVUMeter, 0);
			this.Controls.SetChildIndex(this.buttonStore, 0);
			this.Controls.SetChildIndex(this.buttonMask, 0);
			this.Controls.SetChildIndex(this.buttonStim, 0);
			this.patientResponsePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private GradientPatientResponsePanel patientResponsePanel;
		private System.Windows.Forms.Label speechStatusLabel;
		private VUMeterControlHorizontal rightVUMeter;
		private VUMeterControlHorizontal leftVUMeter;
		private BriteMex.GuiTools.ButtonNoDlgKeys buttonStore;
		private BriteMex.GuiTools.ButtonNoDlgKeys buttonMask;
		private BriteMex.GuiTools.ButtonNoDlgKeys buttonStim;
	}
}
