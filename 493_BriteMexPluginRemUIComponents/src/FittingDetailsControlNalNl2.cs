/*
 * Shows and edits one set of NAL-NL2 fitting details in a WinForms control built on
 * FittingDetailsControlBase. The constructor casts the private fitting details to the NAL-NL2
 * type. For each setting it creates a ComboBoxHelper, shows the stored value in it, and then calls
 * InitializeBase. After that, user picks come back through comboHelper_Checked, which finds the
 * setting by the helper's generic type and writes the value into that same details object. The
 * compression threshold text box and the birth-date picker have their own handlers. Hearing-aid
 * type and tubing are stored as two fields but shown as one combined list entry, and the three
 * mapping methods translate between the two forms.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using FittingDetailsNalNl2 = BriteMex.Plugin.Rem.Data.FittingDetails_200_5.FittingDetailsNalNl2;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Components
{
    public partial class FittingDetailsControlNalNl2 : FittingDetailsControlBase
    {
        /// <summary>
        /// The same object passed to the base constructor as the private fitting details, cast to
        /// the NAL-NL2 type. Every handler in this class writes straight into it, so edits take
        /// effect as soon as a control changes.
        /// </summary>
        private readonly FittingDetailsNalNl2 localFittingDetails;
        /// <summary>
        /// Shows the combined hearing-aid type and tubing list. Its values are split back into two
        /// fields in comboHelper_Checked.
        /// </summary>
        readonly ComboBoxHelper<NalNl2HearingAidTypePresentation> comboHelperHiType;
        readonly ComboBoxHelper<NalNl2VentingType> comboHelperVenting;
        readonly ComboBoxHelper<NalNl2Fitting> comboHelperFitting;
        readonly ComboBoxHelper<NalNl2Transducer> comboHelperTransducer;
        readonly ComboBoxHelper<NalNl2ClientType> comboHelperClientType;
        readonly ComboBoxHelper<UseBoneConduction> comboHelperUseBoneConduction;
        readonly ComboBoxHelper<NalNl2Limiting> comboHelperLimiting;
        readonly ComboBoxHelper<NalNl2CompSpeed> comboHelperCompressionSpeed;
        /// <summary>
        /// Works on an enum, while the details store the channel count as an int. Values are cast
        /// between the two, so the stored int must equal the underlying value of an enum member.
        /// </summary>
        readonly ComboBoxHelper<NalNl2NoOfChannelsType> comboHelperNumberOfChannels;
        readonly ComboBoxHelper<NalNl2Experience> comboHelperExperience;
        readonly ComboBoxHelper<NalNl2Language> comboHelperLanguageType;
        readonly ComboBoxHelper<NalNl2Orientation> comboHelperReugOrientation;
        readonly ComboBoxHelper<NalNl2FittingDepth> comboHelperFittingDepth;
        /// <summary>
        /// Has no field of its own in the details. Its value is derived from the stored coupler and
        /// earpiece, and a selection is split back into them.
        /// </summary>
        readonly ComboBoxHelper<RecdType> comboHelperRecdType;
        readonly ComboBoxHelper<NalNL2TargetType> comboHelperTargetType;
        /// <summary>
        /// Kept from the constructor arguments alongside recdEarpiece; both are also handed to the
        /// base constructor.
        /// </summary>
        readonly TCouplerAdapter recdCouplerAdapter;
        readonly TEarpiece recdEarpiece;

        /// <summary>
        /// Builds only the designer layout. Nothing is bound, localFittingDetails and every helper
        /// stay null, and the picker and text box handlers are never attached.
        /// </summary>
        public FittingDetailsControlNalNl2()
        {
            InitializeComponent();
        }

        public FittingDetailsControlNalNl2(FittingDetailsBase fittingDetailsPrivate, 
                                           IFittingDetailsCommon fittingDetailsPublic, 
                                           TCouplerAdapter recdCouplerAdapter, 
                                           TEarpiece recdEarpiece,
                                           RemMeasurement remMeasurementSettings,
                                           System.Collections.Generic.Dictionary<TargetRuleType, TargetRulesCapability> targetRulesCapabilities,
                                           TargetRuleType targetRule,
                                           bool ignoreAvailability)
            : base(fittingDetailsPrivate, targetRule, fittingDetailsPublic, recdCouplerAdapter, recdEarpiece, remMeasurementSettings, targetRulesCapabilities, ignoreAvailability)
        {
            InitializeComponent();

            // Throws InvalidCastException if the caller passes details of another target rule.
            localFittingDetails = (FittingDetailsNalNl2)fittingDetailsPrivate;

            this.recdCouplerAdapter = recdCouplerAdapter;
            this.recdEarpiece = recdEarpiece;

            //#1
            CreateComboHelper(ref comboHelperClientType, ref comboBoxClientType, null);
            comboHelperClientType.UpdateControl(localFittingDetails.NalNl2ClientType);
            // The client type is still loaded and bound, so its stored value is kept even though
            // it cannot be edited here.
            comboBoxClientType.Visible = labelClientType.Visible = false; //child measurements are not allowed yet

            //#2
            if (localFittingDetails.NalNl2BirthDateTime != Constants.DefaultBirthDate)
            {
            // A stored default birth date leaves the picker at the date set in the designer
            // instead of showing the default.
            dateTimePickerBirthDate.Value = localFittingDetails.NalNl2BirthDateTime;
            }
            OnPropertyChanged(); 
            // Subscribed only after the initial value is set, so loading the stored date does not
            // write it back.
            dateTimePickerBirthDate.ValueChanged += dateTimePickerBirthDate_ValueChanged;

            //#3
            CreateComboHelper(ref comboHelperHiType, ref comboBoxHiType, null);            
            // Combines the stored type and tubing into one entry. An Open type or None tubing has
            // no entry of its own and is shown as a BTE entry.
            comboHelperHiType.UpdateControl(GetNalNl2HearingAidTypeForPresentation(localFittingDetails.NalNl2HearingAidType, localFittingDetails.NalNl2Tubing));

            //#4
            CreateComboHelper(ref comboHelperVenting, ref comboBoxVenting, null);
            comboHelperVenting.UpdateControl(localFittingDetails.NalNl2VentingType);

            //#5
            CreateComboHelper(ref comboHelperFitting, ref comboBoxAmplification, null);
            comboHelperFitting.UpdateControl(localFittingDetails.NalNl2Fitting);

            //#6
            CreateComboHelper(ref comboHelperTransducer, ref comboBoxTransducer, null);
            comboHelperTransducer.UpdateControl(localFittingDetails.NalNl2Transducer);
                        
            //#7
            CreateComboHelper(ref comboHelperUseBoneConduction, ref comboBoxUseBoneConduction, null);
            // The stored bool becomes Yes or No for the list; comboHelper_Checked turns it back
            // into a bool.
            comboHelperUseBoneConduction.UpdateControl(localFittingDetails.NalNl2BoneConduction ? UseBoneConduction.Yes : UseBoneConduction.No);
                        
            //#8
            CreateComboHelper(ref comboHelperLimiting, ref comboBoxLimiting, null);
            comboHelperLimiting.UpdateControl(localFittingDetails.NalNl2Limiting);

            //#9
            CreateComboHelper(ref comboHelperNumberOfChannels, ref comboBoxNumberOfChannels, null);
            comboHelperNumberOfChannels.UpdateControl((NalNl2NoOfChannelsType)localFittingDetails.NalNl2NumberOfChannels);

            //#10
            textBoxCompressionThreshold.Text = localFittingDetails.NalNl2CompressionThreshold.ToString();
            // Attached after the initial text is set, so loading the stored threshold skips the
            // range check and its warning.
            textBoxCompressionThreshold.TextChanged += textBoxCompressionThreshold_TextChanged;

            //#11
            CreateComboHelper(ref comboHelperCompressionSpeed, ref comboBoxCompressionSpeed, null);
            comboHelperCompressionSpeed.UpdateControl(localFittingDetails.NalNl2CompSpeed);

            //#12
            CreateComboHelper(ref comboHelperExperience, ref comboBoxExperience, null);
            comboHelperExperience.UpdateControl(localFittingDetails.NalNl2Experience);

            //#13
            CreateComboHelper(ref comboHelperLanguageType, ref comboBoxLanguageType, null);
            comboHelperLanguageType.UpdateControl(localFittingDetails.NalNl2Language);

            //#14
            CreateComboHelper(ref comboHelperReugOrientation, ref comboBoxReugOrientation, null);
            comboHelperReugOrientation.UpdateControl(localFittingDetails.NalNl2Orientation);

            //#15
            CreateComboHelper(ref comboHelperFittingDepth, ref comboBoxDepth, null);
            comboHelperFittingDepth.UpdateControl(localFittingDetails.NalNl2FittingDepth);

            //#16
            CreateComboHelper(ref comboHelperRecdType, ref comboBoxRecdType, null);
            // Combines two stored fields into one list value; ShowRecdTypeSelections repeats this
            // lookup.
            RecdType recdType = EnumUtil.GetRecdType(localFittingDetails.NalNl2Coupler, localFittingDetails.NalNl2Earpiece);
            comboHelperRecdType.UpdateControl(recdType);

            //#17
            CreateComboHelper(ref comboHelperTargetType, ref comboBoxTargetType, null);
            comboHelperTargetType.UpdateControl(localFittingDetails.NalNl2TargetType);

            // Runs last, after every helper of this class has been created and filled.
            InitializeBase();
        }

        /// <summary>
        /// Only enables or disables the list; it stays visible either way. It also re-reads the
        /// coupler and earpiece, so the list matches what is stored whenever it is toggled.
        /// </summary>
        internal override void ShowRecdTypeSelections(bool show)
        {
            comboBoxRecdType.Enabled = show;
            RecdType recdType = EnumUtil.GetRecdType(localFittingDetails.NalNl2Coupler, localFittingDetails.NalNl2Earpiece);
            comboHelperRecdType.UpdateControl(recdType);
        }

        protected internal override bool GenderVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Each branch checks the sender's exact generic helper type, so a helper must wrap the
        /// enum named in its branch. A sender that matches no branch changes nothing.
        /// </summary>
        internal override void comboHelper_Checked(object sender, EventArgs<object> e)
        {
            if (sender is ComboBoxHelper<NalNl2HearingAidTypePresentation>)
            {
                // One presentation value sets two fields. For example, BTE_Libby3 stores type BTE
                // and tubing Libby3.
                localFittingDetails.NalNl2HearingAidType = GetNalNl2HearingAidType((NalNl2HearingAidTypePresentation)e.Value);
                localFittingDetails.NalNl2Tubing = GetNalNl2Tubing((NalNl2HearingAidTypePresentation)e.Value);
            }

            if (sender is ComboBoxHelper<NalNl2VentingType>)
            {
                localFittingDetails.NalNl2VentingType = (NalNl2VentingType)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2Fitting>)
            {
                localFittingDetails.NalNl2Fitting = (NalNl2Fitting)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2Transducer>)
            {
                localFittingDetails.NalNl2Transducer = (NalNl2Transducer)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2ClientType>)
            {
                localFittingDetails.NalNl2ClientType = (NalNl2ClientType)e.Value;
            }

            if (sender is ComboBoxHelper<UseBoneConduction>)
            {
                // Any value other than Yes stores false.
                localFittingDetails.NalNl2BoneConduction = (UseBoneConduction)e.Value == Plugin.Rem.DataTypes.UseBoneConduction.Yes;
            }

            if (sender is ComboBoxHelper<AppliedUcl>)
            {
                localFittingDetails.NalNl2AppliedUcl = (AppliedUcl)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2Limiting>)
            {
                localFittingDetails.NalNl2Limiting = (NalNl2Limiting)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2NoOfChannelsType>)
            {
                localFittingDetails.NalNl2NumberOfChannels = (int)(NalNl2NoOfChannelsType)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2CompSpeed>)
            {
                localFittingDetails.NalNl2CompSpeed = (NalNl2CompSpeed)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2Experience>)
            {
                localFittingDetails.NalNl2Experience = (NalNl2Experience)e.Value;
            }

            if (sender is ComboBoxHelper<NalNl2Language>)
            {
                localFittingDetails.NalNl2Language = (NalNl2Language)e.Value;
            }
    
            if (sender is ComboBoxHelper<NalNl2FittingDepth>)
            {
                localFittingDetails.NalNl2FittingDepth = (NalNl2FittingDepth)e.Value;
            }

            if (sender is ComboBoxHelper<RecdType>)
            {
                RecdType recdType = (RecdType)e.Value;

                // The selected type is split into a coupler and an earpiece, and each is converted
                // to its NAL-NL2 form before it is stored.
                localFittingDetails.NalNl2Coupler = EnumUtil.GetNal2Coupler(EnumUtil.GetCoupler(recdType));
                localFittingDetails.NalNl2Earpiece = EnumUtil.GetNal2Earpiece(EnumUtil.GetEarpiece(recdType));
            }

            if (sender is ComboBoxHelper<NalNl2Orientation>)
            {
                localFittingDetails.NalNl2Orientation = (NalNl2Orientation)e.Value;
            }

            if (sender is ComboBoxHelper<NalNL2TargetType>)
            {
                localFittingDetails.NalNl2TargetType = (NalNL2TargetType)e.Value;
            }
        }

        /// <summary>
        /// Runs on every text change, including each keystroke. Typing 150 stores 1, then 15, and
        /// then at 150 shows the warning and puts back 15.
        /// </summary>
        private void textBoxCompressionThreshold_TextChanged(object sender, EventArgs e)
        {
            const int minCompThr = 1;
            const int maxCompThr = 100;
            try
            {
                // Empty or non-numeric text throws FormatException, and a value too large for an
                // int throws OverflowException. The empty catch ignores both, so the stored
                // threshold stays as it was.
                int newValue = Convert.ToInt32(textBoxCompressionThreshold.Text);
                if (newValue < minCompThr || newValue > maxCompThr)
                {
                    ExceptionHandler.ShowWarningDialog(ErrorCode.CompressionThrOutOfRange, String.Format(StringResources.strCompressionThrError, minCompThr, maxCompThr), MessageBoxButtons.OK);
                    // Setting the text raises this handler again. The stored value is within
                    // range, so the second pass just stores it again.
                    textBoxCompressionThreshold.Text = localFittingDetails.NalNl2CompressionThreshold.ToString();
                    return;
                }
                localFittingDetails.NalNl2CompressionThreshold = newValue;
            }
            catch
            {
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public void OnPropertyChanged()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Subscribers are told only that "Value" changed; no other property name is used.
                handler(this, new PropertyChangedEventArgs("Value"));
            }
        }

        private void dateTimePickerBirthDate_ValueChanged(object sender, EventArgs e)
        {
            // The picked date is written at once, with no range check.
            localFittingDetails.NalNl2BirthDateTime = dateTimePickerBirthDate.Value;
        }

        public override bool HasAdvancedSettings
        {
            get { return true; }
        }

        /// <summary>
        /// Every BTE entry maps to BTE whatever its tubing, so the tubing must be set separately
        /// through GetNalNl2Tubing. An unknown value throws ArgumentOutOfRangeException.
        /// </summary>
        private NalNl2HearingAidType GetNalNl2HearingAidType(NalNl2HearingAidTypePresentation nalNl2HearingAidType)
        {
            switch (nalNl2HearingAidType)
            {
                case NalNl2HearingAidTypePresentation.CIC:
                    return NalNl2HearingAidType.CIC;

                case NalNl2HearingAidTypePresentation.ITC:
                    return NalNl2HearingAidType.ITC;

                case NalNl2HearingAidTypePresentation.ITE:
                    return NalNl2HearingAidType.ITE;

                case NalNl2HearingAidTypePresentation.BTE_N13:
                case NalNl2HearingAidTypePresentation.BTE_Libby3:
                case NalNl2HearingAidTypePresentation.BTE_Libby4:
                case NalNl2HearingAidTypePresentation.BTE_ThinTube:
                case NalNl2HearingAidTypePresentation.BTE_RITC:
                    return NalNl2HearingAidType.BTE;
                
                default:
                    throw new ArgumentOutOfRangeException(string.Format("'{0}' is not a valid NalNl2HearingAidType", nalNl2HearingAidType));
            }
        }

        /// <summary>
        /// Pairs with GetNalNl2HearingAidType: together they turn one presentation entry into the
        /// two stored fields. CIC, ITC and ITE carry no tubing.
        /// </summary>
        private NalNl2Tubing GetNalNl2Tubing(NalNl2HearingAidTypePresentation nalNl2HearingAidType)
        {
            switch (nalNl2HearingAidType)
            {
                case NalNl2HearingAidTypePresentation.CIC:    return NalNl2Tubing.None;
                case NalNl2HearingAidTypePresentation.ITC: return NalNl2Tubing.None;
                case NalNl2HearingAidTypePresentation.ITE: return NalNl2Tubing.None;
                case NalNl2HearingAidTypePresentation.BTE_N13: return NalNl2Tubing.N13;
                case NalNl2HearingAidTypePresentation.BTE_Libby3: return NalNl2Tubing.Libby3;
                case NalNl2HearingAidTypePresentation.BTE_Libby4: return NalNl2Tubing.Libby4;
                case NalNl2HearingAidTypePresentation.BTE_ThinTube: return NalNl2Tubing.ThinTube;
                case NalNl2HearingAidTypePresentation.BTE_RITC: return NalNl2Tubing.RITC;
                default:
                    throw new ArgumentOutOfRangeException(String.Format("'{0}' is not a valid NalNl2HearingAidType", nalNl2HearingAidType));
            }
        }

        /// <summary>
        /// Reverses the two mappings above. Stored BTE and Open types both pick their entry by
        /// tubing alone, so saving an Open entry again writes BTE.
        /// </summary>
        private NalNl2HearingAidTypePresentation GetNalNl2HearingAidTypeForPresentation(NalNl2HearingAidType hiType, NalNl2Tubing tubing)
        {
            switch (hiType)
            {
                case NalNl2HearingAidType.CIC: return NalNl2HearingAidTypePresentation.CIC;
                case NalNl2HearingAidType.ITC: return NalNl2HearingAidTypePresentation.ITC;
                case NalNl2HearingAidType.ITE: return NalNl2HearingAidTypePresentation.ITE;
                case NalNl2HearingAidType.BTE:
                case NalNl2HearingAidType.Open:
                    switch (tubing)
                    {
                        case NalNl2Tubing.Libby4: return NalNl2HearingAidTypePresentation.BTE_Libby4;
                        case NalNl2Tubing.Libby3: return NalNl2HearingAidTypePresentation.BTE_Libby3;
                        case NalNl2Tubing.N13: return NalNl2HearingAidTypePresentation.BTE_N13;
                        // The very short tube of an open fit has no entry of its own; it is shown
                        // as the thin tube.
                        case NalNl2Tubing.VeryShort:
                        case NalNl2Tubing.ThinTube: return NalNl2HearingAidTypePresentation.BTE_ThinTube;
                        case NalNl2Tubing.RITC: return NalNl2HearingAidTypePresentation.BTE_RITC;
                        // A BTE or Open type with no tubing is shown as BTE_N13. If the user then
                        // selects that entry, N13 tubing is written.
                        case NalNl2Tubing.None: return NalNl2HearingAidTypePresentation.BTE_N13;
                        default:
                            throw new ArgumentOutOfRangeException(String.Format("'{0}' is not a valid NalNl2Tubing", tubing));
                    }      
                default: throw new ArgumentOutOfRangeException(String.Format("'{0}' is not a valid NalNl2HearingAidType", hiType));
            }
        }
    }
}
