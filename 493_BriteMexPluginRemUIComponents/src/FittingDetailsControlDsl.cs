/*
 * Edits a DSL fitting-details record in a Windows Forms panel: each enum-valued setting is shown
 * through a ComboBoxHelper bound to one combo box, and the birth date through a date picker. The
 * constructor casts the private fitting details to the 200_5 FittingDetailsDsl, fills every combo
 * and the picker from that record, hooks the change handlers, and calls InitializeBase last.
 * comboHelper_Checked takes a helper's selection, routes it on the sender's generic type and
 * writes it to the matching model property, while date changes are copied straight into the
 * record. The record is the shared state, and the transducer handler reads it after a pick to
 * force bone conduction off for ABR transducers.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Data.RemHit.Rem200_4;
using System;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;


namespace BriteMex.Plugin.Rem.UI.Components
{
    public class FittingDetailsControlDsl : FittingDetailsControlBase
    {
        /// <summary>
        /// The model this control reads and writes; all combo values and the birth date are stored
        /// here, not in the combos themselves.
        /// </summary>
        private BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl localFittingDetails;
        /// <summary>
        /// One helper per enum-typed combo; each generic type is distinct, which is what lets
        /// comboHelper_Checked tell senders apart by type alone.
        /// </summary>
        private ComboBoxHelper<DataTypes.DslHearingAidType> comboHelperHiType;
        private ComboBoxHelper<DataTypes.DslVentingType> comboHelperVenting;
        private ComboBoxHelper<DataTypes.Aurality> comboHelperAmplification;
        private ComboBoxHelper<DataTypes.DslTransducer> comboHelperTransducer;
        private ComboBoxHelper<DataTypes.ClientType> comboHelperClientType;
        private ComboBoxHelper<DataTypes.UseBoneConduction> comboHelperUseBoneConduction;
        private ComboBoxHelper<DataTypes.AppliedUcl> comboHelperAppliedUcl;
        private ComboBoxHelper<DataTypes.DslProgramType> comboHelperProgramType;
        private ComboBoxHelper<DataTypes.DslNoOfChannelsType> comboHelperNumberOfChannels;
        private ComboBoxHelper<DataTypes.CompressionType> comboHelperCompressionType;
        private ComboBoxHelper<DataTypes.AppliedRedd> comboHelperAppliedRedd;
        private ComboBoxHelper<DataTypes.DslRecdType> comboHelperRecdType;
        private ComboBoxHelper<DataTypes.DslReugOrientation> comboHelperReugOrientation;
        /// <summary>
        /// Kept from the constructor arguments, which are also handed to the base constructor.
        /// </summary>
        private readonly TCouplerAdapter _recdCouplerAdapter;
        private readonly TEarpiece _recdEarpiece;

        /// <summary>
        /// Builds only the designer controls: no model is set and every helper stays null, so
        /// ShowRecdTypeSelections or comboHelper_Checked would throw NullReferenceException on an
        /// instance made this way.
        /// </summary>
        public FittingDetailsControlDsl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the model is cast first, then controls are created, then each helper
        /// is built and set from the model, then handlers are attached, and InitializeBase runs
        /// only after every combo is populated.
        /// </summary>
        public FittingDetailsControlDsl(FittingDetailsBase fittingDetailsPrivate, IFittingDetailsCommon fittingDetailsPublic,
            TCouplerAdapter recdCouplerAdapter, TEarpiece recdEarpiece,
            RemMeasurement remMeasurementSettings,
            System.Collections.Generic.Dictionary<DataTypes.TargetRuleType, DataTypes.TargetRulesCapability> targetRulesCapabilities,
            DataTypes.TargetRuleType targetRule, bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, recdCouplerAdapter, recdEarpiece, remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
            // fittingDetailsPrivate must really be a FittingDetails_200_5 FittingDetailsDsl, or
            // building the control throws InvalidCastException.
            localFittingDetails = (BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsDsl)fittingDetailsPrivate;
            _recdCouplerAdapter = recdCouplerAdapter;
            _recdEarpiece = recdEarpiece;

            InitializeComponent();

            CreateComboHelper<DataTypes.ClientType>(ref comboHelperClientType, ref comboBoxClientType);
            comboHelperClientType.UpdateControl(localFittingDetails.DslClientType);

            // When the model holds Constants.DefaultBirthDate, the picker keeps its designer value
            // of 1990-01-01 instead.
            if (localFittingDetails.DslBirthDateTime != Constants.DefaultBirthDate)
            {
                this.dateTimePickerBirthDate.Value = localFittingDetails.DslBirthDateTime;
            }

            // Copies the picker's current date into the model, so a record that held the default
            // birth date now holds the picker's date; the ValueChanged handler is attached only
            // afterwards, so the assignment above does not trigger it.
            OnPropertyChanged();
            this.dateTimePickerBirthDate.ValueChanged += dateTimePickerBirthDate_ValueChanged;

            CreateComboHelper<DataTypes.DslHearingAidType>(ref comboHelperHiType, ref comboBoxHiType);
            comboHelperHiType.UpdateControl(localFittingDetails.DslHearingAidType);

            CreateComboHelper<DataTypes.DslVentingType>(ref comboHelperVenting, ref comboBoxVenting);
            comboHelperVenting.UpdateControl(localFittingDetails.DslVentingType);

            CreateComboHelper<DataTypes.Aurality>(ref comboHelperAmplification, ref comboBoxAmplification);
            comboHelperAmplification.UpdateControl(localFittingDetails.DslAmplification);

            CreateComboHelper<DataTypes.DslTransducer>(ref comboHelperTransducer, ref comboBoxTransducer);
            comboHelperTransducer.UpdateControl(localFittingDetails.DslTransducer);

            CreateComboHelper<DataTypes.UseBoneConduction>(ref comboHelperUseBoneConduction, ref comboBoxUseBoneConduction);
            // The model stores a bool, the combo an enum: true shows Yes, false shows No.
            comboHelperUseBoneConduction.UpdateControl(localFittingDetails.DslBoneConduction ? DataTypes.UseBoneConduction.Yes : DataTypes.UseBoneConduction.No);

            CreateComboHelper<DataTypes.AppliedUcl>(ref comboHelperAppliedUcl, ref comboBoxAppliedUcl);
            comboHelperAppliedUcl.UpdateControl(localFittingDetails.DslAppliedUcl);

            CreateComboHelper<DataTypes.DslProgramType>(ref comboHelperProgramType, ref comboBoxProgramType);
            comboHelperProgramType.UpdateControl(localFittingDetails.DslProgramType);

            CreateComboHelper<DataTypes.DslNoOfChannelsType>(ref comboHelperNumberOfChannels, ref comboBoxNumberOfChannels);
            // The model keeps the channel count as an int, cast directly to the enum, so the
            // enum's numeric values must equal the stored counts.
            comboHelperNumberOfChannels.UpdateControl((DataTypes.DslNoOfChannelsType)localFittingDetails.DslNumberOfChannels);

            CreateComboHelper<DataTypes.CompressionType>(ref comboHelperCompressionType, ref comboBoxCompressionType);
            comboHelperCompressionType.UpdateControl(localFittingDetails.DslCompressionType);

            CreateComboHelper<DataTypes.AppliedRedd>(ref comboHelperAppliedRedd, ref comboBoxAppliedRedd);
            comboHelperAppliedRedd.UpdateControl(localFittingDetails.DslAppliedRedd);

            CreateComboHelper<DataTypes.DslRecdType>(ref comboHelperRecdType, ref comboBoxRecdType);
            comboHelperRecdType.UpdateControl(localFittingDetails.DslRecdType);

            CreateComboHelper<DataTypes.DslReugOrientation>(ref comboHelperReugOrientation, ref comboBoxReugOrientation);
            comboHelperReugOrientation.UpdateControl(localFittingDetails.DslOrientation);

            // Attached after the combo helpers so the model already holds the new choice.
            this.comboBoxTransducer.SelectedIndexChanged += comboBoxTransducer_SelectedIndexChanged;
         
            InitializeBase();
        }

        /// <summary>
        /// Toggles only the RECD type combo's Enabled state; the orientation combo is re-set from
        /// the model but its own Enabled state is left unchanged.
        /// </summary>
        internal override void ShowRecdTypeSelections(bool show)
        {
            comboBoxRecdType.Enabled = show;
            comboHelperReugOrientation.UpdateControl(localFittingDetails.DslOrientation);
        }

        /// <summary>
        /// Separate ifs rather than else-if, but because each helper has a distinct generic type at
        /// most one branch runs; a sender of any other type changes nothing.
        /// </summary>
        internal override void comboHelper_Checked(object sender, EventArgs<object> e)
        {
            if (sender is ComboBoxHelper<DataTypes.DslHearingAidType>)
            {
                localFittingDetails.DslHearingAidType = (DataTypes.DslHearingAidType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.DslVentingType>)
            {
                localFittingDetails.DslVentingType = (DataTypes.DslVentingType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.Aurality>)
            {
                localFittingDetails.DslAmplification = (DataTypes.Aurality)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.DslTransducer>)
            {
                localFittingDetails.DslTransducer = (DataTypes.DslTransducer)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.ClientType>)
            {
                localFittingDetails.DslClientType = (DataTypes.ClientType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.UseBoneConduction>)
            {
                // Only Yes maps to true; every other enum value stores false.
                localFittingDetails.DslBoneConduction = (DataTypes.UseBoneConduction)e.Value == DataTypes.UseBoneConduction.Yes ? true : false;
            }

            if (sender is ComboBoxHelper<DataTypes.AppliedUcl>)
            {
                localFittingDetails.DslAppliedUcl = (DataTypes.AppliedUcl)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.DslProgramType>)
            {
                localFittingDetails.DslProgramType = (DataTypes.DslProgramType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.DslNoOfChannelsType>)
            {
                // Reverse of the cast used when filling the combo: the enum's numeric value
                // becomes the stored channel count.
                localFittingDetails.DslNumberOfChannels = (int)(DataTypes.DslNoOfChannelsType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.CompressionType>)
            {
                localFittingDetails.DslCompressionType = (DataTypes.CompressionType)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.AppliedRedd>)
            {
                localFittingDetails.DslAppliedRedd = (DataTypes.AppliedRedd)e.Value;
            }

            if (sender is ComboBoxHelper<DataTypes.DslRecdType>)
            {
                DataTypes.DslRecdType type = (DataTypes.DslRecdType)e.Value;
                localFittingDetails.DslRecdType = type;
            }

            if (sender is ComboBoxHelper<DataTypes.DslReugOrientation>)
            {
                localFittingDetails.DslOrientation = (DataTypes.DslReugOrientation)e.Value;
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base event: handlers added through a
        /// FittingDetailsControlBase reference attach to the base event and never receive the
        /// notification raised here.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Syncs the birth date into the model before notifying, then raises PropertyChanged only
        /// if someone subscribed.
        /// </summary>
        public void OnPropertyChanged()
        {
            this.ChangeClientTypeOnSelectedNewTargetRule();
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                // The property name is always "Value", whatever actually changed.
                handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        private void dateTimePickerBirthDate_ValueChanged(object sender, EventArgs e)
        {
            this.ChangeClientTypeOnSelectedNewTargetRule();
        }

        /// <summary>
        /// Despite its name, this only copies the picker's date into DslBirthDateTime; the client
        /// type is not touched.
        /// </summary>
        private void ChangeClientTypeOnSelectedNewTargetRule()
        {
            localFittingDetails.DslBirthDateTime = this.dateTimePickerBirthDate.Value;
        }

        void comboBoxTransducer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Hidden up front so the note shows only while an ABR transducer is selected.
            this.labelAbrNote.Visible = false;
            // Reads the transducer from the model rather than the combo, so it depends on the
            // helper having written the new pick first.
            switch (localFittingDetails.DslTransducer)
            {
                case DataTypes.DslTransducer.AbrTip:
                case DataTypes.DslTransducer.AbrMold:

                    // Note text comes from StringResources.strAbrNone rather than from the
                    // designer resources.
                    this.labelAbrNote.Text = StringResources.strAbrNone;
                    this.labelAbrNote.Visible = true;

                    // For ABR transducers, bone conduction is disabled in the UI, set false in the
                    // model, and the combo is then refreshed from the model so both show No.
                    this.comboBoxUseBoneConduction.Enabled = false;
                    localFittingDetails.DslBoneConduction = false;
                    comboHelperUseBoneConduction.UpdateControl(localFittingDetails.DslBoneConduction ? DataTypes.UseBoneConduction.Yes : DataTypes.UseBoneConduction.No);
                    break;
            }
        }
        /// <summary>
        /// Always true for this control, whatever the model holds.
        /// </summary>
        public override bool HasAdvancedSettings
        {
            get
            {
                return true;
            }
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit Dispose call, not from a
            // finalizer, and only if it exists; base disposal always follows.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlDsl));
            this.comboBoxAppliedUcl = new System.Windows.Forms.ComboBox();
            this.labelAppliedUcl = new System.Windows.Forms.Label();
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
            this.comboBoxRecdType = new System.Windows.Forms.ComboBox();
            this.labelRecdType = new System.Windows.Forms.Label();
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
            this.panel1.Controls.Add(this.comboBoxNumberOfChannels);
            this.panel1.Controls.Add(this.labelNumberOfChannels);
            this.panel1.Controls.Add(this.comboBoxAppliedRedd);
            this.panel1.Controls.Add(this.comboBoxProgramType);
            this.panel1.Controls.Add(this.labelAppliedRedd);
            this.panel1.Controls.Add(this.labelProgramType);
            this.panel1.Controls.Add(this.comboBoxAppliedUcl);
            this.panel1.Controls.Add(this.labelAppliedUcl);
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
            this.panel1.Controls.SetChildIndex(this.labelAppliedUcl, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedUcl, 0);
            this.panel1.Controls.SetChildIndex(this.labelProgramType, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxProgramType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.labelNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.labelReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxCompressionType, 0);
            this.panel1.Controls.SetChildIndex(this.labelDateOfBirth, 0);
            this.panel1.Controls.SetChildIndex(this.dateTimePickerBirthDate, 0);
            this.panel1.Controls.SetChildIndex(this.labelAbrNote, 0);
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
            // FittingDetailsControlDsl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FittingDetailsControlDsl";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox comboBoxAppliedUcl;
        private System.Windows.Forms.Label labelAppliedUcl;
        private System.Windows.Forms.ComboBox comboBoxAmplification;
        private System.Windows.Forms.Label labelAmplification;
        private System.Windows.Forms.ComboBox comboBoxVenting;
        private System.Windows.Forms.Label labelVenting;
        /// <summary>
        /// Disabled and forced to No when an ABR transducer is chosen.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxUseBoneConduction;
        private System.Windows.Forms.Label labelUseBoneConduction;
        /// <summary>
        /// Its SelectedIndexChanged handler is attached in the constructor after all helpers are
        /// set up.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxTransducer;
        private System.Windows.Forms.Label labelTransducer;
        private System.Windows.Forms.ComboBox comboBoxHiType;
        private System.Windows.Forms.Label labelHiType;
        private System.Windows.Forms.ComboBox comboBoxClientType;
        private System.Windows.Forms.Label labelClientType;
        private System.Windows.Forms.ComboBox comboBoxReugOrientation;
        private System.Windows.Forms.Label labelReugOrientation;
        /// <summary>
        /// Enabled state is driven from outside through ShowRecdTypeSelections.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxRecdType;
        private System.Windows.Forms.Label labelRecdType;
        private System.Windows.Forms.ComboBox comboBoxCompressionType;
        private System.Windows.Forms.Label labelCompressionType;
        private System.Windows.Forms.ComboBox comboBoxAppliedRedd;
        private System.Windows.Forms.Label labelAppliedRedd;
        private System.Windows.Forms.ComboBox comboBoxNumberOfChannels;
        private System.Windows.Forms.Label labelNumberOfChannels;
        private System.Windows.Forms.ComboBox comboBoxProgramType;
        private System.Windows.Forms.Label labelProgramType;
        /// <summary>
        /// Designer default of 1990-01-01 remains when the model has the default birth date.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthDate;
        private System.Windows.Forms.Label labelDateOfBirth;
        /// <summary>
        /// Text and visibility are set at runtime by the transducer handler; shown only for AbrTip
        /// or AbrMold.
        /// </summary>
        private System.Windows.Forms.Label labelAbrNote;
        #endregion

    }
}
