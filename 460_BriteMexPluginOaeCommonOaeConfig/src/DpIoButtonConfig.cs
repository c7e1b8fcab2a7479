/*
 * Holds the settings behind one measurement button: whether it is active in the sequence, a title,
 * two level ranges (L1 and L2, each a minimum, maximum and step), a frequency, a sweep direction
 * and a nested acceptance-criteria point. Every property accessor goes through the base class's
 * GetPropertyValue and SetPropertyValue, keyed by a ConfigurationId that PropertyHelper.GetId
 * resolves from the accessor that is running, found through MethodBase.GetCurrentMethod. The six
 * level setters first call CheckMaxPoints, but only on server-side instances that have a
 * configuration. The acceptance point is created once in each constructor, and afterwards it is
 * only updated in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Utility;
using System.Reflection;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [TypeConverter(typeof(OaeExpandableObjectConverter<DpIoButtonConfig, ConfigurationId>))]
    public class DpIoButtonConfig : ButtonConfig, IDpIoButtonConfig
    {
        const Boolean activeInSequenceDefault = false;
        /// <summary>
        /// Has no initializer, so it starts false, which matches activeInSequenceDefault as
        /// reported by the DefaultValue attribute.
        /// </summary>
        private Boolean activeInSequence;

        /// <summary>
        /// Each constant feeds both a field initializer and a DefaultValue attribute, so changing
        /// one constant moves the starting value and the reported default together; with these
        /// values each range spans (75 - 40) / 5 = 7 steps.
        /// </summary>
        const Int32 l1MinimumDefault = 40;
        const Int32 l1MaximumDefault = 75;
        const Int32 l1StepDefault = 5;
        const Int32 l2MinimumDefault = 40;
        const Int32 l2MaximumDefault = 75;
        const Int32 l2StepDefault = 5;
        const Double frequencyDefault = 500;
        const SweepDirection sweepDirectionDefault = SweepDirection.Descending;
        
        /// <summary>
        /// Assigned in both constructors and never replaced afterwards; the public setter copies
        /// incoming values into this same instance.
        /// </summary>
        private DpIoAcceptanceCriteriaPoint acceptanceCriteriaPoint;
        private int l1Minimum = l1MinimumDefault;
        private int l1Maximum = l1MaximumDefault;
        private int l1Step = l1StepDefault;
        private int l2Minimum = l2MinimumDefault;
        private int l2Maximum = l2MaximumDefault;
        private int l2Step = l2StepDefault;
        private double frequency = frequencyDefault;
        private SweepDirection sweepDirection = sweepDirectionDefault;

        /// <summary>
        /// Parameterless path: the point is built with its own parameterless constructor, so it
        /// gets no index, configuration, client type or notification handler.
        /// </summary>
        public DpIoButtonConfig()
        {
            acceptanceCriteriaPoint = new DpIoAcceptanceCriteriaPoint();                        
        }

        public DpIoButtonConfig(string mainTitle, int index, IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
            : base(mainTitle, index, configuration, clientType, parentNotificationHandler)
        {
            // The point receives the same index, configuration, client type and handler as the
            // button, so it is tied to the same configuration slot.
            acceptanceCriteriaPoint = new DpIoAcceptanceCriteriaPoint(index, configuration, clientType, parentNotificationHandler);
            
        }
     
        #region implements IDpIoButtonConfig members
         
        [GlobalizedProperty("Title", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.DpIoButtonTitle), PropertyOrder(1)]
        public override String Title
        {
            get
            {
                return GetPropertyValue(ref localtitle, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // MaxTitleLength is passed along with the value, so the title length limit is
                // applied inside SetPropertyValue.
                SetPropertyValue(ref localtitle, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), MaxTitleLength);
            }
        }
        [GlobalizedProperty("ActiveInSequence", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.DpIoActiveInSequence), PropertyOrder(0)]
        [DefaultValue(activeInSequenceDefault), TypeConverter(typeof(YesNoConverter))]
        public override Boolean ActiveInSequence
        {
            get
            {
                return GetPropertyValue(ref activeInSequence, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref activeInSequence, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        [GlobalizedProperty("L1Minimum", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL1Minimum), PropertyOrder(4)]
        [DefaultValue(l1MinimumDefault), TypeConverter(typeof(DecibelConverter))]
        public int L1Minimum
        {
            get
            {
                return GetPropertyValue(ref l1Minimum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // The point-count check runs only for a server client that has a configuration; on
                // other clients any combination goes straight to SetPropertyValue. The check runs
                // before the store, so a throw leaves l1Minimum unchanged.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(value, L1Maximum, l1Step);
                // The limits passed are 15 and the L1Maximum stored at this moment, so when both
                // ends are changed, the order of assignment decides which limits each new value
                // meets.
                SetPropertyValue(ref l1Minimum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 15, L1Maximum);
            }
        }

        /// <summary>
        /// Rejects a range whose step count (lMax - lMin) / step, using integer division, is above
        /// 20, by throwing an Exception with the message key "MaxPointExceeded_20". For example, 15
        /// to 75 in steps of 3 gives 60 / 3 = 20 and passes, while 40 to 75 in steps of 1 gives 35
        /// and throws.
        /// </summary>
        private void CheckMaxPoints(int lMin, int lMax, int step)
        {
            // An inverted range is not counted here; it is left to the limits that the caller
            // passes to SetPropertyValue.
            if (lMax < lMin)
                return;
            // A zero or negative step returns early, which also keeps the division below from
            // dividing by zero.
            if (step <= 0)           
                return;     

            // Integer division drops the remainder, so 40 to 75 in steps of 2 counts as 35 / 2 =
            // 17.
            if (((lMax - lMin) / step) > 20)
                throw new Exception("MaxPointExceeded_20");
        }

        [GlobalizedProperty("L1Maximum", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL1Maximum), PropertyOrder(6)]
        [DefaultValue(l1MaximumDefault), TypeConverter(typeof(DecibelConverter))]
        public int L1Maximum
        {
            get
            {
                return GetPropertyValue(ref l1Maximum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // The new maximum is checked against the current minimum and the stored step, then
                // stored with the current L1Minimum and 75 as its limits.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(L1Minimum, value, l1Step);
                SetPropertyValue(ref l1Maximum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), L1Minimum, 75);
            }
        }
        [GlobalizedProperty("L1Step", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL1Step), PropertyOrder(5)]
        [DefaultValue(l1StepDefault), TypeConverter(typeof(DecibelConverter))]
        public int L1Step
        {
            get
            {
                return GetPropertyValue(ref l1Step, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // The new step is checked against the current range; with 40 to 75, a step of 1
                // throws, and a step of 2 or more passes.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(L1Minimum, L1Maximum, value);                
                // The step is passed with 1 and 25 as its limits.
                SetPropertyValue(ref l1Step, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 1, 25);
            }
        }
        [GlobalizedProperty("L2Minimum", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL2Minimum), PropertyOrder(7)]
        [DefaultValue(l2MinimumDefault), TypeConverter(typeof(DecibelConverter))]
        public int L2Minimum
        {
            get
            {
                return GetPropertyValue(ref l2Minimum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // This mirrors L1Minimum for the second range and uses the stored l2Step.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(value, L2Maximum, l2Step);
                // The limits are 15 and the current L2Maximum, so the minimum is judged against
                // the maximum already stored.
                SetPropertyValue(ref l2Minimum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 15, L2Maximum); ;
            }
        }
        [GlobalizedProperty("L2Maximum", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL2Maximum), PropertyOrder(9)]
        [DefaultValue(l2MaximumDefault), TypeConverter(typeof(DecibelConverter))]
        public int L2Maximum
        {
            get
            {
                return GetPropertyValue(ref l2Maximum, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // The new L2 maximum is checked with the current L2Minimum and step before it is
                // stored.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(L2Minimum, value, l2Step);
                // The limits are the current L2Minimum and 75.
                SetPropertyValue(ref l2Maximum, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), L2Minimum, 75); ;
            }
        }
        [GlobalizedProperty("L2Step", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementL2Step), PropertyOrder(8)]
        [DefaultValue(l2StepDefault), TypeConverter(typeof(DecibelConverter))]
        public int L2Step
        {
            get
            {
                return GetPropertyValue(ref l2Step, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // The new L2 step is checked against the current L2 range before it is stored.
                if (this.configuration != null && this.clientType == ClientType.Server)
                    this.CheckMaxPoints(L2Minimum, L2Maximum, value);
                SetPropertyValue(ref l2Step, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), 1, 25); ;
            }
        }
        [GlobalizedProperty("Frequency", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementFrequency), PropertyOrder(2)]
        [DefaultValue(frequencyDefault), TypeConverter(typeof(HertzConverter))]
        public double Frequency
        {
            get
            {
                return GetPropertyValue(ref frequency, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                // frequencyDefault also serves as the lower limit argument, so the default of 500
                // is the smallest bound passed, with 10000 as the upper bound.
                SetPropertyValue(ref frequency, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()), frequencyDefault, 10000);
            }
        }
        [GlobalizedProperty("SweepDirection", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyId(ConfigurationId.MeasurementSweepDirection), PropertyOrder(3)]
        [DefaultValue(sweepDirectionDefault)]
        public SweepDirection SweepDirection
        {
            get
            {
                return GetPropertyValue(ref sweepDirection, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
            set
            {
                SetPropertyValue(ref sweepDirection, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod()));
            }
        }
        [GlobalizedProperty("AcceptanceCriteriaPoint", Table = GlobalizationHelper.BriteMex_Plugin_Oae_Common_OaeConfiguration_MeasurementOptions, Category = GlobalizationHelper.ButtonConfiguration), PropertyOrder(10)]
        public DpIoAcceptanceCriteriaPoint AcceptanceCriteriaPoint
        {
            get
            {
                return acceptanceCriteriaPoint;
            }
            set
            {
                // Copies the incoming value into the existing point through Initialize instead of
                // swapping references, so the index, configuration and handler bound at
                // construction stay in place.
                acceptanceCriteriaPoint.Initialize(value);
            }
        }

        /// <summary>
        /// Through IDpIoButtonConfig, the point is read-only and typed as IAcceptanceCriteriaPoint,
        /// but it is the same instance the public property returns.
        /// </summary>
        IAcceptanceCriteriaPoint IDpIoButtonConfig.AcceptanceCriteriaPoint
        {
            get { return acceptanceCriteriaPoint; }
        }
        #endregion

        #region override ICloneable Members

        public override object Clone()
        {
            // Passes itself, typed as DpIoButtonConfig, to the base Clone.
            return base.Clone((DpIoButtonConfig)this);
        }
        #endregion

        
    }
}
