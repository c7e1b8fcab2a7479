namespace BriteMex.Plugin.Aud.UI
{
    partial class CompareSelectBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareSelectBox));
            this.CompareGrpBox = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new BriteMex.GuiTools.CheckBoxNoDlgKeys();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.listBox1 = new CompareCheckedListBox();
            this.CompareGrpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // CompareGrpBox
            // 
            this.CompareGrpBox.BackColor = System.Drawing.Color.Transparent;
            this.CompareGrpBox.Controls.Add(this.checkBox1);
            this.CompareGrpBox.Controls.Add(this.comboBox2);
            this.CompareGrpBox.Controls.Add(this.comboBox1);
            this.CompareGrpBox.Controls.Add(this.listBox1);
            resources.ApplyResources(this.CompareGrpBox, "CompareGrpBox");
            this.CompareGrpBox.Name = "CompareGrpBox";
            this.CompareGrpBox.TabStop = false;
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.ExtSelectedIndexChanged);
            // 
            // comboBox2
            // 
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox2, "comboBox2");
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.ExtSelectedIndexChanged);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.ExtSelectedIndexChanged);
            // 
            // listBox1
            // 
            this.listBox1.CheckBoxes = true;
            this.listBox1.HideSelection = true;
            this.listBox1.MultiSelect = false;
            this.listBox1.View = System.Windows.Forms.View.SmallIcon;
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            this.listBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listBox1_ItemCheck);
            // 
            // CompareSelectBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CompareGrpBox);
            this.Name = "CompareSelectBox";
            this.Tag = "CompareSelectCommand";
            this.CompareGrpBox.ResumeLayout(false);
            this.CompareGrpBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox CompareGrpBox;
        private System.Windows.Forms.ComboBox comboBox1;
        private CompareCheckedListBox listBox1;
        private BriteMex.GuiTools.CheckBoxNoDlgKeys checkBox1;
        private System.Windows.Forms.ComboBox comboBox2;
    }
}
