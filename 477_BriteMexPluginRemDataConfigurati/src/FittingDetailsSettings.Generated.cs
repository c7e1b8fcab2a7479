/*
 * Holds the fitting settings for a measurement: the active target rule, the input parameters for
 * each rule, the applied REUR and RECD choices, the coupler type and client details such as birth
 * date, gender and client type. The TargetRule setter is the central path. It normalises the
 * incoming rule and stores it through SetAndNotify, which sends a FittingDetails notification. It
 * then fills in REUR and RECD defaults wherever they were left at CannotChange.
 * GetFittingDetailsSettings builds a fresh instance from a stored record by matching the record's
 * parameter type to a rule, and the IFittingDetailsCommon members expose the active rule as a
 * fitting rule value and as a name.
 */
using Rem200_1 = BriteMex.Data.RemHit.Rem200_1;
using Rem200_3 = BriteMex.Data.RemHit.Rem200_3;
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    #region Using Directives

    using System;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using NorsaVel.BinarySerializer;
    using NorsaVel.GenericXmlSerializer;
    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.Data.RemHit;
    using RemHit200 = BriteMex.Data.RemHit.RemHit200;
    using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
    using BriteMex.Plugin.Rem.DataTypes;
    using static BriteMex.Plugin.Rem.Types;
    using BriteMex.Utility;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Rem Fitting Information
    /// </summary>
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>,IFittingDetailsCommon
    {
        #region Constants

        private const RemHit200.TCouplerType couplerTypeDefault = RemHit200.TCouplerType.CannotChange;
        /// <summary>
        /// Resource table named in the GlobalizedProperty attributes, such as the one on
        /// TargetRule, for localised property labels.
        /// </summary>
        public const string MeasurementOptionsResources = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Each rule has its own parameter object. The TargetRule setter never touches these
        /// fields, so one rule's inputs are kept while another rule is active.
        /// </summary>
        private FittingDetailsNalNl2 nalNl2InputParams = new FittingDetailsNalNl2();
        private FittingDetailsNalNl1 nalNl1InputParams = new FittingDetailsNalNl1();
        private FittingDetailsDsl dslInputParams = new FittingDetailsDsl();
        private FittingDetailsManual manualInputParams = new FittingDetailsManual();
        private FittingDetailsDsl4 dsl4InputParams = new FittingDetailsDsl4();
        private FittingDetailsCustom customInputParams = new FittingDetailsCustom();

        /// <summary>
        /// A new instance starts on DSL5, which is also the rule the setter falls back to for an
        /// unsupported value.
        /// </summary>
        private TargetRuleType targetRule = new TargetRuleType(DataTypes.TargetRule.DSL5);
        /// <summary>
        /// Starts at CannotChange, so the first TargetRule assignment replaces it with
        /// AppliedReurDefault.
        /// </summary>
        private AppliedReurType appliedReur = new AppliedReurType(Rem200_1.TAppliedReur.CannotChange);
        /// <summary>
        /// Predicted REUR values, one each for NAL-NL1, NAL-NL2, DSL4 and DSL5.
        /// </summary>
        private AppliedReurType appliedReurNL1Default = new AppliedReurType(Rem200_1.TAppliedReur.PredictedNalNl1);
        private AppliedReurType appliedReurNL2Default = new AppliedReurType(Rem200_1.TAppliedReur.PredictedNalNl2);
        private AppliedReurType appliedReurDSL4Default = new AppliedReurType(Rem200_1.TAppliedReur.PredictedDsl4);
        private AppliedReurType appliedReurDSL5Default = new AppliedReurType(Rem200_1.TAppliedReur.PredictedDsl);
        private RemHit200.TCouplerType couplerType = RemHit200.TCouplerType.CannotChange;

        /// <summary>
        /// Like appliedReur, this starts at CannotChange and is swapped for AppliedRecdDefault by
        /// the TargetRule setter.
        /// </summary>
        private AppliedRecdType appliedRecd = new AppliedRecdType(Rem200_3.TAppliedRecd.CannotChange);

        private const FittingMode fittingModeDefault = FittingMode.Automatic;
        private FittingMode fittingMode;

        private DateTime birthDate = birthDateTemp;
        /// <summary>
        /// Null means no genuine birth date is known, and Initialize resets it to null.
        /// </summary>
        private Nullable<DateTime> genuineDateOfBirth;
        private Gender clientGender;
        private const Gender clientGenderDefault = Gender.Unspecified;

        private ClientType clientType;
        private const ClientType clientTypeDefault = ClientType.Unspecified;

        private bool useOpenRemCalibration;
        private const bool useOpenRemCalibrationDefault = false;

        private bool showFittingDetailsForEachNewClient;
        private const bool showFittingDetailsForEachNewClientDefault = false;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor initializing Measurement Notification
        /// </summary>
        public FittingDetailsSettings()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// Reset the genuine DoB and initialize InitializedGender to UNKNOWN (no gender yet).
        /// </summary>
        /// <param name="initialObject"></param>
        /// <param name="ignoreXmlIgnore"></param>
        public override void Initialize(object initialObject, bool ignoreXmlIgnore)
        {
            // Both resets run before the base call, so any value the base initialisation assigns
            // to these properties wins over them.
            this.GenuineDateOfBirth = null;
            this.InitializedGender = IxbeVel.MeasurementMetaData.Interface.Gender.UNKNOWN;
            base.Initialize(initialObject, ignoreXmlIgnore);
        }

        #endregion

        #region Properties

        /// <summary>
        /// IFittingDetailsCommon: Get the TFittingRule layer for the DataLayer
        /// </summary>
        RemHit200.TFittingRule IFittingDetailsCommon.FittingRule
        {
            get
            {
                // Converts the active rule to the data layer's fitting rule enum on every read, so
                // it always reflects the current targetRule.
                return TargetRuleConverter.TargetRuleToNoahFittingRule(targetRule);
            }
        }

        /// <summary>
        /// IFittingDetailsCommon: Get the Rule layer for the CommandLineLogic
        /// </summary>
        string IFittingDetailsCommon.RuleName
        {
            get
            {
                // A custom rule is reported by its stored name. For example, a Custom rule named
                // "X" yields "X", while a DSL5 rule yields the string form of its converted
                // fitting rule.
                if (targetRule.Rule.Equals(DataTypes.TargetRule.Custom))
                {
                    return targetRule.Name;
                }
                return EnumTypeConverter.ConvertToString<RemHit200.TFittingRule>(TargetRuleConverter.TargetRuleToNoahFittingRule(targetRule));
            }
        }

        /// <summary>
        /// Order 0 puts this element first among the ordered XML elements. Browsable(false) hides
        /// it from property grids even though it is serialised.
        /// </summary>
        [XmlElement(Order = 0)]
        [GlobalizedProperty("TargetRule", Table = MeasurementOptionsResources)]
        [PropertyOrder(1)]
        [Browsable(false)]
        public TargetRuleType TargetRule
        {
            get
            {
                return this.targetRule;
            }

            set
            {
                staticRule = value;
                // For every case except Custom, the switch builds a new TargetRuleType from the
                // rule alone, so a name carried on a non-custom value is dropped.
                switch (value.Rule)
                {
                    case DataTypes.TargetRule.DSL4:
                        staticRule = new TargetRuleType(DataTypes.TargetRule.DSL4);
                        break;
                    case DataTypes.TargetRule.DSL5:
                        // clientTypeChanged ends up true only when the DSL birth date still equals
                        // Constants.DefaultBirthDate. Otherwise it stays false.
                        clientTypeChanged = false;
                        if (!clientTypeChanged && this.DslBirthDate == Constants.DefaultBirthDate)
                        {
                            clientTypeChanged = true;
                        }
                        staticRule = new TargetRuleType(DataTypes.TargetRule.DSL5);
                        break;
                    case DataTypes.TargetRule.NAL1:
                        staticRule = new TargetRuleType(DataTypes.TargetRule.NAL1);
                        break;
                    case DataTypes.TargetRule.NAL2:
                        // Same birth-date check as DSL5, using the NAL-NL2 birth date instead.
                        clientTypeChanged = false;
                        if (!clientTypeChanged && this.NalNl2BirthDate == Constants.DefaultBirthDate)
                        {
                            clientTypeChanged = true;
                        }
                        staticRule = new TargetRuleType(DataTypes.TargetRule.NAL2);
                        break;
                    case DataTypes.TargetRule.Manual:
                        staticRule = new TargetRuleType(DataTypes.TargetRule.Manual);
                        break;
                    case DataTypes.TargetRule.Custom:
                        // Custom keeps the incoming name and copies it to CustomRuleId. Setting
                        // Custom with name "X" makes both the stored rule name and CustomRuleId
                        // "X".
                        staticRule = new TargetRuleType(value.Rule, value.Name );
                        this.CustomRuleId = value.Name;
                        break;
                    default:
                        // An unsupported rule does not throw. It is stored as DSL5, and an error
                        // trace records the rejected value.
                        staticRule = new TargetRuleType(DataTypes.TargetRule.DSL5);
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteError(
                            string.Format("TargetRule: No measured TargetRule! Target rule '{0}' not supported. Return DSL", value.ToString()));
                        break;
                }
                
                // Stores the normalised rule and raises the FittingDetails notification before the
                // REUR and RECD defaults below are applied.
                SetAndNotify(ref targetRule, staticRule, MeasurementSettingsNotificationID.FittingDetails);

                // This runs after every rule change. An applied REUR or RECD left at CannotChange is
                // replaced with the default, while an explicit choice is kept.
                if (AppliedReur.AppliedReur == Rem200_1.TAppliedReur.CannotChange)
                    AppliedReur = AppliedReurDefault;
                if ((AppliedRecd.AppliedRecd == Rem200_3.TAppliedRecd.CannotChange))
                {
                    // We are in Manual but we need to set value to the Default one
                    AppliedRecd = AppliedRecdDefault;
                }
            }
        }

        public override string ToString()
        {
            // Gives the display text of the active target rule, so the object shows as its rule
            // name.
            return EnumTypeConverter.ConvertToString(this.TargetRule);
        }

        /// <summary>
        /// Updates the transducer selection from the masked curves of the audiogram.
        /// </summary>
        /// <param name="audiogram"></param>
        public void UpdateTransducerSelection(
            BriteMex.Plugin.Shared.Vsm.Data.StateStore.IAudiogramCurveSetPair audiogram)
        {
            // Only the masked curves of each ear are passed on, left first and then right.
            this.UpdateTransducerSelection(
                audiogram[EarStates.LeftMasked],
                audiogram[EarStates.RightMasked]);
        }
        #endregion

        #region Events

      
        /// <summary>
        /// The subscribers may need to refresh their EARSTATE if they must change i.e. transducer was changed in this settings.
        /// </summary>
        public event EventHandler RefreshEarState;

        /// <summary>
        /// XmlIgnore keeps this out of saved settings. Initialize sets it to UNKNOWN until a gender
        /// is known.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Gender InitializedGender { get; set; }

        #endregion

        #region Get fitting details settings from record entry

        /// <summary>
        /// Creates settings from a stored record, choosing the target rule from the runtime type of
        /// the record's FittingDetails.
        /// </summary>
        public static FittingDetailsSettings GetFittingDetailsSettings(Storage.RecordEntry recordEntry)
        {
            // With a null record, or with parameters of none of the listed types, the result keeps
            // its defaults and stays on DSL5.
            FittingDetailsSettings FittingDetails = new FittingDetailsSettings();

            if (recordEntry != null)
            {
                // These checks are independent ifs rather than else-ifs, so if an object matched
                // more than one type, the last matching block would decide the rule.
                if (recordEntry.FittingDetails is FittingDetailsDsl4)
                {
                    FittingDetails.Dsl4InputParams = (FittingDetailsDsl4)recordEntry.FittingDetails;
                    // Assigning through TargetRule runs the full setter, which sends a
                    // notification and fills in the REUR and RECD defaults.
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.DSL4);
                }

                if (recordEntry.FittingDetails is FittingDetailsDsl)
                {
                    FittingDetails.DslInputParams = (FittingDetailsDsl)recordEntry.FittingDetails;
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.DSL5);
                }

                if (recordEntry.FittingDetails is FittingDetailsNalNl1)
                {
                    FittingDetails.NalNl1InputParams = (FittingDetailsNalNl1)recordEntry.FittingDetails;
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.NAL1);
                }

                if (recordEntry.FittingDetails is FittingDetailsNalNl2)
                {
                    FittingDetails.NalNl2InputParams = (FittingDetailsNalNl2)recordEntry.FittingDetails;
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.NAL2);
                }

                if (recordEntry.FittingDetails is FittingDetailsManual)
                {
                    FittingDetails.ManualInputParams = (FittingDetailsManual)recordEntry.FittingDetails;
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.Manual);
                }

                if (recordEntry.FittingDetails is FittingDetailsCustom)
                {
                    FittingDetails.CustomInputParams = (FittingDetailsCustom)recordEntry.FittingDetails;
                    // A custom rule is rebuilt with the record's CustomRuleId as its name, which
                    // the setter then copies back into CustomRuleId.
                    FittingDetails.TargetRule = new TargetRuleType(DataTypes.TargetRule.Custom, ((FittingDetailsCustom)recordEntry.FittingDetails).CustomRuleId );
                }
            }

            return FittingDetails;
        }

        #endregion
    }
}
