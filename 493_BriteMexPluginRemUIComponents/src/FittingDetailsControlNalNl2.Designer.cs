namespace BriteMex.Plugin.Rem.UI.Components
{
    partial class FittingDetailsControlNalNl2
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlNalNl2));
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
            this.labelCompressionThreshold = new System.Windows.Forms.Label();
            this.textBoxCompressionThreshold = new System.Windows.Forms.TextBox();
            this.comboBoxLimiting = new System.Windows.Forms.ComboBox();
            this.labelLimiting = new System.Windows.Forms.Label();
            this.comboBoxNumberOfChannels = new System.Windows.Forms.ComboBox();
            this.comboBoxReugOrientation = new System.Windows.Forms.ComboBox();
            this.labelNumberOfChannels = new System.Windows.Forms.Label();
            this.labelReugOrientation = new System.Windows.Forms.Label();
            this.labelClientType = new System.Windows.Forms.Label();
            this.comboBoxExperience = new System.Windows.Forms.ComboBox();
            this.labelExperience = new System.Windows.Forms.Label();
            this.comboBoxLanguageType = new System.Windows.Forms.ComboBox();
            this.labelLanguageType = new System.Windows.Forms.Label();
            this.comboBoxCompressionSpeed = new System.Windows.Forms.ComboBox();
            this.labelCompressionSpeed = new System.Windows.Forms.Label();
            this.comboBoxClientType = new System.Windows.Forms.ComboBox();
            this.dateTimePickerBirthDate = new System.Windows.Forms.DateTimePicker();
            this.labelDateOfBirth = new System.Windows.Forms.Label();
            this.labelRecdType = new System.Windows.Forms.Label();
            this.comboBoxRecdType = new System.Windows.Forms.ComboBox();
            this.labelDepth = new System.Windows.Forms.Label();
            this.comboBoxDepth = new System.Windows.Forms.ComboBox();
            this.labelTargetType = new System.Windows.Forms.Label();
            this.comboBoxTargetType = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelTargetType);
            this.panel1.Controls.Add(this.comboBoxTargetType);
            this.panel1.Controls.Add(this.dateTimePickerBirthDate);
            this.panel1.Controls.Add(this.labelDateOfBirth);
            this.panel1.Controls.Add(this.comboBoxCompressionSpeed);
            this.panel1.Controls.Add(this.comboBoxClientType);
            this.panel1.Controls.Add(this.labelCompressionSpeed);
            this.panel1.Controls.Add(this.labelDepth);
            this.panel1.Controls.Add(this.textBoxCompressionThreshold);
            this.panel1.Controls.Add(this.labelCompressionThreshold);
            this.panel1.Controls.Add(this.labelClientType);
            this.panel1.Controls.Add(this.labelLimiting);
            this.panel1.Controls.Add(this.comboBoxLimiting);
            this.panel1.Controls.Add(this.comboBoxUseBoneConduction);
            this.panel1.Controls.Add(this.comboBoxNumberOfChannels);
            this.panel1.Controls.Add(this.comboBoxTransducer);
            this.panel1.Controls.Add(this.comboBoxRecdType);
            this.panel1.Controls.Add(this.labelNumberOfChannels);
            this.panel1.Controls.Add(this.comboBoxAmplification);
            this.panel1.Controls.Add(this.labelRecdType);
            this.panel1.Controls.Add(this.labelUseBoneConduction);
            this.panel1.Controls.Add(this.comboBoxExperience);
            this.panel1.Controls.Add(this.comboBoxVenting);
            this.panel1.Controls.Add(this.labelExperience);
            this.panel1.Controls.Add(this.comboBoxDepth);
            this.panel1.Controls.Add(this.labelAmplification);
            this.panel1.Controls.Add(this.labelTransducer);
            this.panel1.Controls.Add(this.labelLanguageType);
            this.panel1.Controls.Add(this.labelVenting);
            this.panel1.Controls.Add(this.labelHiType);
            this.panel1.Controls.Add(this.comboBoxHiType);
            this.panel1.Controls.Add(this.comboBoxReugOrientation);
            this.panel1.Controls.Add(this.labelReugOrientation);
            this.panel1.Controls.Add(this.comboBoxLanguageType);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedReug, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRecd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetRule, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxLanguageType, 0);
            this.panel1.Controls.SetChildIndex(this.labelReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxHiType, 0);
            this.panel1.Controls.SetChildIndex(this.labelHiType, 0);
            this.panel1.Controls.SetChildIndex(this.labelVenting, 0);
            this.panel1.Controls.SetChildIndex(this.labelLanguageType, 0);
            this.panel1.Controls.SetChildIndex(this.labelTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.labelAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxDepth, 0);
            this.panel1.Controls.SetChildIndex(this.labelExperience, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxVenting, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxExperience, 0);
            this.panel1.Controls.SetChildIndex(this.labelUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.labelRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.labelNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxLimiting, 0);
            this.panel1.Controls.SetChildIndex(this.labelLimiting, 0);
            this.panel1.Controls.SetChildIndex(this.labelClientType, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionThreshold, 0);
            this.panel1.Controls.SetChildIndex(this.textBoxCompressionThreshold, 0);
            this.panel1.Controls.SetChildIndex(this.labelDepth, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionSpeed, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxClientType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCompressionSpeed, 0);
            this.panel1.Controls.SetChildIndex(this.labelDateOfBirth, 0);
            this.panel1.Controls.SetChildIndex(this.dateTimePickerBirthDate, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetType, 0);
            this.panel1.Controls.SetChildIndex(this.labelTargetType, 0);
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
            // 
            // labelHiType
            // 
            resources.ApplyResources(this.labelHiType, "labelHiType");
            this.labelHiType.Name = "labelHiType";
            // 
            // labelCompressionThreshold
            // 
            resources.ApplyResources(this.labelCompressionThreshold, "labelCompressionThreshold");
            this.labelCompressionThreshold.Name = "labelCompressionThreshold";
            // 
            // textBoxCompressionThreshold
            // 
            resources.ApplyResources(this.textBoxCompressionThreshold, "textBoxCompressionThreshold");
            this.textBoxCompressionThreshold.Name = "textBoxCompressionThreshold";
            // 
            // comboBoxLimiting
            // 
            this.comboBoxLimiting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLimiting.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLimiting, "comboBoxLimiting");
            this.comboBoxLimiting.Name = "comboBoxLimiting";
            // 
            // labelLimiting
            // 
            resources.ApplyResources(this.labelLimiting, "labelLimiting");
            this.labelLimiting.Name = "labelLimiting";
            // 
            // comboBoxNumberOfChannels
            // 
            this.comboBoxNumberOfChannels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxNumberOfChannels.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxNumberOfChannels, "comboBoxNumberOfChannels");
            this.comboBoxNumberOfChannels.Name = "comboBoxNumberOfChannels";
            // 
            // comboBoxReugOrientation
            // 
            this.comboBoxReugOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReugOrientation.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxReugOrientation, "comboBoxReugOrientation");
            this.comboBoxReugOrientation.Name = "comboBoxReugOrientation";
            // 
            // labelNumberOfChannels
            // 
            resources.ApplyResources(this.labelNumberOfChannels, "labelNumberOfChannels");
            this.labelNumberOfChannels.Name = "labelNumberOfChannels";
            // 
            // labelReugOrientation
            // 
            resources.ApplyResources(this.labelReugOrientation, "labelReugOrientation");
            this.labelReugOrientation.Name = "labelReugOrientation";
            // 
            // labelClientType
            // 
            resources.ApplyResources(this.labelClientType, "labelClientType");
            this.labelClientType.Name = "labelClientType";
            // 
            // comboBoxExperience
            // 
            this.comboBoxExperience.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("comboBoxExperience.AutoCompleteCustomSource"),
            resources.GetString("comboBoxExperience.AutoCompleteCustomSource1")});
            this.comboBoxExperience.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExperience.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxExperience, "comboBoxExperience");
            this.comboBoxExperience.Name = "comboBoxExperience";
            // 
            // labelExperience
            // 
            resources.ApplyResources(this.labelExperience, "labelExperience");
            this.labelExperience.Name = "labelExperience";
            // 
            // comboBoxLanguageType
            // 
            this.comboBoxLanguageType.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("comboBoxLanguageType.AutoCompleteCustomSource"),
            resources.GetString("comboBoxLanguageType.AutoCompleteCustomSource1")});
            this.comboBoxLanguageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLanguageType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxLanguageType, "comboBoxLanguageType");
            this.comboBoxLanguageType.Name = "comboBoxLanguageType";
            // 
            // labelLanguageType
            // 
            resources.ApplyResources(this.labelLanguageType, "labelLanguageType");
            this.labelLanguageType.Name = "labelLanguageType";
            // 
            // comboBoxCompressionSpeed
            // 
            this.comboBoxCompressionSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCompressionSpeed.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCompressionSpeed, "comboBoxCompressionSpeed");
            this.comboBoxCompressionSpeed.Name = "comboBoxCompressionSpeed";
            // 
            // labelCompressionSpeed
            // 
            resources.ApplyResources(this.labelCompressionSpeed, "labelCompressionSpeed");
            this.labelCompressionSpeed.Name = "labelCompressionSpeed";
            // 
            // comboBoxClientType
            // 
            this.comboBoxClientType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxClientType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxClientType, "comboBoxClientType");
            this.comboBoxClientType.Name = "comboBoxClientType";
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
            // labelRecdType
            // 
            resources.ApplyResources(this.labelRecdType, "labelRecdType");
            this.labelRecdType.Name = "labelRecdType";
            // 
            // comboBoxRecdType
            // 
            this.comboBoxRecdType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecdType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRecdType, "comboBoxRecdType");
            this.comboBoxRecdType.Name = "comboBoxRecdType";
            // 
            // labelDepth
            // 
            resources.ApplyResources(this.labelDepth, "labelDepth");
            this.labelDepth.Name = "labelDepth";
            // 
            // comboBoxDepth
            // 
            this.comboBoxDepth.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("comboBoxDepth.AutoCompleteCustomSource"),
            resources.GetString("comboBoxDepth.AutoCompleteCustomSource1")});
            this.comboBoxDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDepth.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDepth, "comboBoxDepth");
            this.comboBoxDepth.Name = "comboBoxDepth";
            // 
            // labelTargetType
            // 
            resources.ApplyResources(this.labelTargetType, "labelTargetType");
            this.labelTargetType.Name = "labelTargetType";
            // 
            // comboBoxTargetType
            // 
            this.comboBoxTargetType.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("comboBoxTargetType.AutoCompleteCustomSource"),
            resources.GetString("comboBoxTargetType.AutoCompleteCustomSource1")});
            this.comboBoxTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTargetType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTargetType, "comboBoxTargetType");
            this.comboBoxTargetType.Name = "comboBoxTargetType";
            // 
            // FittingDetailsControlNalNl2
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FittingDetailsControlNalNl2";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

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
        private System.Windows.Forms.Label labelCompressionThreshold;
        private System.Windows.Forms.TextBox textBoxCompressionThreshold;
        private System.Windows.Forms.ComboBox comboBoxLimiting;
        private System.Windows.Forms.Label labelLimiting;
        private System.Windows.Forms.ComboBox comboBoxNumberOfChannels;
        private System.Windows.Forms.ComboBox comboBoxReugOrientation;
        private System.Windows.Forms.Label labelNumberOfChannels;
        private System.Windows.Forms.Label labelReugOrientation;
        private System.Windows.Forms.Label labelClientType;
        private System.Windows.Forms.ComboBox comboBoxExperience;
        private System.Windows.Forms.Label labelExperience;
        private System.Windows.Forms.ComboBox comboBoxLanguageType;
        private System.Windows.Forms.Label labelLanguageType;
        private System.Windows.Forms.ComboBox comboBoxCompressionSpeed;
        private System.Windows.Forms.Label labelCompressionSpeed;
        private System.Windows.Forms.ComboBox comboBoxClientType;
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthDate;
        private System.Windows.Forms.Label labelDateOfBirth;
        private System.Windows.Forms.ComboBox comboBoxRecdType;
        private System.Windows.Forms.Label labelRecdType;
        private System.Windows.Forms.Label labelDepth;
        private System.Windows.Forms.ComboBox comboBoxDepth;
        private System.Windows.Forms.Label labelTargetType;
        private System.Windows.Forms.ComboBox comboBoxTargetType;
    }
}
