/*
 * Shows and edits the DSL-specific fitting settings held in a FittingDetailsDsl4, using a
 * birth-date picker and eight drop-down lists, each bound through a ComboBoxHelper to one
 * enum-typed property. The constructor loads the stored values into the controls first and wires
 * change handlers afterwards. Selections reported to comboHelper_Checked are written back into the
 * same details object the caller passed in, and picker changes copy the date back too.
 * OnPropertyChanged also raises PropertyChanged for any listener hosting this control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    using Constants = BriteMex.Plugin.Rem.Constants;
    using FittingDetailsDsl4 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl4;

    /// <summary>
    /// DSL only
    /// </summary>
    public class FittingDetailsControlDsl4 : FittingDetailsControlBase
    {
        /// <summary>
        /// The object passed in as fittingDetailsPrivate, so every edit made here lands directly in
        /// the caller's instance.
        /// </summary>
        private readonly FittingDetailsDsl4 localFittingDetails;

        /// <summary>
        /// One helper per drop-down, keyed by enum type; comboHelper_Checked relies on these eight
        /// types all being different.
        /// </summary>
        private ComboBoxHelper<Dsl4HearingAidType> comboHelperHiType;
        private ComboBoxHelper<Dsl4Transducer> comboHelperTransducer;
        private ComboBoxHelper<AppliedUcl> comboHelperAppliedUcl;
        private ComboBoxHelper<Dsl4PrescType> comboHelperPrescriptionType;
        private ComboBoxHelper<Dsl4HICompressionThreshold> comboHelperCompressionThreshold;
        private ComboBoxHelper<AppliedRedd> comboHelperAppliedRedd;
        private ComboBoxHelper<Dsl4Orientation> comboHelperReugOrientation;
        private ComboBoxHelper<Dsl4RecdType> comboHelperRecdType;

        /// <summary>
        /// Only builds the controls: localFittingDetails stays null and no helpers or handlers are
        /// wired, so this instance shows the layout but stores nothing.
        /// </summary>
        public FittingDetailsControlDsl4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// fittingDetailsPrivate must be a FittingDetailsDsl4. Any other type makes the cast below
        /// throw InvalidCastException, and null fails at the first property read.
        /// </summary>
        public FittingDetailsControlDsl4(FittingDetailsBase fittingDetailsPrivate, IFittingDetailsCommon fittingDetailsPublic, Data.Configuration.RemMeasurement remMeasurementSettings, Dictionary<DataTypes.TargetRuleType, DataTypes.TargetRulesCapability> targetRulesCapabilities, DataTypes.TargetRuleType targetRule, bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, default(BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter), default(BriteMex.Data.RemHit.Rem200_4.TEarpiece), remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
            this.localFittingDetails = (FittingDetailsDsl4)fittingDetailsPrivate;

            // Must run before any control is touched below, because it creates the picker and the
            // combo boxes.
            InitializeComponent();
            // When the stored date equals Constants.DefaultBirthDate, the picker keeps its
            // designer initial value, and OnPropertyChanged then writes that value into the
            // details.
            if (localFittingDetails.Dsl4BirthDateTime != Constants.DefaultBirthDate)
            {
                dateTimePickerBirthDate.Value = localFittingDetails.Dsl4BirthDateTime;
            }
            // Runs before ValueChanged is subscribed, so setting the picker above raises no
            // handler. The date is synced here explicitly instead.
            OnPropertyChanged();
            dateTimePickerBirthDate.ValueChanged += dateTimePickerBirthDate_ValueChanged;

            // CreateComboHelper fills the helper field through its ref argument, and UpdateControl
            // then shows the stored value.
            this.CreateComboHelper(ref comboHelperHiType, ref comboBoxHiType, null);
            comboHelperHiType.UpdateControl(localFittingDetails.Dsl4HearingAidType);
            this.CreateComboHelper(ref comboHelperTransducer, ref comboBoxTransducer, null);
            comboHelperTransducer.UpdateControl(localFittingDetails.Dsl4Transducer);
            this.CreateComboHelper(ref comboHelperAppliedUcl, ref comboBoxAppliedUcl, null);
            comboHelperAppliedUcl.UpdateControl(localFittingDetails.Dsl4AppliedUcl);
            this.CreateComboHelper(ref comboHelperCompressionThreshold, ref comboBoxCompressionThreshold, null);
            comboHelperCompressionThreshold.UpdateControl(localFittingDetails.Dsl4HICompressionThreshold);
            // The prescription-type helper drives comboBoxCompressionType, not a control named
            // after prescription type.
            this.CreateComboHelper(ref comboHelperPrescriptionType, ref comboBoxCompressionType, null);
            comboHelperPrescriptionType.UpdateControl(localFittingDetails.Dsl4PrescType);
            this.CreateComboHelper(ref comboHelperAppliedRedd, ref comboBoxAppliedRedd, null);
            comboHelperAppliedRedd.UpdateControl(localFittingDetails.Dsl4AppliedRedd);
            this.CreateComboHelper(ref comboHelperReugOrientation, ref comboBoxReugOrientation, null);
            comboHelperReugOrientation.UpdateControl(localFittingDetails.Dsl4Orientation);
            this.CreateComboHelper(ref comboHelperRecdType, ref comboBoxRecdType, null);
            comboHelperRecdType.UpdateControl(localFittingDetails.Dsl4RecdType);

            // Subscribed after the helpers, so each helper stores the new selection first and
            // loading the stored values does not raise this handler.
            comboBoxTransducer.SelectedIndexChanged += comboBoxTransducer_SelectedIndexChanged;
        }

        /// <summary>
        /// The sender's closed generic type identifies which drop-down changed. Each enum appears
        /// once, so at most one branch runs, and an unknown sender changes nothing. e.Value must
        /// unbox to that exact enum, or the cast throws.
        /// </summary>
        internal override void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<Object> e)
        {
            if (sender is ComboBoxHelper<Dsl4HearingAidType>)
                localFittingDetails.Dsl4HearingAidType = (Dsl4HearingAidType)e.Value;
            if (sender is ComboBoxHelper<Dsl4Transducer>)
                localFittingDetails.Dsl4Transducer = (Dsl4Transducer)e.Value;
            if (sender is ComboBoxHelper<AppliedUcl>)
                localFittingDetails.Dsl4AppliedUcl = (AppliedUcl)e.Value;
            if (sender is ComboBoxHelper<Dsl4HICompressionThreshold>)
                localFittingDetails.Dsl4HICompressionThreshold = (Dsl4HICompressionThreshold)e.Value;
            if (sender is ComboBoxHelper<Dsl4PrescType>)
                localFittingDetails.Dsl4PrescType = (Dsl4PrescType)e.Value;
            if (sender is ComboBoxHelper<AppliedRedd>)
                localFittingDetails.Dsl4AppliedRedd = (AppliedRedd)e.Value;
            if (sender is ComboBoxHelper<Dsl4RecdType>)
                localFittingDetails.Dsl4RecdType = (Dsl4RecdType)e.Value;
            if (sender is ComboBoxHelper<Dsl4Orientation>)
                localFittingDetails.Dsl4Orientation = (Dsl4Orientation)e.Value;
        }

        #region WPF-ToWinForms asembly
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the picker date into the details before notifying, so listeners see the current
        /// value.
        /// </summary>
        public void OnPropertyChanged()
        {
            ChangeClientTypeOnSelectedNewTargetRule();

            // Copied to a local so that a subscriber removed between the null check and the call
            // cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("Value"));
        }

        #endregion //using wpf-to-winforms asembly

        private void dateTimePickerBirthDate_ValueChanged(object sender, EventArgs e)
        {
            ChangeClientTypeOnSelectedNewTargetRule();
        }

        /// <summary>
        /// Despite its name, this only copies the picker's date into Dsl4BirthDateTime. It is
        /// shared by OnPropertyChanged and the ValueChanged handler.
        /// </summary>
        private void ChangeClientTypeOnSelectedNewTargetRule()
        {
            localFittingDetails.Dsl4BirthDateTime = dateTimePickerBirthDate.Value;
        }

        /// <summary>
        /// Hides the ABR note once the user changes the transducer. Nothing shown here makes it
        /// visible again.
        /// </summary>
        private void comboBoxTransducer_SelectedIndexChanged(object sender, EventArgs e)
        {
            labelAbrNote.Visible = false;

        }


        /// <summary>
        /// Always true for this DSL control.
        /// </summary>
        public override bool HasAdvancedSettings
        {
            get
            {
                return true;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is only non-null if something assigns it. Skipping the null case avoids a
            // NullReferenceException when nothing was added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlDsl4));
            this.comboBoxAppliedUcl = new System.Windows.Forms.ComboBox();
            this.labelAppliedUcl = new System.Windows.Forms.Label();
            this.comboBoxTransducer = new System.Windows.Forms.ComboBox();
            this.labelTransducer = new System.Windows.Forms.Label();
            this.comboBoxHiType = new System.Windows.Forms.ComboBox();
            this.labelHiType = new System.Windows.Forms.Label();
            this.labelReugOrientation = new System.Windows.Forms.Label();
            this.comboBoxRecdType = new System.Windows.Forms.ComboBox();
            this.labelRecdType = new System.Windows.Forms.Label();
            this.comboBoxCompressionType = new System.Windows.Forms.ComboBox();
            this.labelCompressionType = new System.Windows.Forms.Label();
            this.comboBoxAppliedRedd = new System.Windows.Forms.ComboBox();
            this.labelAppliedRedd = new System.Windows.Forms.Label();
            this.comboBoxReugOrientation = new System.Windows.Forms.ComboBox();
            this.dateTimePickerBirthDate = new System.Windows.Forms.DateTimePicker();
            this.labelDateOfBirth = new System.Windows.Forms.Label();
            this.labelAbrNote = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxCompressionThreshold = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelAbrNote);
            this.panel1.Controls.Add(this.dateTimePickerBirthDate);
            this.panel1.Controls.Add(this.labelDateOfBirth);
            this.panel1.Controls.Add(this.comboBoxCompressionType);
            this.panel1.Controls.Add(this.comboBoxRecdType);
            this.panel1.Controls.Add(this.comboBoxReugOrientation);
            this.panel1.Controls.Add(this.labelRecdType);
            this.panel1.Controls.Add(this.labelCompressionType);
            this.panel1.Controls.Add(this.labelReugOrientation);
            this.panel1.Controls.Add(this.comboBoxAppliedRedd);
            this.panel1.Controls.Add(this.labelAppliedRedd);
            this.panel1.Controls.Add(this.comboBoxAppliedUcl);
            this.panel1.Controls.Add(this.labelAppliedUcl);
            this.panel1.Controls.Add(this.comboBoxTransducer);
            this.panel1.Controls.Add(this.labelTransducer);
            this.panel1.Controls.Add(this.comboBoxHiType);
            this.panel1.Controls.Add(this.comboBoxCompressionThreshold);
            this.panel1.Controls.Add(this.labelHiType);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedReug, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRecd, 0);
            this.panel1.Controls.SetChildIndex(this.label1, 0);
            this.panel1.Controls.SetChildIndex(this.labelHiType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCompressionThreshold, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxHiType, 0);
            this.panel1.Controls.SetChildIndex(this.labelTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedUcl, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedUcl, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.labelReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelDateOfBirth, 0);
            this.panel1.Controls.SetChildIndex(this.dateTimePickerBirthDate, 0);
            this.panel1.Controls.SetChildIndex(this.labelAbrNote, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetRule, 0);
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
            // comboBoxTransducer
            // 
            this.comboBoxTransducer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTransducer.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTransducer, "comboBoxTransducer");
            this.comboBoxTransducer.Name = "comboBoxTransducer";
            this.comboBoxTransducer.Sorted = true;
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
            // labelReugOrientation
            // 
            resources.ApplyResources(this.labelReugOrientation, "labelReugOrientation");
            this.labelReugOrientation.Name = "labelReugOrientation";
            // 
            // comboBoxRecdType
            // 
            this.comboBoxRecdType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRecdType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxRecdType, "comboBoxRecdType");
            this.comboBoxRecdType.Name = "comboBoxRecdType";
            // 
            // labelRecdType
            // 
            resources.ApplyResources(this.labelRecdType, "labelRecdType");
            this.labelRecdType.Name = "labelRecdType";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // comboBoxCompressionThreshold
            // 
            this.comboBoxCompressionThreshold.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCompressionThreshold.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCompressionThreshold, "comboBoxCompressionThreshold");
            this.comboBoxCompressionThreshold.Name = "comboBoxCompressionThreshold";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FittingDetailsControlDsl4";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container for designer-created components. Dispose releases it only when disposing is
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboBoxAppliedUcl;
        private System.Windows.Forms.Label labelAppliedUcl;
        private System.Windows.Forms.ComboBox comboBoxTransducer;
        private System.Windows.Forms.Label labelTransducer;
        private System.Windows.Forms.ComboBox comboBoxHiType;
        private System.Windows.Forms.Label labelHiType;
        private System.Windows.Forms.Label labelReugOrientation;
        private System.Windows.Forms.ComboBox comboBoxRecdType;
        private System.Windows.Forms.Label labelRecdType;
        private System.Windows.Forms.ComboBox comboBoxCompressionType;
        private System.Windows.Forms.Label labelCompressionType;
        private System.Windows.Forms.ComboBox comboBoxAppliedRedd;
        private System.Windows.Forms.Label labelAppliedRedd;
        private System.Windows.Forms.ComboBox comboBoxReugOrientation;
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthDate;
        private System.Windows.Forms.Label labelDateOfBirth;
        /// <summary>
        /// Visible at start as the resources set it, and hidden by the transducer handler.
        /// </summary>
        private System.Windows.Forms.Label labelAbrNote;
        private System.Windows.Forms.ComboBox comboBoxCompressionThreshold;
        private System.Windows.Forms.Label label1;
    }
}
