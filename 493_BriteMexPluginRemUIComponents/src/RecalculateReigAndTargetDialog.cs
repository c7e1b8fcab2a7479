/*
 * Asks the user whether to recalculate, to save and recalculate, or to cancel, and returns the
 * choice as the form's DialogResult. Cancel is preselected, so pressing Enter right away through
 * AcceptButton returns Cancel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// Form that shows you a dialog.
	/// You have the chose between
	///    - recalculate OpenRem
	///    - recalculate OpenRem and save it
	///    - Cancel
	/// </summary>
    public class RecalculateReigAndTargetDialog : MeasureForm
	{

		#region Data Members

#pragma warning disable 1591
		private RadioButton cancelRadioButton;
		private Label dialogTextLabel;
		private Button okButton;
		private PictureBox pictureBox1;
		private RadioButton saveAndRecalculateRadioButton;
		private RadioButton recalculateRadioButton;
#pragma warning restore 1591

        #endregion

        #region Construct'n'Destruct 

		/// <summary>
		/// Constructor
		/// </summary>
		public RecalculateReigAndTargetDialog()
		{
			InitializeComponent();
		}

        #endregion

		#region Windows Form Designer generated code

        void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecalculateReigAndTargetDialog));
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
			// RecalculateReigAndTargetDialog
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
			this.Name = "RecalculateReigAndTargetDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The radio buttons share one container, so only one is checked and only one branch
			// applies. Save and recalculate gives Yes, recalculate gives No and cancel gives
			// Cancel. Setting DialogResult closes a form shown with ShowDialog.
			if(this.saveAndRecalculateRadioButton.Checked)
				DialogResult = DialogResult.Yes;
			if(this.recalculateRadioButton.Checked)
				DialogResult = DialogResult.No;
			if(this.cancelRadioButton.Checked)
				DialogResult = DialogResult.Cancel;
		}   
	}
}
