/*
 * Builds the editor for custom fitting details: every combo box edits one field of a
 * FittingDetailsCustom object, and the date picker edits the birth date. The full constructor
 * casts the base class's private fitting details to FittingDetailsCustom, creates a ComboBoxHelper
 * per combo and loads each one with the stored value, then calls InitializeBase. The
 * comboHelper_Checked override takes the other direction, writing each helper's chosen value back
 * into the same object, which is the state this control shares with its caller. The birth date is
 * copied from the picker into the object on construction and whenever the picker changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
    using BriteMex.Plugin.Rem.UI.ComponentTools;

    public partial class FittingDetailsControlCustom : FittingDetailsControlBase
    {
        /// <summary>
        /// The same object that was passed to the base constructor, cast to FittingDetailsCustom;
        /// every combo reads from it and writes back to it.
        /// </summary>
        private FittingDetailsCustom localFittingDetails;

        #region Combo helpers

        /// <summary>
        /// One helper per custom combo, each typed by the enum it shows; comboHelper_Checked uses
        /// the helper's generic type to decide which field to write.
        /// </summary>
        private BriteMex.Utility.ComboBoxHelper<CustomHearingAidType> comboHelperHiType;
        private BriteMex.Utility.ComboBoxHelper<CustomVentingType> comboHelperVenting;
        private BriteMex.Utility.ComboBoxHelper<Aurality> comboHelperAmplification;
        private BriteMex.Utility.ComboBoxHelper<CustomTransducer> comboHelperTransducer;
        private BriteMex.Utility.ComboBoxHelper<ClientType> comboHelperClientType;
        private BriteMex.Utility.ComboBoxHelper<UseBoneConduction> comboHelperUseBoneConduction;
        private BriteMex.Utility.ComboBoxHelper<AppliedUcl> comboHelperAppliedUcl;
        private BriteMex.Utility.ComboBoxHelper<CustomProgramType> comboHelperProgramType;
        private BriteMex.Utility.ComboBoxHelper<CustomNoOfChannelsType> comboHelperNumberOfChannels;
        private BriteMex.Utility.ComboBoxHelper<CompressionType> comboHelperCompressionType;
        private BriteMex.Utility.ComboBoxHelper<AppliedRedd> comboHelperAppliedRedd;
        private BriteMex.Utility.ComboBoxHelper<CustomCouplerAdapter> comboHelperCoupler;
        private BriteMex.Utility.ComboBoxHelper<CustomEarpiece> comboHelperEarpiece;
        private BriteMex.Utility.ComboBoxHelper<CustomReugOrientation> comboHelperReugOrientation;

        #endregion Combo helpers

        /// <summary>
        /// Kept here as well as being passed to the base constructor.
        /// </summary>
        private BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter recdCouplerAdapter;
        private BriteMex.Data.RemHit.Rem200_4.TEarpiece recdEarpiece;

        #region Constructors

        /// <summary>
        /// Only builds the controls: localFittingDetails and every helper stay null, so the code
        /// that reads or writes fitting details needs the other constructor.
        /// </summary>
        public FittingDetailsControlCustom()
        {
            InitializeComponent();
        }

        public FittingDetailsControlCustom(BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase fittingDetailsPrivate,
            BriteMex.Plugin.Rem.IFittingDetailsCommon fittingDetailsPublic,
            BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter recdCouplerAdapter,
            BriteMex.Data.RemHit.Rem200_4.TEarpiece recdEarpiece,
            RemMeasurement remMeasurementSettings,
            Dictionary<BriteMex.Plugin.Rem.DataTypes.TargetRuleType, TargetRulesCapability> targetRulesCapabilities,
            BriteMex.Plugin.Rem.DataTypes.TargetRuleType targetRule,
            bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, recdCouplerAdapter, recdEarpiece, remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
            // Throws InvalidCastException if the private details are not a FittingDetailsCustom.
            this.localFittingDetails = (FittingDetailsCustom)fittingDetailsPrivate; //More explicit help in finding the final FittingDetails

            this.recdCouplerAdapter = recdCouplerAdapter;
            this.recdEarpiece = recdEarpiece;

            // Must run before any helper is created, because CreateComboHelper is given the combo
            // fields this call assigns.
            InitializeComponent();

            // Each helper is created before UpdateControl is called on it, so the combo opens
            // showing the stored value.
            CreateComboHelper<ClientType>(ref this.comboHelperClientType, ref this.comboBoxClientType, null);
            comboHelperClientType.UpdateControl(localFittingDetails.CustomClientType);

            // A stored value equal to Constants.DefaultBirthDate is treated as unset, so the
            // picker keeps its designer value of 1 January 1990.
            if (localFittingDetails.CustomBirthDateTime != Constants.DefaultBirthDate)
            {
                dateTimePickerBirthDate.Value = localFittingDetails.CustomBirthDateTime;
            }

            // Writes the picker's value into CustomBirthDateTime, so an unset date is stored as
            // the picker's default, and then raises PropertyChanged.
            this.OnPropertyChanged();

            // Subscribed only after the initial value is set, so loading the stored date does not
            // raise this handler; OnPropertyChanged above already copied it.
            dateTimePickerBirthDate.ValueChanged += dateTimePickerBirthDate_ValueChanged;

            CreateComboHelper<CustomHearingAidType>(ref this.comboHelperHiType, ref this.comboBoxHiType, null);
            comboHelperHiType.UpdateControl(localFittingDetails.CustomHearingAidType);

            CreateComboHelper<CustomVentingType>(ref this.comboHelperVenting, ref this.comboBoxVenting, null);
            comboHelperVenting.UpdateControl(localFittingDetails.CustomVentingType);

            CreateComboHelper<Aurality>(ref this.comboHelperAmplification, ref this.comboBoxAmplification, null);
            comboHelperAmplification.UpdateControl(localFittingDetails.CustomAmplification);

            CreateComboHelper<CustomTransducer>(ref this.comboHelperTransducer, ref this.comboBoxTransducer, null);
            comboHelperTransducer.UpdateControl(localFittingDetails.CustomTransducer);

            CreateComboHelper<UseBoneConduction>(ref this.comboHelperUseBoneConduction, ref this.comboBoxUseBoneConduction, null);
            // The stored field is a bool while the combo shows the UseBoneConduction enum: true
            // maps to Yes, false to No, and comboHelper_Checked maps back the same way.
            comboHelperUseBoneConduction.UpdateControl(localFittingDetails.CustomBoneConduction ? UseBoneConduction.Yes : UseBoneConduction.No);

            CreateComboHelper<AppliedUcl>(ref this.comboHelperAppliedUcl, ref this.comboBoxAppliedUcl, null);
            comboHelperAppliedUcl.UpdateControl(localFittingDetails.CustomAppliedUcl);

            CreateComboHelper<CustomProgramType>(ref this.comboHelperProgramType, ref this.comboBoxProgramType, null);
            comboHelperProgramType.UpdateControl(localFittingDetails.CustomProgramType);

            CreateComboHelper<CustomNoOfChannelsType>(ref this.comboHelperNumberOfChannels, ref this.comboBoxNumberOfChannels, null);
            // The channel count is stored as an int and cast to the enum, so the combo can only
            // show counts that have a matching CustomNoOfChannelsType member.
            comboHelperNumberOfChannels.UpdateControl((CustomNoOfChannelsType)localFittingDetails.CustomNumberOfChannels);

            CreateComboHelper<CompressionType>(ref this.comboHelperCompressionType, ref this.comboBoxCompressionType, null);
            comboHelperCompressionType.UpdateControl(localFittingDetails.CustomCompressionType);

            CreateComboHelper<AppliedRedd>(ref this.comboHelperAppliedRedd, ref this.comboBoxAppliedRedd, null);
            comboHelperAppliedRedd.UpdateControl(localFittingDetails.CustomAppliedRedd);

            CreateComboHelper<CustomCouplerAdapter>(ref this.comboHelperCoupler, ref this.comboBoxCoupler, null);
            comboHelperCoupler.UpdateControl(localFittingDetails.CustomCouplerAdapter);

            CreateComboHelper<CustomEarpiece>(ref this.comboHelperEarpiece, ref this.comboBoxEarpiece, null);
            comboHelperEarpiece.UpdateControl(localFittingDetails.CustomEarpiece);

            CreateComboHelper<CustomReugOrientation>(ref this.comboHelperReugOrientation, ref this.comboBoxReugOrientation, null);
            comboHelperReugOrientation.UpdateControl(localFittingDetails.CustomOrientation);

            // Runs after every custom combo has been created and loaded with its stored value.
            InitializeBase();

            //Debug hack for easy access to state saver during coding.
            buttonDebugSaveState.Visible = !ignoreAvailability;
        }

        #endregion Constructors

        /// <summary>
        /// Enables or disables only the coupler and earpiece combos; the controls stay visible
        /// either way.
        /// </summary>
        internal override void ShowRecdTypeSelections(bool show)
        {
            comboBoxCoupler.Enabled = show;
            comboBoxEarpiece.Enabled = show;
        }

        protected internal override bool GenderVisible => true;

        #region Commit code

        /// <summary>
        /// This part of code is only for storing the combobox values to the extended fitting
        /// details class
        /// </summary>
        internal override void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<object> e)
        {
            // Each branch checks the sender's generic helper type, so exactly one branch matches
            // for any helper made here; a sender of any other type changes nothing.
            if (sender is BriteMex.Utility.ComboBoxHelper<CustomHearingAidType>)
            {
                this.localFittingDetails.CustomHearingAidType = (CustomHearingAidType)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomVentingType>)
            {
                this.localFittingDetails.CustomVentingType = (CustomVentingType)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<Aurality>)
            {
                this.localFittingDetails.CustomAmplification = (Aurality)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomTransducer>)
            {
                this.localFittingDetails.CustomTransducer = (CustomTransducer)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<ClientType>)
            {
                this.localFittingDetails.CustomClientType = (ClientType)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<UseBoneConduction>)
            {
                // Turns the combo's enum back into the stored bool: only Yes gives true.
                this.localFittingDetails.CustomBoneConduction = ((UseBoneConduction)e.Value == UseBoneConduction.Yes);
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<AppliedUcl>)
            {
                this.localFittingDetails.CustomAppliedUcl = (AppliedUcl)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomProgramType>)
            {
                this.localFittingDetails.CustomProgramType = (CustomProgramType)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomNoOfChannelsType>)
            {
                // Stores the enum's underlying integer, which reverses the cast made when the
                // combo was loaded.
                this.localFittingDetails.CustomNumberOfChannels = ((int)((CustomNoOfChannelsType)e.Value));
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CompressionType>)
            {
                this.localFittingDetails.CustomCompressionType = (CompressionType)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<AppliedRedd>)
            {
                this.localFittingDetails.CustomAppliedRedd = (AppliedRedd)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomCouplerAdapter>)
            {
                this.localFittingDetails.CustomCouplerAdapter = (CustomCouplerAdapter)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomEarpiece>)
            {
                this.localFittingDetails.CustomEarpiece = (CustomEarpiece)e.Value;
            }

            if (sender is BriteMex.Utility.ComboBoxHelper<CustomReugOrientation>)
            {
                this.localFittingDetails.CustomOrientation = (CustomReugOrientation) e.Value;
            }
        }

        #endregion Commit code

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler DebugSaveState;

        /// <summary>
        /// Syncs the birth date into the fitting details first, so anyone handling PropertyChanged
        /// reads the current date.
        /// </summary>
        public void OnPropertyChanged()
        {
            this.ChangeClientTypeOnSelectedNewTargetRule();

            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot make the call fail.
            var h = this.PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs("Value"));
            }
        }

        /// <summary>
        /// Runs on every picker change, so CustomBirthDateTime always follows the picker once
        /// construction has finished.
        /// </summary>
        private void dateTimePickerBirthDate_ValueChanged(object sender, EventArgs e)
        {
            this.ChangeClientTypeOnSelectedNewTargetRule();
        }

        /// <summary>
        /// Its only effect is to copy the picker's date into the fitting details; it reads no
        /// target rule and does not touch the client type.
        /// </summary>
        private void ChangeClientTypeOnSelectedNewTargetRule()
        {
            this.localFittingDetails.CustomBirthDateTime = this.dateTimePickerBirthDate.Value;
        }

        #endregion

        /// <summary>
        /// Hides the ABR note first, so any transducer other than AbrTip or AbrMold leaves it
        /// hidden.
        /// </summary>
        private void comboBoxTransducer_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Hard coded code.
            this.labelAbrNote.Visible = false;  //Start with hiding the note
            // Switches on the value already stored in the fitting details, not on the combo's
            // current selection.
            switch (this.localFittingDetails.CustomTransducer)
            {
                // ABR transducers force bone conduction off and lock its combo, so a stored
                // true cannot survive this choice.
                case (CustomTransducer.AbrTip):
                case (CustomTransducer.AbrMold):
                    this.labelAbrNote.Text = StringResources.strAbrNone;
                    this.labelAbrNote.Visible = true;
                    //Reset Bone Conductor
                    comboBoxUseBoneConduction.Enabled = false;
                    this.localFittingDetails.CustomBoneConduction = false;
                    comboHelperUseBoneConduction.UpdateControl(localFittingDetails.CustomBoneConduction ? UseBoneConduction.Yes : UseBoneConduction.No);
                    break;

                default:
                    break;
            }
        }

        public override bool HasAdvancedSettings => true;

        /// <summary>
        /// Raises DebugSaveState only when something has subscribed; the button is hidden when
        /// ignoreAvailability is true.
        /// </summary>
        private void buttonDebugSaveState_Click(object sender, EventArgs e)
        {
            if (DebugSaveState != null)
                DebugSaveState(this, EventArgs.Empty);
        }
    }
}
