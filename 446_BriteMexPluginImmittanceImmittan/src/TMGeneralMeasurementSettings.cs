/*
 * Holds the general immittance measurement options: the settings name, ear order, automatic start
 * and resume behaviour, intensity safety, reflex latency parameters and some pressure and probe
 * values. Every property setter compares the new value with the stored one and calls
 * OnMeasurementSettingsChanged only when they differ, so assigning an equal value raises no
 * notification. Reflex latency values are compared field by field through CompareReflexLatency and
 * its helpers. Both the ReflexLatency setter and ShouldSerializeReflexLatency use that comparison,
 * the latter against a freshly built default. Defaults come from the field initializers, and most
 * are repeated in DefaultValue attributes for component-model tools.
 */
#region Using Directives

using System;
using System.ComponentModel;

using BriteMex.Utility;
using BriteMex.Plugin.Immittance.ImmittanceSettings;

using HHImpDef;

using MSSCommon;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// The <see cref="TMGeneralMeasurementSettings"/> represents common options associated with the measurement.
    /// </summary>
    [CLSCompliant( false )]
    [Serializable]
    public class TMGeneralMeasurementSettings : MeasurementSettingsBase
    {
        /// <summary>
        /// Default settings name. Name reports a change only when a different string is assigned,
        /// since string != compares contents.
        /// </summary>
        private string myName = "Adult_Def";

        /// <summary>
        /// This property is used to find out what test type to do after auto seal at left or right ear
        /// </summary>
        public e_TestType myAutoStart = 0;

        /// <summary>
        /// This property is used to find the current state
        /// </summary>
        public e_TestType myCurrentSequence = e_TestType.mstScreeningDone;

        /// <summary>
        /// Returns the default reflex latency settings
        /// </summary>
        private static t_ReflexLatencySettings DefaultReflexLatency
        {
            // Builds a new instance on every read, including a new four-element ProcentOfMaxStep
            // array, so a caller can modify the result without affecting later reads. It is read
            // by the myReflexLatency initializer, ShouldSerializeReflexLatency and
            // ResetReflexScreeningReflexLatency.
            get
            {
                t_ReflexLatencySettings reflexLatency = new t_ReflexLatencySettings();

                // average
                reflexLatency.AvergeMeasCount = 0;

                // manual
                reflexLatency.Manual.StimFreq = e_StimFreqMask.sfRBR500HzChirp;
                reflexLatency.Manual.StimOutput = e_StimOutput.soIpsilateral;
                reflexLatency.Manual.Limits.Min_dB = 0;
                reflexLatency.Manual.Limits.Max_dB = 0;
                reflexLatency.Manual.Limits.Warning_dB = 0;
                reflexLatency.Manual.Limits.Unsafe_dB = 0;

                // which probe freq
                reflexLatency.ProbeFrequency = 226;

                // Percentage of max step
                reflexLatency.ProcentOfMaxStep = new short[4];
                // All four step entries start at zero. Because the array is new on each read,
                // CompareSteps has to compare elements rather than references.
                reflexLatency.ProcentOfMaxStep[0] = 0;
                reflexLatency.ProcentOfMaxStep[1] = 0;
                reflexLatency.ProcentOfMaxStep[2] = 0;
                reflexLatency.ProcentOfMaxStep[3] = 0;

                // Time pressure
                reflexLatency.TimePressure.MaintainPressured = 1;
                // These values must line up with what CompareTimePressure checks, since all six
                // time-pressure fields take part in the default comparison.
                reflexLatency.TimePressure.PostTime = 500;
                reflexLatency.TimePressure.PreTime = 100;
                reflexLatency.TimePressure.StimTime = 3000;
                reflexLatency.TimePressure.TPPOffset = 0;
                reflexLatency.TimePressure.UseTPPOffset = 0;

                return reflexLatency;
            }
        }

        private MSSCommon.TEarSelection myFirstEarToTest = MSSCommon.TEarSelection.eesRight;

        private bool myIntensitySafety = true;
        private bool myAutoresumeOnSeal = true;

        /// <summary>
        /// Writing this flag through Modified also raises OnMeasurementSettingsChanged, so clearing
        /// it produces a notification like any other change.
        /// </summary>
        private bool myModified = false;

        /// <summary>
        /// Starts from a fresh default for each instance, so ShouldSerializeReflexLatency returns
        /// false until ReflexLatency is given a value that differs in some compared field.
        /// </summary>
        private t_ReflexLatencySettings myReflexLatency = DefaultReflexLatency;

        /// <summary>
        /// These four fields are stored apart from the like-named values inside myReflexLatency.
        /// Setting one of these properties leaves ReflexLatency unchanged, and the other way round.
        /// </summary>
        private short myUseTPPOffset = 0;
        private short myTPPOffset = 0;
        private short myMaintainPressured = 1;
        private short myProbeFrequency = 226;

        public TMGeneralMeasurementSettings()
            : base()
        {
        }

        /// <summary>
        /// Each setter below follows the same pattern: store and notify only when the value
        /// differs, so assigning the current value again raises no event.
        /// </summary>
        [GlobalizedProperty("AutoResumeOnSeal", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "AutoSettings")]
        [TypeConverter( typeof( OnOffConverter ) )]
        [DefaultValue( true )]
        public bool AutoResumeOnSeal
        {
            get { return myAutoresumeOnSeal; }
            set
            {
                if ( myAutoresumeOnSeal != value )
                {
                    myAutoresumeOnSeal = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// The backing field myAutoStart is public, and assigning it directly skips
        /// OnMeasurementSettingsChanged, unlike going through this property.
        /// </summary>
        [GlobalizedProperty("AutoStartOnSeal", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "AutoSettings")]
        [TypeConverter( typeof( AutoStartOnSealConverter ) )]
        [DefaultValue( e_TestType.mstNONE )]
        public e_TestType AutoStart
        {
            get { return myAutoStart; }
            set
            {
                if ( myAutoStart != value )
                {
                    myAutoStart = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Browsable(false) hides this from a property grid, yet it is still compared and notified
        /// like the visible options. myCurrentSequence is public too, and writing it directly skips
        /// the notification.
        /// </summary>
        [GlobalizedProperty("CurrentSequence", Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "AutoSettings")]
        [TypeConverter( typeof( TestTypeConverter ) )]
        [Browsable(false)]
        [DefaultValue( e_TestType.mstScreeningDone )]
        public e_TestType CurrentSequence
        {
            get { return myCurrentSequence; }
            set
            {
                if ( myCurrentSequence != value )
                {
                    myCurrentSequence = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }
        /// <summary>
        /// The setter stores any TEarSelection value it is given without checking it.
        /// </summary>
        [GlobalizedProperty("FirstEarToTest", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "FirstEarToTest")]
        [TypeConverter( typeof( TEarSelectionLeftRightOnlyConverter ) )]
        [DefaultValue( MSSCommon.TEarSelection.eesRight )]
        public MSSCommon.TEarSelection FirstEarToTest
        {
            get { return myFirstEarToTest; }
            set
            {
                if ( myFirstEarToTest != value )
                {
                    myFirstEarToTest = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        [GlobalizedProperty("IntensitySafety", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "Safety")]
        [TypeConverter( typeof( IntensitySafetyConverter ) )]
        [DefaultValue( true )]
        public bool IntensitySafety
        {
            get { return myIntensitySafety; }
            set
            {
                if ( myIntensitySafety != value )
                {
                    myIntensitySafety = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        [GlobalizedProperty("SettingsName", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [DefaultValue( "Adult_Def" )]
        public string Name
        {
            get { return myName; }
            set
            {
                if ( myName != value )
                {
                    myName = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        [GlobalizedProperty("Modified", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsGeneral", Category = "General")]
        [Browsable(false), DefaultValue( false )]
        public bool Modified
        {
            get { return myModified; }
            set
            {
                if ( myModified != value )
                {
                    myModified = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>
        /// There is no DefaultValue attribute here. Whether the value counts as default is decided
        /// by ShouldSerializeReflexLatency, which compares against DefaultReflexLatency.
        /// </summary>
        [GlobalizedProperty("ReflexLatency", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsDecay", Category = "General")]
        [Browsable( false )]
        public t_ReflexLatencySettings ReflexLatency
        {
            get { return myReflexLatency; }
            set
            {
                // Uses the field-by-field comparison rather than Equals, so a new object holding
                // the same values as the current one raises no notification. For example, changing
                // only PreTime from 100 to 200 makes CompareTimePressure fail, so the value is
                // stored and the event fires.
                if ( !CompareReflexLatency( myReflexLatency, value ) )
                {
                    myReflexLatency = value;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        // The Tymptest specific settings are moved from local settings UMMs specific to this structure

        [GlobalizedProperty("UseTPPOffset", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexMonitoring")]
        [DefaultValue( 0 )]
        [Browsable( false)]
        public short UseTPPOffset
        {
            get { return myUseTPPOffset; }
            set 
            { 
                if ( myUseTPPOffset != value )
                {
                    myUseTPPOffset = value;
                    OnMeasurementSettingsChanged();
                }
            } 
        }
        [GlobalizedProperty("TPPOffset", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexMonitoring")]
        [DefaultValue( 0 )]
        [Browsable( false)]
        public short TPPOffset
        {
            get { return myTPPOffset; }
            set 
            { 
                if ( myTPPOffset != value )
                {
                    myTPPOffset = value;
                    OnMeasurementSettingsChanged();
                }
            } 
        }
        [GlobalizedProperty("MaintainPressured", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexMonitoring")]
        [DefaultValue( 1 )]
        [Browsable( false)]
        public short MaintainPressured
        {
            get { return myMaintainPressured; }
            set 
            { 
                if ( myMaintainPressured != value )
                {
                    myMaintainPressured = value;
                    OnMeasurementSettingsChanged();
                }
            } 
        }

        /// <summary>
        /// The default of 226 matches the ProbeFrequency written into DefaultReflexLatency, but the
        /// two values are not linked.
        /// </summary>
        [GlobalizedProperty("ProbeFrequency", Table="BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon", Category = "ReflexMonitoring")]
        [DefaultValue( 226 )]
        [Browsable( false)]
        public short ProbeFrequency
        {
            get { return myProbeFrequency; }
            set 
            { 
                if ( myProbeFrequency != value )
                {
                    myProbeFrequency = value;
                    OnMeasurementSettingsChanged();
                }
            } 
        }

        #region equals methods, must be here because of user settings!

        /// <summary>
        /// Follows the ShouldSerializeXxx naming that System.ComponentModel and XmlSerializer use
        /// to decide whether ReflexLatency is written. It returns true only when some compared
        /// field differs from a freshly built default.
        /// </summary>
        public bool ShouldSerializeReflexLatency()
        {
            return ( !CompareReflexLatency( ReflexLatency, DefaultReflexLatency ) );
        }
        /// <summary>
        /// Assigns through the ReflexLatency setter, so OnMeasurementSettingsChanged fires only
        /// when the current value differed from the default.
        /// </summary>
        public void ResetReflexScreeningReflexLatency()
        {
            this.ReflexLatency = TMGeneralMeasurementSettings.DefaultReflexLatency;
        }

        /// <summary>
        /// Returns false at the first differing part, checking in order the average count, manual
        /// settings, probe frequency, step percentages and time pressure. True means every compared
        /// field matches.
        /// </summary>
        private bool CompareReflexLatency( t_ReflexLatencySettings lhs, t_ReflexLatencySettings rhs )
        {
            if ( lhs.AvergeMeasCount != rhs.AvergeMeasCount )
                return false;
            if ( !CompareManual( lhs.Manual, rhs.Manual ) )
                return false;
            if ( lhs.ProbeFrequency != rhs.ProbeFrequency )
                return false;
            if ( !CompareSteps( lhs.ProcentOfMaxStep, rhs.ProcentOfMaxStep ) )
                return false;
            if ( !CompareTimePressure( lhs.TimePressure, rhs.TimePressure ) )
                return false;
            return true;
        }

        private bool CompareSteps( short[] lhs, short[] rhs )
        {
            // The same reference, including both null, counts as equal. A null on one side or a
            // length mismatch then fails before any element is read, so the loop never indexes
            // past either array.
            if ( lhs == rhs )
                return true;
            if ( lhs == null || rhs == null || lhs.Length != rhs.Length )
                return false;
            for ( int i = 0; i < lhs.Length; i++ )
                if ( lhs[i] != rhs[i] )
                    return false;
            return true;
        }

        /// <summary>
        /// DefaultLevel_dB is compared along with the four limits and the two stimulus settings, so
        /// all seven manual fields must agree.
        /// </summary>
        private bool CompareManual( t_ReflexManual lhs, t_ReflexManual rhs )
        {
            if ( lhs.DefaultLevel_dB != rhs.DefaultLevel_dB )
                return false;
            if ( lhs.Limits.Min_dB != rhs.Limits.Min_dB )
                return false;
            if ( lhs.Limits.Max_dB != rhs.Limits.Max_dB )
                return false;
            if ( lhs.Limits.Unsafe_dB != rhs.Limits.Unsafe_dB )
                return false;
            if ( lhs.Limits.Warning_dB != rhs.Limits.Warning_dB )
                return false;
            if ( lhs.StimFreq != rhs.StimFreq )
                return false;
            if ( lhs.StimOutput != rhs.StimOutput )
                return false;
            return true;
        }

        /// <summary>
        /// All six time-pressure fields must agree, including the TPP offset pair whose namesakes
        /// are also held in myUseTPPOffset and myTPPOffset without being linked.
        /// </summary>
        private bool CompareTimePressure( t_ReflexTimePressure lhs, t_ReflexTimePressure rhs )
        {
            if ( lhs.MaintainPressured != rhs.MaintainPressured )
                return false;
            if ( lhs.PostTime != rhs.PostTime )
                return false;
            if ( lhs.PreTime != rhs.PreTime )
                return false;
            if ( lhs.StimTime != rhs.StimTime )
                return false;
            if ( lhs.TPPOffset != rhs.TPPOffset )
                return false;
            if ( lhs.UseTPPOffset != rhs.UseTPPOffset )
                return false;
            return true;
        }

        #endregion
    }
}
