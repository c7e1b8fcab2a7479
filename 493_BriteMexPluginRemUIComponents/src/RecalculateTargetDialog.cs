/*
 * Dialog that asks how to handle a target recalculation: save and recalculate, recalculate only,
 * or cancel, with cancel checked at start. The OK handler turns the checked radio button into the
 * form's DialogResult (Yes, No or Cancel) for the caller to read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.UI.ComponentTools;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// Summary description for recalculateTargetDialog.
	/// </summary>
	public class RecalculateTargetDialog : BriteMex.MeasureControl.MeasureForm
	{
		private System.Windows.Forms.RadioButton cancelRadioButton;
		private System.Windows.Forms.Label dialogTextLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton saveAndRecalculateRadioButton;
		private System.Windows.Forms.RadioButton recalculateRadioButton;

		public RecalculateTargetDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecalculateTargetDialog));
			this.saveAndRecalculateRadioButton = new System.Windows.Forms.RadioButton();
			this.recalculateRadioButton = new System.Windows.Forms.RadioButton();
			this.cancelRadioButton = new System.Windows.Forms.RadioButton();
			this.dialogTextLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// saveAndRecalculateRadioButton
			// 
			resources.ApplyResources(this.saveAndRecalculateRadioButton, "saveAndRecalculateRadioButton");
			this.saveAndRecalculateRadioButton.Name = "saveAndRecalculateRadioButton";
			this.saveAndRecalculateRadioButton.Tag = "";
			// 
			// recalculateRadioButton
			// 
			resources.ApplyResources(this.recalculateRadioButton, "recalculateRadioButton");
			this.recalculateRadioButton.Name = "recalculateRadioButton";
			// 
			// cancelRadioButton
			// 
			resources.ApplyResources(this.cancelRadioButton, "cancelRadioButton");
			this.cancelRadioButton.Checked = true;
			this.cancelRadioButton.Name = "cancelRadioButton";
			this.cancelRadioButton.TabStop = true;
			// 
			// dialogTextLabel
			// 
			resources.ApplyResources(this.dialogTextLabel, "dialogTextLabel");
			this.dialogTextLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.dialogTextLabel.Name = "dialogTextLabel";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// RecalculateTargetDialog
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.dialogTextLabel);
			this.Controls.Add(this.cancelRadioButton);
			this.Controls.Add(this.recalculateRadioButton);
			this.Controls.Add(this.saveAndRecalculateRadioButton);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RecalculateTargetDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Button Events

		/// <summary>
		/// okButton has no DialogResult of its own in InitializeComponent, so this handler supplies
		/// it. Setting DialogResult here closes a modal dialog and tells the caller which option
		/// was chosen.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			
			if (this.saveAndRecalculateRadioButton.Checked)
			{
				DialogResult = DialogResult.Yes;
			}
			
			if (this.recalculateRadioButton.Checked)
			{
				DialogResult = DialogResult.No;
			}
			
			if (this.cancelRadioButton.Checked)
			{
				DialogResult = DialogResult.Cancel;
			}
		}
		#endregion
	}
}
