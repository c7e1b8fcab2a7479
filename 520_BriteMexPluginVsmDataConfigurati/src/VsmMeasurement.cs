using System; 
using System.ComponentModel;
using System.Globalization;
using BriteMex.Utility;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using System.Xml.Serialization;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Object to be stored with the measurement object 
    /// </summary>
    public class VsmMeasurement : GlobalizedObject, ICloneable
    {
        public event EventHandler Changed;          // generic config change
        public event EventHandler UserChanged;      // user changed
        public event EventHandler ClientChanged;    // client changed
        /// <summary>
        /// Raised when Actors is first read, so that a handler can fill the notification's value.
        /// If no handler is attached, the actors stay at their empty placeholder.
        /// </summary>
        public event NotificationEventHandler RequestActors;  // Event only used to request actors from another plugin
        public event DoubleEventHandler SoundAttenuationChangedCd;


        /// <summary>
        /// This instance is kept for the object's whole life and is only updated through
        /// Initialize. Replacing it would drop the CurrentVolumeChanged subscription made in the
        /// constructor.
        /// </summary>
        private Volume currentVolume = new Volume(0.0, 0.0, 3.0);
        private double singleSpeakerVolume = 0.0;
        private double microphoneSensitivity = 0.4;
        /// <summary>
        /// Like currentVolume, this is never replaced. The setter copies into it, so the delay and
        /// adjust subscriptions stay attached.
        /// </summary>
        private VsmMeasurementAdvanced advancedSettings = new VsmMeasurementAdvanced();
        /// <summary>
        /// '\0' means no drive has been chosen. The getter replaces it with the first available
        /// drive when a drive query is set.
        /// </summary>
        private char currentCdDrive = '\0';
        /// <summary>
        /// Static, so one drive query serves every instance and the CdDriveConverter.
        /// </summary>
        private static GetAvailableCdDrivesDelegate avalailableCdDrivesMethod;
        private double soundAttenuationCd = -30;

        /// <summary>
        /// An empty placeholder, so that the Actors setter can compare fields before any real
        /// actors arrive.
        /// </summary>
        private Actors actors = new Actors(string.Empty, new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Undefined));
        /// <summary>
        /// This becomes true only after a handler has answered RequestActors. Until then, every
        /// read of Actors raises the request again.
        /// </summary>
        private bool ActorsInitialized = false;
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public VsmMeasurement()
        {
            // Forward changes of the inner objects, so that subscribers of this object and the
            // container's Changed event see them.
            currentVolume.CurrentVolumeChanged += new EventHandler<EventArgs<Volume>>(currentVolume_CurrentVolumeChanged);

            advancedSettings.SimulationDelayChanged += new IntEventHandler(advancedSettings_SimulationDelayChanged);
            advancedSettings.LiveDelayChanged += new IntEventHandler(advancedSettings_LiveDelayChanged);
            advancedSettings.ThroughputDelayChanged += new IntEventHandler(advancedSettings_ThroughputDelayChanged);
            advancedSettings.FftAdjustChanged += new IntEventHandler(advancedSettings_FftAdjustChanged);
            advancedSettings.VuAdjustChanged += new IntEventHandler(advancedSettings_VuAdjustChanged);
            advancedSettings.ControlUnusedMixerLinesChanged += new BoolEventHandler(advancedSettings_ControlUnusedMixerLinesChanged);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Copies values through the property setters, so change events fire for each value that
        /// differs. The user and client actors and SingleSpeakerVolume are not copied.
        /// </summary>
        public void Initialize(VsmMeasurement initialObject)
        {
            CurrentVolume = initialObject.CurrentVolume;
            MicrophoneSensitivity = initialObject.MicrophoneSensitivity;
            CurrentCdDrive = initialObject.CurrentCdDrive;
            AdvancedSettings = initialObject.advancedSettings;
            SoundAttenuationCd = initialObject.SoundAttenuationCd;
        }
        #endregion

        #region Events

        /// <summary>
        /// Notify subscriber that <see cref="MicrophoneSensitivity" changed./>.
        /// </summary>
        public event EventHandler<EventArgs<double>> MicrophoneSensitivityChanged;

        /// <summary>
        /// Notify subscriber that <see cref="CurrentVolume" changed./>.
        /// </summary>
        public event EventHandler<EventArgs<Volume>> CurrentVolumeChanged;

        /// <summary>
        /// Notify subscriber that <see cref="SingleSpeakerVolume" changed./>.
        /// </summary>
        public event EventHandler<EventArgs<double>> SingleSpeakerVolumeChanged;

        /// <summary>
        /// Notify subscriber that <see cref="CurrentCdDrive" changed./>.
        /// </summary>
        public event CharEventHandler CurrentCdDriveChanged;

        /// <summary>
        /// Notify subscriber that <see cref="SimulationDelay" changed./>.
        /// </summary>
        public event IntEventHandler SimulationDelayChanged;

        /// <summary>
        /// Notify subscriber that <see cref="LiveDelay" changed./>.
        /// </summary>
        public event IntEventHandler LiveDelayChanged;

        /// <summary>
        /// Notify subscriber that <see cref="ThroughputDelay" changed./>.
        /// </summary>
        public event IntEventHandler ThroughputDelayChanged;

        /// <summary>
        /// Notify subscriber that <see cref="FftAdjust" changed./>.
        /// </summary>
        public event IntEventHandler FftAdjustChanged;

        /// <summary>
        /// Notify subscriber that <see cref="VuAdjust" changed./>.
        /// </summary>
        public event IntEventHandler VuAdjustChanged;

        /// <summary>
        /// Notify subscriber that <see cref="ControlUnusedMixerLines" changed./>.
        /// </summary>
        public event BoolEventHandler ControlUnusedMixerLinesChanged;
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets a <see cref="Volume" object containing the test volumes for both speakers.
        /// </summary>
        [TypeConverter(typeof(VolumeConverter))]
        [GlobalizedProperty("CurrentVolume", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "Volume")]
        public Volume CurrentVolume
        {
            get { return currentVolume; }
            set
            {
                // Copies into the existing Volume instead of keeping the reference, so later
                // changes to the caller's object do not affect this one.
                currentVolume.Initialize(value);
            }
        }

        /// <summary>
        /// Gets or sets an audio signal level for single speaker setup.
        /// </summary>
        [GlobalizedProperty("SingleSpeakerVolume", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "Volume")]
        public double SingleSpeakerVolume
        {
            get { return singleSpeakerVolume; }
            set
            {
                // The event is raised only on a real change. Unlike the other setters, this one
                // does not call OnSettingsChanged.
                if (singleSpeakerVolume != value)
                {
                    singleSpeakerVolume = value;
                    if (SingleSpeakerVolumeChanged != null) 
                    {
                        SingleSpeakerVolumeChanged(this, new EventArgs<double>(value));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensitivity of the microphone. All volume declarations are given by 
        /// respecting the sensitivity of the microphone. Thus a double value between 0 and 1 is 
        /// supposed to indicate the sensitivity of the microphone, where 0 mute and 1 is maximum.
        /// </summary>
        [GlobalizedProperty("MicrophoneSensitivity", Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category = "Volume")]
        public double MicrophoneSensitivity
        {
            get { return microphoneSensitivity; }
            set
            {
                // The range check comes before rounding, so values outside 0 to 1 are rejected
                // rather than clamped.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "MicrophoneSensitivity", value, 0d, 1d);
                // The value is rounded to two decimals before it is compared. For example, 0.404
                // becomes 0.40 and raises nothing when the value is already 0.4.
                value = Math.Round(value, 2);
                if (microphoneSensitivity != value)
                {
                    microphoneSensitivity = value;
                    if (MicrophoneSensitivityChanged != null)
                    {
                        MicrophoneSensitivityChanged(this, new EventArgs<double>(value));
                    }
                    // hook to report changing to the container
                    OnSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current cd-rom drive to be used for speech control.
        /// <para>If the current <see cref="AvailableCdDrivesMethod"/> is not <c>null</c> the current value is
        /// selected from valid drives if the current value is not valid. If no drive is available this 
        /// value is not changed.</para>
        /// </summary>
        [TypeConverter(typeof(CdDriveConverter))]
        [GlobalizedProperty("CurrentCdDrive",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public char CurrentCdDrive
        {
            get
            {
                // The getter can change the stored drive. If the stored letter is not in the list,
                // reading the property picks the first listed drive and raises no event.
                if (avalailableCdDrivesMethod != null)
                {
                    // make sure it is a valid drives
                    char[] drives = avalailableCdDrivesMethod();
                    // BinarySearch needs the drives sorted in ascending order. With an empty list,
                    // the stored letter is kept.
                    if (drives.Length > 0 && Array.BinarySearch(drives, currentCdDrive) < 0)
                    {
                        currentCdDrive = drives[0];
                    }
                }
                return currentCdDrive;
            }
            set
            {
                if (currentCdDrive != value)
                {
                    currentCdDrive = value;
                    if (CurrentCdDriveChanged != null)
                    {
                        CurrentCdDriveChanged(this, new CharEventArgs(value));
                    }
                    // hook to report changing to the container
                    OnSettingsChanged();
                }
            }
        }


        /// <summary>
        /// Gets or sets the advanced settings.
        /// </summary>
        [GlobalizedProperty("AdvancedSettings",
             Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        [TypeConverter(typeof(AdvancedSettingsConverter))]
        public VsmMeasurementAdvanced AdvancedSettings
        {
            get
            {

                return advancedSettings;
            }
            set
            {
                // Copies values into the existing advanced settings, which keeps this object's
                // event subscriptions attached.
                advancedSettings.Initialize(value);

            }
        }

        /// <summary>
        /// Gets or sets the attenuation value of the cd player. Should be a negative double value. 
        /// </summary>
        [DefaultValue(-30d)]
        [GlobalizedProperty("SoundAttenuationCd",
            Table = "BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
        public double SoundAttenuationCd
        {
            get
            {
                return soundAttenuationCd;
            }
            set
            {
                // Values must lie between -100 and 0. They are rounded to whole numbers after the
                // check, so -30.4 is stored as -30.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "SoundAttenuationCd",value, -100, 0);
                value = Math.Round(value);
                // The field is always written, but the event fires only when the rounded value
                // differs. This setter does not call OnSettingsChanged.
                bool change = soundAttenuationCd != value;
                soundAttenuationCd = value;
                if (change && SoundAttenuationChangedCd != null)
                    SoundAttenuationChangedCd(this, new EventArgs<double>(value));
            }
        }
        #endregion

        #region static members

        /// <summary>
        /// Gets or sets the delegate used to determine the currently valid cd-rom drive names.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public static GetAvailableCdDrivesDelegate AvalailableCdDrivesMethod
        {
            get { return avalailableCdDrivesMethod; }
            set { avalailableCdDrivesMethod = value; }
        }




        #endregion
        #region Actors
        /// <summary>
        /// Gets or sets the actors related to the current measurement. The actors
        /// must be coupled to a measurement (that means must be set in the PatientDetail object 
        /// before the measurement creation)
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Actors Actors
        {
            get
            {

                if (!ActorsInitialized)
                {
                    // If no handler is attached, the flag stays false and the next read asks
                    // again. When a handler answers, the result is cached for good.
                    ActorsInitialized = GetActors(ref actors);
                }

                
                return actors;
                
            }
            set
            {
                #region compare whether the client changed or not
                // Strings are compared with changed(), which treats null and empty as equal. The
                // gender is compared directly.
                bool userChangedFlag = this.changed(actors.UserInitials, value.UserInitials);
                // The non-short-circuit | evaluates every field, but any single difference marks
                // the client as changed.
                bool clientChangedFlag = this.changed(actors.Client.Id, value.Client.Id) |
                                         this.changed(actors.Client.FirstName  ,  value.Client.FirstName) |
                                         this.changed(actors.Client.LastName,  value.Client.LastName) |
                                         this.changed(actors.Client.BirthDate,  value.Client.BirthDate) |
                                         (actors.Client.Gender != value.Client.Gender);
                #endregion
                //storing the new actors
                actors = value;

                #region call events if necessary
                if (userChangedFlag && this.UserChanged != null)
                    this.UserChanged.Invoke(this, EventArgs.Empty);

                if (clientChangedFlag && this.ClientChanged != null)
                    this.ClientChanged.Invoke(this, EventArgs.Empty);
                #endregion

            }

        }

        /// <summary>
        /// Ask plugins to get some of the metadata (needed for the vsmxml file, the measurementmetadata pdf).
        /// MeasurementControl must be a respond to process this event.
        /// </summary>
        private bool GetActors(ref Actors actors)
        {
            //request actors by envoking requestActors event
            if (RequestActors != null)
            {
                // The responder must set notification.Value to an Actors instance. Whatever comes
                // back is cast and stored, even if it is null.
                GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.Actors, null);
                RequestActors(this, new NotificationEventArgs(notification));

                actors = (Actors)notification.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the currentString with newString for changes
        /// </summary>
        private bool changed(string currentString, string newString)
        {
            // The result is true only when the strings differ and are not both null or empty. For
            // example, null and "" count as unchanged, while "AB" and "ab" count as changed.
            bool changedFlag = true;

            try
            {
                changedFlag &= !((string.IsNullOrEmpty(currentString) && string.IsNullOrEmpty(newString)) || (currentString == newString));
            }
            catch (Exception)
            {
                // Any exception during the comparison is reported as no change.
                return false;
            }
            return changedFlag;
        }
        #endregion
        #region event handlers
        private void currentVolume_CurrentVolumeChanged(object sender, EventArgs<Volume> e) 
        {
            if (CurrentVolumeChanged != null)
            {
                CurrentVolumeChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_SimulationDelayChanged(object sender, IntEventArgs e)
        {
            if (SimulationDelayChanged != null)
            {
                SimulationDelayChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_LiveDelayChanged(object sender, IntEventArgs e)
        {
            if (LiveDelayChanged != null)
            {
                LiveDelayChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_ThroughputDelayChanged(object sender, IntEventArgs e)
        {
            if (ThroughputDelayChanged != null)
            {
                ThroughputDelayChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_FftAdjustChanged(object sender, IntEventArgs e)
        {
            if (FftAdjustChanged != null)
            {
                FftAdjustChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_VuAdjustChanged(object sender, IntEventArgs e)
        {
            if (VuAdjustChanged != null)
            {
                VuAdjustChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        private void advancedSettings_ControlUnusedMixerLinesChanged(object sender, BoolEventArgs e)
        {
            if (ControlUnusedMixerLinesChanged != null)
            {
                ControlUnusedMixerLinesChanged(this, e);
            }
            // hook to report changing to the container
            OnSettingsChanged();
        }

        #endregion
        /// <summary>
        /// Report an update to change events 
        /// </summary>
        private void OnSettingsChanged()
        {
            // The one point through which every change reported to the container passes.
            if (Changed != null) Changed.Invoke(this, EventArgs.Empty);
        }

        #region ICloneable  Members
        public object Clone()
        {
            // The clone gets its own Volume and advanced settings objects, and Initialize copies
            // the values into them. Actors are not copied.
            VsmMeasurement myClone = new VsmMeasurement();
            myClone.Initialize(this);
            return myClone;
        }
        #endregion
    }

    /// <summary>
    /// Convert <see cref="Volume"/> objects to to <see cref="String">
    /// </summary>
    public class VolumeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Volume))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Volume)
            {
                Volume volume = value as Volume;
                // Produces "left, right" with the current culture's number format, for example "0,
                // 0".
                return volume.LeftVolume.ToString() + ", " + volume.RightVolume.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }


    
    /// <summary>
    /// Convert cd-rom drives to string
    /// </summary>
    public class CdDriveConverter : CharConverter
    {
        /// <summary>
        /// Indicates if the strandard values are denoted by an observables object.
        /// <para>In case the AvailableCdDrivesMethod is <c>null</c> all cd-rom drives fro cd to z 
        /// are allowed.</para>
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Gets the standard values from the delegateMethod.
        /// <para>In case the delegateMothod is <c> null</c> all cd-rom drives from cd to z are 
        /// allowed.</para>
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context)
        {
            if (VsmMeasurement.AvalailableCdDrivesMethod != null)
            {
                // The property grid lists exactly the drives that the query returns at the time
                // the list is opened.
                return new StandardValuesCollection(VsmMeasurement.AvalailableCdDrivesMethod());
            }
            // With no query set, the letters C to Z are offered. A and B are left out.
            return new StandardValuesCollection("CDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray());
        }
    }

}
