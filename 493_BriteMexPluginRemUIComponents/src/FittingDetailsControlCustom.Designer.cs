namespace BriteMex.Plugin.Rem.UI.Components
{
    partial class FittingDetailsControlCustom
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlCustom));
            this.comboBoxAmplification = new System.Windows.Forms.ComboBox();
            this.labelAmplification = new System.Windows.Forms.Label();
            this.comboBoxVenting = new System.Windows.Forms.ComboBox();
            this.labelVenting = new System.Windows.Forms.Label();
            this.comboBoxUseBoneConduction = new System.Windows.Forms.ComboBox();
            this.labelUseBoneConduction = new System.Windows.Forms.Label();
            this.comboBoxTransducer = new System.Windows.Forms.ComboBox();
            this.labelTransducer = new System.Windows.Forms.Label();
            this.comboBoxHiType = new System.Windows.Forms.ComboBox();
            this.labelHiType = new System.Windows.Forms.Label();
            this.comboBoxClientType = new System.Windows.Forms.ComboBox();
            this.labelClientType = new System.Windows.Forms.Label();
            this.labelReugOrientation = new System.Windows.Forms.Label();
            this.comboBoxCoupler = new System.Windows.Forms.ComboBox();
            this.labelCoupler = new System.Windows.Forms.Label();
            this.comboBoxCompressionType = new System.Windows.Forms.ComboBox();
            this.labelCompressionType = new System.Windows.Forms.Label();
            this.comboBoxAppliedRedd = new System.Windows.Forms.ComboBox();
            this.labelAppliedRedd = new System.Windows.Forms.Label();
            this.comboBoxNumberOfChannels = new System.Windows.Forms.ComboBox();
            this.labelNumberOfChannels = new System.Windows.Forms.Label();
            this.comboBoxProgramType = new System.Windows.Forms.ComboBox();
            this.labelProgramType = new System.Windows.Forms.Label();
            this.comboBoxReugOrientation = new System.Windows.Forms.ComboBox();
            this.dateTimePickerBirthDate = new System.Windows.Forms.DateTimePicker();
            this.labelDateOfBirth = new System.Windows.Forms.Label();
            this.labelAbrNote = new System.Windows.Forms.Label();
            this.comboBoxEarpiece = new System.Windows.Forms.ComboBox();
            this.labelEarpiece = new System.Windows.Forms.Label();
            this.buttonDebugSaveState = new System.Windows.Forms.Button();
            this.comboBoxAppliedUcl = new System.Windows.Forms.ComboBox();
            this.labelAppliedUcl = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboBoxAppliedUcl);
            this.panel1.Controls.Add(this.labelAppliedUcl);
            this.panel1.Controls.Add(this.buttonDebugSaveState);
            this.panel1.Controls.Add(this.labelEarpiece);
            this.panel1.Controls.Add(this.comboBoxEarpiece);
            this.panel1.Controls.Add(this.labelAbrNote);
            this.panel1.Controls.Add(this.dateTimePickerBirthDate);
            this.panel1.Controls.Add(this.labelDateOfBirth);
            this.panel1.Controls.Add(this.comboBoxCompressionType);
            this.panel1.Controls.Add(this.comboBoxCoupler);
            this.panel1.Controls.Add(this.comboBoxReugOrientation);
            this.panel1.Controls.Add(this.labelCoupler);
            this.panel1.Controls.Add(this.labelCompressionType);
            this.panel1.Controls.Add(this.labelReugOrientation);
            this.panel1.Controls.Add(this.comboBoxNumberOfChannels);
            this.panel1.Controls.Add(this.labelNumberOfChannels);
            this.panel1.Controls.Add(this.comboBoxAppliedRedd);
            this.panel1.Controls.Add(this.comboBoxProgramType);
            this.panel1.Controls.Add(this.labelAppliedRedd);
            this.panel1.Controls.Add(this.labelProgramType);
            this.panel1.Controls.Add(this.comboBoxAmplification);
            this.panel1.Controls.Add(this.labelAmplification);
            this.panel1.Controls.Add(this.comboBoxVenting);
            this.panel1.Controls.Add(this.labelVenting);
            this.panel1.Controls.Add(this.comboBoxUseBoneConduction);
            this.panel1.Controls.Add(this.labelUseBoneConduction);
            this.panel1.Controls.Add(this.comboBoxTransducer);
            this.panel1.Controls.Add(this.labelTransducer);
            this.panel1.Controls.Add(this.comboBoxHiType);
            this.panel1.Controls.Add(this.labelHiType);
            this.panel1.Controls.Add(this.comboBoxClientType);
            this.panel1.Controls.Add(this.labelClientType);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedReug, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRecd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetRule, 0);
            this.panel1.Controls.SetChildIndex(this.labelClientType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxClientType, 0);
            this.panel1.Controls.SetChildIndex(this.labelHiType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxHiType, 0);
            this.panel1.Controls.SetChildIndex(this.labelTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.labelUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.labelVenting, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxVenting, 0);
            this.panel1.Controls.SetChildIndex(this.labelAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.labelProgramType, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxProgramType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.labelNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.labelReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelCoupler, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCoupler, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelDateOfBirth, 0);
            this.panel1.Controls.SetChildIndex(this.dateTimePickerBirthDate, 0);
            this.panel1.Controls.SetChildIndex(this.labelAbrNote, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxEarpiece, 0);
            this.panel1.Controls.SetChildIndex(this.labelEarpiece, 0);
            this.panel1.Controls.SetChildIndex(this.buttonDebugSaveState, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedUcl, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedUcl, 0);
            // 
            // comboBoxAmplification
            // 
            this.comboBoxAmplification.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAmplification.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAmplification, "comboBoxAmplification");
            this.comboBoxAmplification.Name = "comboBoxAmplification";
            // 
            // labelAmplification
            // 
            resources.ApplyResources(this.labelAmplification, "labelAmplification");
            this.labelAmplification.Name = "labelAmplification";
            // 
            // comboBoxVenting
            // 
            this.comboBoxVenting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVenting.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxVenting, "comboBoxVenting");
            this.comboBoxVenting.Name = "comboBoxVenting";
            // 
            // labelVenting
            // 
            resources.ApplyResources(this.labelVenting, "labelVenting");
            this.labelVenting.Name = "labelVenting";
            // 
            // comboBoxUseBoneConduction
            // 
            this.comboBoxUseBoneConduction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUseBoneConduction.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxUseBoneConduction, "comboBoxUseBoneConduction");
            this.comboBoxUseBoneConduction.Name = "comboBoxUseBoneConduction";
            // 
            // labelUseBoneConduction
            // 
            resources.ApplyResources(this.labelUseBoneConduction, "labelUseBoneConduction");
            this.labelUseBoneConduction.Name = "labelUseBoneConduction";
            // 
            // comboBoxTransducer
            // 
            this.comboBoxTransducer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTransducer.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTransducer, "comboBoxTransducer");
            this.comboBoxTransducer.Name = "comboBoxTransducer";
            // 
            // labelTransducer
            // 
            resources.ApplyResources(this.labelTransducer, "labelTransducer");
            this.labelTransducer.Name = "labelTransducer";
            // 
            // comboBoxHiType
            // 
            this.comboBoxHiType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHiType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxHiType, "comboBoxHiType");
            this.comboBoxHiType.Name = "comboBoxHiType";
            this.comboBoxHiType.Sorted = true;
            // 
            // labelHiType
            // 
            resources.ApplyResources(this.labelHiType, "labelHiType");
            this.labelHiType.Name = "labelHiType";
            // 
            // comboBoxClientType
            // 
            this.comboBoxClientType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClientType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxClientType, "comboBoxClientType");
            this.comboBoxClientType.Name = "comboBoxClientType";
            // 
            // labelClientType
            // 
            resources.ApplyResources(this.labelClientType, "labelClientType");
            this.labelClientType.Name = "labelClientType";
            // 
            // labelReugOrientation
            // 
            resources.ApplyResources(this.labelReugOrientation, "labelReugOrientation");
            this.labelReugOrientation.Name = "labelReugOrientation";
            // 
            // comboBoxCoupler
            // 
            this.comboBoxCoupler.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCoupler.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCoupler, "comboBoxCoupler");
            this.comboBoxCoupler.Name = "comboBoxCoupler";
            // 
            // labelCoupler
            // 
            resources.ApplyResources(this.labelCoupler, "labelCoupler");
            this.labelCoupler.Name = "labelCoupler";
            // 
            // comboBoxCompressionType
            // 
            this.comboBoxCompressionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCompressionType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCompressionType, "comboBoxCompressionType");
            this.comboBoxCompressionType.Name = "comboBoxCompressionType";
            // 
            // labelCompressionType
            // 
            resources.ApplyResources(this.labelCompressionType, "labelCompressionType");
            this.labelCompressionType.Name = "labelCompressionType";
            // 
            // comboBoxAppliedRedd
            // 
            this.comboBoxAppliedRedd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAppliedRedd, "comboBoxAppliedRedd");
            this.comboBoxAppliedRedd.FormattingEnabled = true;
            this.comboBoxAppliedRedd.Name = "comboBoxAppliedRedd";
            // 
            // labelAppliedRedd
            // 
            resources.ApplyResources(this.labelAppliedRedd, "labelAppliedRedd");
            this.labelAppliedRedd.Name = "labelAppliedRedd";
            // 
            // comboBoxNumberOfChannels
            // 
            this.comboBoxNumberOfChannels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNumberOfChannels.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxNumberOfChannels, "comboBoxNumberOfChannels");
            this.comboBoxNumberOfChannels.Name = "comboBoxNumberOfChannels";
            // 
            // labelNumberOfChannels
            // 
            resources.ApplyResources(this.labelNumberOfChannels, "labelNumberOfChannels");
            this.labelNumberOfChannels.Name = "labelNumberOfChannels";
            // 
            // comboBoxProgramType
            // 
            this.comboBoxProgramType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProgramType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxProgramType, "comboBoxProgramType");
            this.comboBoxProgramType.Name = "comboBoxProgramType";
            // 
            // labelProgramType
            // 
            resources.ApplyResources(this.labelProgramType, "labelProgramType");
            this.labelProgramType.Name = "labelProgramType";
            // 
            // comboBoxReugOrientation
            // 
            this.comboBoxReugOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReugOrientation.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxReugOrientation, "comboBoxReugOrientation");
            this.comboBoxReugOrientation.Name = "comboBoxReugOrientation";
            // 
            // dateTimePickerBirthDate
            // 
            this.dateTimePickerBirthDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            resources.ApplyResources(this.dateTimePickerBirthDate, "dateTimePickerBirthDate");
            this.dateTimePickerBirthDate.Name = "dateTimePickerBirthDate";
            this.dateTimePickerBirthDate.Value = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);
            // 
            // labelDateOfBirth
            // 
            resources.ApplyResources(this.labelDateOfBirth, "labelDateOfBirth");
            this.labelDateOfBirth.Name = "labelDateOfBirth";
            // 
            // labelAbrNote
            // 
            resources.ApplyResources(this.labelAbrNote, "labelAbrNote");
            this.labelAbrNote.Name = "labelAbrNote";
            // 
            // comboBoxEarpiece
            // 
            this.comboBoxEarpiece.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEarpiece.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxEarpiece, "comboBoxEarpiece");
            this.comboBoxEarpiece.Name = "comboBoxEarpiece";
            // 
            // labelEarpiece
            // 
            resources.ApplyResources(this.labelEarpiece, "labelEarpiece");
            this.labelEarpiece.Name = "labelEarpiece";
            // 
            // buttonDebugSaveState
            // 
            resources.ApplyResources(this.buttonDebugSaveState, "buttonDebugSaveState");
            this.buttonDebugSaveState.Name = "buttonDebugSaveState";
            this.toolTip1.SetToolTip(this.buttonDebugSaveState, resources.GetString("buttonDebugSaveState.ToolTip"));
            this.buttonDebugSaveState.UseVisualStyleBackColor = true;
            this.buttonDebugSaveState.Click += new System.EventHandler(this.buttonDebugSaveState_Click);
            // 
            // comboBoxAppliedUcl
            // 
            this.comboBoxAppliedUcl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppliedUcl.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAppliedUcl, "comboBoxAppliedUcl");
            this.comboBoxAppliedUcl.Name = "comboBoxAppliedUcl";
            // 
            // labelAppliedUcl
            // 
            resources.ApplyResources(this.labelAppliedUcl, "labelAppliedUcl");
            this.labelAppliedUcl.Name = "labelAppliedUcl";
            // 
            // FittingDetailsControlCustom
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FittingDetailsControlCustom";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxAmplification;
        private System.Windows.Forms.Label labelAmplification;
        private System.Windows.Forms.ComboBox comboBoxVenting;
        private System.Windows.Forms.Label labelVenting;
        private System.Windows.Forms.ComboBox comboBoxUseBoneConduction;
        private System.Windows.Forms.Label labelUseBoneConduction;
        private System.Windows.Forms.ComboBox comboBoxTransducer;
        private System.Windows.Forms.Label labelTransducer;
        private System.Windows.Forms.ComboBox comboBoxHiType;
        private System.Windows.Forms.Label labelHiType;
        private System.Windows.Forms.ComboBox comboBoxClientType;
        private System.Windows.Forms.Label labelClientType;
        private System.Windows.Forms.Label labelReugOrientation;
        private System.Windows.Forms.ComboBox comboBoxCoupler;
        private System.Windows.Forms.Label labelCoupler;
        private System.Windows.Forms.ComboBox comboBoxCompressionType;
        private System.Windows.Forms.Label labelCompressionType;
        private System.Windows.Forms.ComboBox comboBoxAppliedRedd;
        private System.Windows.Forms.Label labelAppliedRedd;
        private System.Windows.Forms.ComboBox comboBoxNumberOfChannels;
        private System.Windows.Forms.Label labelNumberOfChannels;
        private System.Windows.Forms.ComboBox comboBoxProgramType;
        private System.Windows.Forms.Label labelProgramType;
        private System.Windows.Forms.ComboBox comboBoxReugOrientation;
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthDate;
        private System.Windows.Forms.Label labelDateOfBirth;
        private System.Windows.Forms.Label labelAbrNote;
        private System.Windows.Forms.ComboBox comboBoxEarpiece;
        private System.Windows.Forms.Label labelEarpiece;
        private System.Windows.Forms.Button buttonDebugSaveState;
        private System.Windows.Forms.ComboBox comboBoxAppliedUcl;
        private System.Windows.Forms.Label labelAppliedUcl;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
