/*
 * A Windows Forms control for editing the NAL-NL1 fitting details. It fills its combo boxes, text
 * box and date picker from a FittingDetailsNalNl1 object and writes each user change straight back
 * into that same object. Combo selections arrive through the overridden comboHelper_Checked, which
 * routes on the generic type of the ComboBoxHelper that sent them. The compression threshold and
 * birth date have their own handlers. The hearing aid type is shown as one combined choice but
 * stored as two fields, type and tubing, so three private mapping methods convert between the two
 * forms. The constructor needs a fixed order: build the controls, load the values, attach the
 * change handlers, then call InitializeBase last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    /// <summary>
    /// Needs the private fitting details to be a FittingDetailsNalNl1, because the constructor
    /// casts to that type and every handler writes through the cast result.
    /// </summary>
    public class FittingDetailsControlNalNl1 : FittingDetailsControlBase
    {
        #region Private variables

        /// <summary>
        /// Same object that was passed to the base constructor. Handlers write into it as soon as
        /// they run, so it always holds the latest edits.
        /// </summary>
        private FittingDetailsNalNl1 localFittingDetails;

        /// <summary>
        /// Each helper has a different type argument, and comboHelper_Checked relies on that to
        /// tell the senders apart. The helpers are readonly but still get assigned, because the
        /// constructor passes them by ref to CreateComboHelper.
        /// </summary>
        private readonly ComboBoxHelper<NalNl1HearingAidTypePresentation> comboHelperHiType;
        private readonly ComboBoxHelper<NalNl1VentingType> comboHelperVenting;
        private readonly ComboBoxHelper<Aurality> comboHelperAmplification;
        private readonly ComboBoxHelper<NalNl1Transducer> comboHelperTransducer;
        private readonly ComboBoxHelper<UseBoneConduction> comboHelperUseBoneConduction;
        private readonly ComboBoxHelper<NalNl1NoOfChannelsType> comboHelperNumberOfChannels;
        private readonly ComboBoxHelper<AppliedRedd> comboHelperAppliedRedd;
        private readonly ComboBoxHelper<NalNl1RECDType> comboHelperRecdType;
        private readonly ComboBoxHelper<NalNl1Orientation> comboHelperReugOrientation;
        private readonly ComboBoxHelper<NalNl1Limiting> comboHelperLimiting;
        private readonly ComboBoxHelper<NalNL1TargetType> comboHelperTargetType;

        /// <summary>
        /// Kept here as well as passed to the base constructor.
        /// </summary>
        TCouplerAdapter recdCouplerAdapter;
        TEarpiece recdEarpiece;

        /// <summary>
        /// Requierd designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Private controls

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
        private System.Windows.Forms.Label labelReugOrientation;

        private System.Windows.Forms.ComboBox comboBoxRecdType;
        private System.Windows.Forms.Label labelRecdType;

        private System.Windows.Forms.ComboBox comboBoxAppliedRedd;
        private System.Windows.Forms.Label labelAppliedRedd;
        private System.Windows.Forms.ComboBox comboBoxNumberOfChannels;
        private System.Windows.Forms.Label labelNumberOfChannels;
        private System.Windows.Forms.ComboBox comboBoxReugOrientation;
        private System.Windows.Forms.Label labelCompressionThreshold;

        private System.Windows.Forms.TextBox textBoxCompressionThreshold;
        private System.Windows.Forms.ComboBox comboBoxLimiting;
        private System.Windows.Forms.Label labelLimiting;
        private System.Windows.Forms.DateTimePicker dateTimePickerBirthDate;
        private System.Windows.Forms.Label labelDateOfBirth;
        private Label labelTargetType;
        private ComboBox comboBoxTargetType;

        #endregion

        /// <summary>
        /// Only builds the controls. No fitting details are bound, so localFittingDetails and every
        /// combo helper stay null.
        /// </summary>
        public FittingDetailsControlNalNl1()
        {
            InitializeComponent();
        }

        public FittingDetailsControlNalNl1(Data.FittingDetails_200_2.FittingDetailsBase fittingDetailsPrivate,
            IFittingDetailsCommon fittingDetailsPublic, TCouplerAdapter recdCouplerAdapter, TEarpiece recdEarpiece,
            RemMeasurement remMeasurementSettings,
            System.Collections.Generic.Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities,
            TargetRuleType targetRule, bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, recdCouplerAdapter, recdEarpiece,
                  remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
            InitializeComponent();

            // Throws InvalidCastException if the caller passes any other FittingDetailsBase
            // subtype.
            localFittingDetails = (FittingDetailsNalNl1)fittingDetailsPrivate;
            this.recdCouplerAdapter = recdCouplerAdapter;
            this.recdEarpiece = recdEarpiece;

            // The picker keeps its value from InitializeComponent unless a birth date other than
            // Constants.DefaultBirthDate is stored, so an unset date never replaces the picker's
            // default.
            if (localFittingDetails.NalNl1BirthDateTime != Constants.DefaultBirthDate)
            {
                dateTimePickerBirthDate.Value = localFittingDetails.NalNl1BirthDateTime;
            }

            OnPropertyChanged();
            // The handler is attached only after the picker's value has been set, so loading the
            // stored date does not write straight back into the fitting details.
            dateTimePickerBirthDate.ValueChanged += new EventHandler(dateTimePickerBirthDate_ValueChanged);

            // ComboboxHelpers
            CreateComboHelper(ref comboHelperHiType, ref comboBoxHiType);
            // Two stored fields become one displayed choice. For example, BTE with tubing Libby4
            // shows as BTE_Libby4, and CIC shows as CIC whatever the tubing is.
            comboHelperHiType.UpdateControl(
                GetNalNl1HearingAidTypeForPresentation(localFittingDetails.NalNl1HearingAidType, localFittingDetails.NalNl1Tubing));
            CreateComboHelper(ref comboHelperVenting, ref comboBoxVenting);
            comboHelperVenting.UpdateControl(localFittingDetails.NalNl1VentingType);
            CreateComboHelper(ref comboHelperAmplification, ref comboBoxAmplification);
            comboHelperAmplification.UpdateControl(localFittingDetails.NalNl1Amplification);
            CreateComboHelper(ref comboHelperTransducer, ref comboBoxTransducer);
            comboHelperTransducer.UpdateControl(localFittingDetails.NalNl1Transducer);
            CreateComboHelper(ref comboHelperUseBoneConduction, ref comboBoxUseBoneConduction);
            // The stored bool is shown as a Yes/No enum, and comboHelper_Checked converts it back.
            comboHelperUseBoneConduction.UpdateControl(localFittingDetails.NalNl1BoneConduction
                        ? UseBoneConduction.Yes : UseBoneConduction.No);
            CreateComboHelper(ref comboHelperLimiting, ref comboBoxLimiting);
            comboHelperLimiting.UpdateControl(localFittingDetails.NalNl1Limiting);
            CreateComboHelper(ref comboHelperNumberOfChannels, ref comboBoxNumberOfChannels);
            // The stored int is cast to the enum, so the entry shown is whichever member has that
            // underlying value. For example, a stored 4 selects the member whose value is 4.
            comboHelperNumberOfChannels.UpdateControl((NalNl1NoOfChannelsType)localFittingDetails.NalNl1NumberOfChannels);
            // The text is filled before TextChanged is subscribed, so the initial value is not
            // validated or written back.
            textBoxCompressionThreshold.Text = localFittingDetails.NalNl1CompressionThreshold.ToString();
            textBoxCompressionThreshold.TextChanged += new System.EventHandler(textBoxCompressionThreshold_TextChanged);
            CreateComboHelper(ref comboHelperAppliedRedd, ref comboBoxAppliedRedd);
            comboHelperAppliedRedd.UpdateControl(localFittingDetails.NalNl1AppliedRedd);
            CreateComboHelper(ref comboHelperRecdType, ref comboBoxRecdType);
            comboHelperRecdType.UpdateControl(localFittingDetails.NalNl1RECDType);
            CreateComboHelper(ref comboHelperReugOrientation, ref comboBoxReugOrientation);
            comboHelperReugOrientation.UpdateControl(localFittingDetails.NalNl1Orientation);
            CreateComboHelper(ref comboHelperTargetType, ref comboBoxTargetType);
            comboHelperTargetType.UpdateControl(localFittingDetails.NalNl1TargetType);

            // Base event-handler
            InitializeBase();
        }
        /// <summary>
        /// Enables or disables only the RECD type combo box, then reselects the stored RECD type so
        /// the display matches the fitting details.
        /// </summary>
        internal override void ShowRecdTypeSelections(bool show)
        {
            comboBoxRecdType.Enabled = show;
            comboHelperRecdType.UpdateControl(((FittingDetailsNalNl1)localFittingDetails).NalNl1RECDType);
        }

        /// <summary>
        /// Routes on the runtime type of the sending helper and casts the boxed e.Value back to
        /// that helper's enum. A sender that matches none of the branches changes nothing.
        /// </summary>
        internal override void comboHelper_Checked(object sender, BriteMex.Plugin.EventArgs<Object> e)
        {
            if (sender is ComboBoxHelper<NalNl1HearingAidTypePresentation>)
            {
                // One presentation value is split into two fields. For example, BTE_Libby3 gives
                // type BTE and tubing Libby3, and ITE gives type ITE and tubing None.
                localFittingDetails.NalNl1HearingAidType = GetNalNl1HearingAidType((NalNl1HearingAidTypePresentation)e.Value);
                localFittingDetails.NalNl1Tubing = GetNalNl1Tubing((NalNl1HearingAidTypePresentation)e.Value);
            }
            if (sender is ComboBoxHelper<NalNl1VentingType>)
            {
                localFittingDetails.NalNl1VentingType = (NalNl1VentingType)e.Value;
            }
            if (sender is ComboBoxHelper<Aurality>)
            {
                localFittingDetails.NalNl1Amplification = (Aurality)e.Value;
            }
            if (sender is ComboBoxHelper<NalNl1Transducer>)
            {
                localFittingDetails.NalNl1Transducer = (NalNl1Transducer)e.Value;
            }
            if (sender is ComboBoxHelper<UseBoneConduction>)
            {
                localFittingDetails.NalNl1BoneConduction =
                    ((UseBoneConduction)e.Value == UseBoneConduction.Yes) ? true : false;
            }
            if (sender is ComboBoxHelper<AppliedUcl>)
            {
                localFittingDetails.NalNl1AppliedUcl = (AppliedUcl)e.Value;
            }
            if (sender is ComboBoxHelper<NalNl1Limiting>)
            {
                localFittingDetails.NalNl1Limiting = (NalNl1Limiting)e.Value;
            }
            if (sender is ComboBoxHelper<NalNl1NoOfChannelsType>)
            {
                // Reverse of the cast made when the control was loaded: the enum's underlying
                // value is stored as the channel count.
                localFittingDetails.NalNl1NumberOfChannels =
                    (int)(NalNl1NoOfChannelsType)e.Value;
            }
            if (sender is ComboBoxHelper<AppliedRedd>)
            {
                localFittingDetails.NalNl1AppliedRedd = (AppliedRedd)e.Value;
            }
            if (sender is ComboBoxHelper<NalNl1RECDType>)
            {
                localFittingDetails.NalNl1RECDType = (NalNl1RECDType)e.Value;
            }
            if (sender is ComboBoxHelper<NalNl1Orientation>)
            {
                localFittingDetails.NalNl1Orientation = (NalNl1Orientation)e.Value;
            }
            if (sender is ComboBoxHelper<NalNL1TargetType>)
            {
                localFittingDetails.NalNl1TargetType = (NalNL1TargetType)e.Value;
            }
        }

        #region Event-Handlers

        /// <summary>
        /// Runs on every keystroke, so values typed along the way get stored. Typing 150 stores 1,
        /// then 15; at 150 it shows a warning and puts the text back to 15. The limits are
        /// inclusive, so 1 and 100 are accepted and 0 and 101 are not.
        /// </summary>
        private void textBoxCompressionThreshold_TextChanged(object sender, System.EventArgs e)
        {
            int lowLimitCT = 1;
            int highLimitCT = 100;

            try
            {
                // Convert.ToInt32 throws on text that isn't a number, on an empty box and on a
                // number too large for an int. The catch below swallows that, so the stored
                // threshold keeps its previous value.
                int typedValue = Convert.ToInt32(textBoxCompressionThreshold.Text);   // Convert typed string to int...

                if ((typedValue < lowLimitCT) || (typedValue > highLimitCT))
                {
                    ExceptionHandler.ShowWarningDialog(ErrorCode.UnexpectedCompressionThreshold,
                        string.Format(StringResources.strCompressionThrError, lowLimitCT, highLimitCT), MessageBoxButtons.OK);
                    // Setting Text raises TextChanged again, and that nested call re-validates the
                    // restored stored value.
                    textBoxCompressionThreshold.Text = localFittingDetails.NalNl1CompressionThreshold.ToString();
                }
                else
                {
                    localFittingDetails.NalNl1CompressionThreshold = typedValue;
                }
            }
            catch { } // Do nothing, not a valid int
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation. The property name sent is always "Value".
        /// </summary>
        public void OnPropertyChanged()
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs("Value"));
        }


        /// <summary>
        /// Copies the picker's value into the fitting details unchanged, time part included.
        /// </summary>
        private void dateTimePickerBirthDate_ValueChanged(object sender, EventArgs e)
        {
            localFittingDetails.NalNl1BirthDateTime = dateTimePickerBirthDate.Value;
        }

        #region Properties

        /// <summary>
        /// This control always reports advanced settings.
        /// </summary>
        public override bool HasAdvancedSettings
        {
            get { return true; }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Map the <see cref="NalNl1HearingAidTypePresentation"/> to <see cref="NalNl1HearingAidType"/>
        /// </summary>
        /// <param name="nalNl1HearingAidType"></param>
        /// <returns></returns>
        private NalNl1HearingAidType GetNalNl1HearingAidType(NalNl1HearingAidTypePresentation nalNl1HearingAidType)
        {
            // Every BTE variant collapses to plain BTE; the tubing is kept separately by
            // GetNalNl1Tubing. Any other value throws ArgumentOutOfRangeException.
            switch (nalNl1HearingAidType)
            {
                case NalNl1HearingAidTypePresentation.CIC: return NalNl1HearingAidType.CIC;
                case NalNl1HearingAidTypePresentation.ITC: return NalNl1HearingAidType.ITC;
                case NalNl1HearingAidTypePresentation.ITE: return NalNl1HearingAidType.ITE;

                case NalNl1HearingAidTypePresentation.BTE_N13:
                case NalNl1HearingAidTypePresentation.BTE_Libby3:
                case NalNl1HearingAidTypePresentation.BTE_Libby4:
                case NalNl1HearingAidTypePresentation.BTE_Cfa2Horn:
                case NalNl1HearingAidTypePresentation.BTE_Cfa3SteppedBore:
                case NalNl1HearingAidTypePresentation.BTE_6C5:
                case NalNl1HearingAidTypePresentation.BTE_6C10:
                    return NalNl1HearingAidType.BTE;
                default:
                    throw new ArgumentOutOfRangeException(string.Format("'{0}' is not a valid NalNl1HearingAidType", nalNl1HearingAidType));
            }
        }

        /// <summary>
        /// Map <see cref="NalNl1HearingAidTypePresentation"/> to <see cref="NalNl1Tubing"/>
        /// </summary>
        /// <param name="nalNl1HearingAidType"></param>
        /// <returns></returns>
        private NalNl1Tubing GetNalNl1Tubing(NalNl1HearingAidTypePresentation nalNl1HearingAidType)
        {
            // The in-ear types (CIC, ITC, ITE) have no tubing, and each BTE variant maps to its
            // own tubing value. Any other value throws.
            switch (nalNl1HearingAidType)
            {
                case NalNl1HearingAidTypePresentation.CIC:
                case NalNl1HearingAidTypePresentation.ITC:
                case NalNl1HearingAidTypePresentation.ITE:
                    return NalNl1Tubing.None;

                case NalNl1HearingAidTypePresentation.BTE_N13: return NalNl1Tubing.N13;
                case NalNl1HearingAidTypePresentation.BTE_Libby3: return NalNl1Tubing.Libby3;
                case NalNl1HearingAidTypePresentation.BTE_Libby4: return NalNl1Tubing.Libby4;
                case NalNl1HearingAidTypePresentation.BTE_Cfa2Horn: return NalNl1Tubing.Cfa2Horn;
                case NalNl1HearingAidTypePresentation.BTE_Cfa3SteppedBore: return NalNl1Tubing.Cfa3SteppedBore;
                case NalNl1HearingAidTypePresentation.BTE_6C5: return NalNl1Tubing._6C5;
                case NalNl1HearingAidTypePresentation.BTE_6C10: return NalNl1Tubing._6C10;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("'{0}' is not a valid NalNl1HearingAidType", nalNl1HearingAidType));
            }
        }

        /// <summary>
        /// Maps <see cref="NalNl1HearingAidType"/> and <see cref="NalNl1Tubing"/> to <see cref="NalNl1HearingAidTypePresentation"/>
        /// </summary>
        /// <param name="hiType"></param>
        /// <param name="tubing"></param>
        /// <returns></returns>
        private NalNl1HearingAidTypePresentation GetNalNl1HearingAidTypeForPresentation(NalNl1HearingAidType hiType, NalNl1Tubing tubing)
        {
            // Reverse of the two methods above, used when loading. BTE with tubing None is shown
            // as BTE_N13; if that entry is then chosen in the combo box, mapping it back stores
            // tubing N13 rather than None.
            switch (hiType)
            {
                case NalNl1HearingAidType.CIC: return NalNl1HearingAidTypePresentation.CIC;
                case NalNl1HearingAidType.ITC: return NalNl1HearingAidTypePresentation.ITC;
                case NalNl1HearingAidType.ITE: return NalNl1HearingAidTypePresentation.ITE;

                case NalNl1HearingAidType.BTE:
                    switch (tubing)
                    {
                        case NalNl1Tubing.Libby4: return NalNl1HearingAidTypePresentation.BTE_Libby4;
                        case NalNl1Tubing.Libby3: return NalNl1HearingAidTypePresentation.BTE_Libby3;
                        case NalNl1Tubing.Cfa2Horn: return NalNl1HearingAidTypePresentation.BTE_Cfa2Horn;
                        case NalNl1Tubing.Cfa3SteppedBore: return NalNl1HearingAidTypePresentation.BTE_Cfa3SteppedBore;
                        case NalNl1Tubing.N13: return NalNl1HearingAidTypePresentation.BTE_N13;
                        case NalNl1Tubing._6C5: return NalNl1HearingAidTypePresentation.BTE_6C5;
                        case NalNl1Tubing._6C10: return NalNl1HearingAidTypePresentation.BTE_6C10;
                        case NalNl1Tubing.None: return NalNl1HearingAidTypePresentation.BTE_N13;
                        default:
                            throw new ArgumentOutOfRangeException(string.Format("'{0}' is not a valid NalNl1Tubing", tubing));
                    }
                default:
                    throw new ArgumentOutOfRangeException(string.Format("'{0}' is not a valid NalNl1HearingAidType", hiType));
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, not from a
            // finalizer. The base class then releases the rest.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FittingDetailsControlNalNl1));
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
            this.labelReugOrientation = new System.Windows.Forms.Label();
            this.comboBoxRecdType = new System.Windows.Forms.ComboBox();
            this.labelRecdType = new System.Windows.Forms.Label();
            this.comboBoxAppliedRedd = new System.Windows.Forms.ComboBox();
            this.labelAppliedRedd = new System.Windows.Forms.Label();
            this.comboBoxNumberOfChannels = new System.Windows.Forms.ComboBox();
            this.labelNumberOfChannels = new System.Windows.Forms.Label();
            this.comboBoxReugOrientation = new System.Windows.Forms.ComboBox();
            this.labelCompressionThreshold = new System.Windows.Forms.Label();
            this.textBoxCompressionThreshold = new System.Windows.Forms.TextBox();
            this.comboBoxLimiting = new System.Windows.Forms.ComboBox();
            this.labelLimiting = new System.Windows.Forms.Label();
            this.dateTimePickerBirthDate = new System.Windows.Forms.DateTimePicker();
            this.labelDateOfBirth = new System.Windows.Forms.Label();
            this.labelTargetType = new System.Windows.Forms.Label();
            this.comboBoxTargetType = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelTargetType);
            this.panel1.Controls.Add(this.labelDateOfBirth);
            this.panel1.Controls.Add(this.comboBoxTargetType);
            this.panel1.Controls.Add(this.dateTimePickerBirthDate);
            this.panel1.Controls.Add(this.labelCompressionThreshold);
            this.panel1.Controls.Add(this.comboBoxLimiting);
            this.panel1.Controls.Add(this.textBoxCompressionThreshold);
            this.panel1.Controls.Add(this.labelLimiting);
            this.panel1.Controls.Add(this.comboBoxRecdType);
            this.panel1.Controls.Add(this.labelRecdType);
            this.panel1.Controls.Add(this.comboBoxReugOrientation);
            this.panel1.Controls.Add(this.comboBoxNumberOfChannels);
            this.panel1.Controls.Add(this.labelReugOrientation);
            this.panel1.Controls.Add(this.comboBoxAppliedRedd);
            this.panel1.Controls.Add(this.labelAppliedRedd);
            this.panel1.Controls.Add(this.labelNumberOfChannels);
            this.panel1.Controls.Add(this.comboBoxAmplification);
            this.panel1.Controls.Add(this.labelAmplification);
            this.panel1.Controls.Add(this.comboBoxVenting);
            this.panel1.Controls.Add(this.comboBoxUseBoneConduction);
            this.panel1.Controls.Add(this.labelVenting);
            this.panel1.Controls.Add(this.labelUseBoneConduction);
            this.panel1.Controls.Add(this.comboBoxTransducer);
            this.panel1.Controls.Add(this.labelTransducer);
            this.panel1.Controls.Add(this.comboBoxHiType);
            this.panel1.Controls.Add(this.labelHiType);
            this.panel1.Controls.SetChildIndex(this.labelHiType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxHiType, 0);
            this.panel1.Controls.SetChildIndex(this.labelTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTransducer, 0);
            this.panel1.Controls.SetChildIndex(this.labelUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.labelVenting, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxUseBoneConduction, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxVenting, 0);
            this.panel1.Controls.SetChildIndex(this.labelAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAmplification, 0);
            this.panel1.Controls.SetChildIndex(this.labelNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.labelAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRedd, 0);
            this.panel1.Controls.SetChildIndex(this.labelReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxNumberOfChannels, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxReugOrientation, 0);
            this.panel1.Controls.SetChildIndex(this.labelRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxRecdType, 0);
            this.panel1.Controls.SetChildIndex(this.labelLimiting, 0);
            this.panel1.Controls.SetChildIndex(this.textBoxCompressionThreshold, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxLimiting, 0);
            this.panel1.Controls.SetChildIndex(this.labelCompressionThreshold, 0);
            this.panel1.Controls.SetChildIndex(this.dateTimePickerBirthDate, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetType, 0);
            this.panel1.Controls.SetChildIndex(this.labelDateOfBirth, 0);
            this.panel1.Controls.SetChildIndex(this.labelTargetType, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedReug, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxAppliedRecd, 0);
            this.panel1.Controls.SetChildIndex(this.comboBoxTargetRule, 0);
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
            // comboBoxReugOrientation
            //
            this.comboBoxReugOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxReugOrientation.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxReugOrientation, "comboBoxReugOrientation");
            this.comboBoxReugOrientation.Name = "comboBoxReugOrientation";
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
            // FittingDetailsControlNalNl1
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            resources.ApplyResources(this, "$this");
            this.Name = "FittingDetailsControlNalNl1";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
