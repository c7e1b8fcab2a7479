/*
 * Holds one sound button's settings: its title, what the button plays, its playback and MPO
 * levels, its duration and its CD track, plus small helpers that sort Routing values. Each level
 * comes as a pair: an int in tenths of a dB that is snapped to 5 dB steps and stored, and a double
 * dB view that range-checks the value, multiplies it by ten and writes it through the int
 * property. ButtonFunction is stored split into a function type and a sound source, and is rebuilt
 * from both on every read. Sound and CD data are pulled on demand from a static media cache and
 * from the current CD handler. Subclasses supply McfId, ActiveInSequence and ApplyVocalEffort, and
 * may override the secondary-signal and routing defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.SoundUtility;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Sorts Routing values by which side carries the primary and which carries the secondary
    /// signal; Auto acts as front for the primary signal and as rear for the secondary one.
    /// </summary>
    public static class RoutingHelper
    {
        public static bool PrimaryFrontRouting(this Routing routing)
        {
            return (routing == Routing.Auto || routing == Routing.FrontFront);
        }

        public static bool PrimaryRearRouting(this Routing routing)
        {
            return (routing == Routing.RearFront || routing == Routing.RearRear);
        }

        public static bool SecondaryFrontRouting(this Routing routing)
        {
            return (routing == Routing.FrontFront || routing == Routing.RearFront);
        }

        public static bool SecondaryRearRouting(this Routing routing)
        {
            return (routing == Routing.Auto || routing == Routing.RearRear);
        }

        /// <summary>
        /// True for Auto, RearFront and RearRear, which is exactly PrimaryRearRouting or
        /// SecondaryRearRouting; FrontFront is the one value checked here that gives false.
        /// </summary>
        public static bool AnyRearRouting(this Routing routing)
        {
            return (routing == Routing.Auto || routing == Routing.RearFront || routing == Routing.RearRear);
        }
    }

    /// <summary>
    /// The base sound button configuration
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<ButtonConfig, MeasurementSettingsNotificationID>))]
    public abstract class ButtonConfig : RemExpandableOption<MeasurementSettingsNotificationID>,
                                         IButtonConfig, ICloneable
    {
        
        //Added to cache the resourcu chache for the ReurButtonConfig. 
        //This is a safe as ReurButtonConfig is only used by RemDataAccess 
        //which does not support multithreading
        //also the cache is not used if it is not explicit set
        private static MediaConfigurationCache mediaConfigurationCache;
        /// <summary>
        /// Zero-based position of the button; FormatDefaultTitle shows it plus one.
        /// </summary>
        private int buttonIndex;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonConfig"/> class.
        /// </summary>
        public ButtonConfig() : base(MeasurementSettingsNotificationID.Unspecified)
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonConfig"/> class.
        /// This constructor replaces System.Xml-deserialization.
        /// </summary>
        /// <param name="title">
        /// The button name.
        /// </param>
        public ButtonConfig(string title)
            : this()
        {
            // Title and default start out equal, so ShouldSerializeTitle gives false until the
            // title is edited; the argument must be non-null, because ValidateDefaultTitle reads
            // its Length directly.
            this.title = ValidateDefaultTitle(title);
            //Set default here !!!
            this.defaultTitle = ValidateDefaultTitle(title);
        }

        /// <summary>
        /// <param name="mainTitle">
        /// The button name.
        /// </param>
        /// <param name="index">
        /// The button index.
        /// </param>
        /// </summary>
        public ButtonConfig(string mainTitle, int index): this(FormatDefaultTitle(mainTitle, index))
        {
            // The index has already gone into the title through FormatDefaultTitle before this
            // body runs; here it is only stored.
            buttonIndex = index;
        }

        private static string ExtractRelativePath(string basePath, string absolutePath)
        {
            return PathUtility.MakeRelative(basePath, absolutePath);
        }

        /// <summary>
        /// Static, so every button instance shares one cache; while it is null, Sound, SoundLeveldB
        /// and subclass McfId lookups skip it.
        /// </summary>
        public static MediaConfigurationCache MediaConfigurationCache
        {
            get
            {
                return mediaConfigurationCache;
            }
            set
            {
                mediaConfigurationCache = value;
            }
        }

        /// <summary>
        /// Gets the button index.
        /// </summary>
        /// <value>The button index.</value>
        [Browsable(false)]
        [XmlIgnore]
        public int ButtonIndex
        {
            get
            { 
                return buttonIndex;             
            }
            protected internal set
            {
                buttonIndex = value;
            }
        }

        /// <summary>
        /// 20-character limit applied by the Title setter and ValidateDefaultTitle; MaxTitleLength
        /// reports the same number.
        /// </summary>
        private const int maxTitle = 20;

        /// <summary>
        /// Gets the maximal title length.
        /// </summary>
        /// <value>The length of the max title.</value>
        [Browsable(false)]
        [XmlIgnore]
        public virtual int MaxTitleLength
        {
            get { return maxTitle; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title of mcf file that should be played instead of the signal selected.  </value>
        [GlobalizedProperty("Title", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        public virtual string Title
        {
            get
            {
                return title;
            }
            set
            {
                // A null value is ignored and keeps the current title; non-null values go to
                // SetAndNotify with the 20-character limit.
                if (value != null)
                {
                    SetAndNotify(ref title, value, maxTitle);   
                }
            }
        }

        protected string title;
        // To check whether or not the title has been changed from the default
        private string defaultTitle;

        /// <summary>
        /// Leaves the title out of saved output while it still equals the default; string !=
        /// compares content, so a title typed to match the default also counts as unchanged.
        /// </summary>
        public bool ShouldSerializeTitle()
        {
            return title != defaultTitle;
        }

        /// <summary>
        /// Replaces the default (cut to 20 characters) but fills the title only when it is null or
        /// empty, so a title that is already set, e.g. one that was loaded, is kept.
        /// </summary>
        public void SetDefaultTitle(string defaultTitle)
        {
            this.defaultTitle = ValidateDefaultTitle(defaultTitle);

            if (String.IsNullOrEmpty(title))
            {
                title = this.defaultTitle;
            }
        }

        public void SetDefaultTitle(string mainTitle, int index)
        {
            SetDefaultTitle(FormatDefaultTitle(mainTitle, index));
        }
        
        /// <summary>
        /// Main title cut to 18 characters, then a space and the one-based index: "Speech" with
        /// index 2 gives "Speech 3"; a full 18-character name plus a single digit fits exactly in
        /// 20.
        /// </summary>
        private static string FormatDefaultTitle(string mainTitle, int index)
        {
            return string.Format("{0} {1}",
                           mainTitle.Length > MediaTitleRemMainTitleLength ? mainTitle.Substring(0, MediaTitleRemMainTitleLength) : mainTitle,
                           index + 1);
        }
        
        private const int MediaTitleRemMainTitleLength = 18;
        

        /// <summary>
        /// Longer titles are cut to their first 20 characters, not rejected; the argument must be
        /// non-null.
        /// </summary>
        public static string ValidateDefaultTitle(string defaultTitle)
        {
            if (defaultTitle.Length > maxTitle)
                return defaultTitle.Substring(0, maxTitle);
            else
                return defaultTitle;
        }

        /// <summary>
        /// Gets or sets the type of the button function, files or CD.
        /// </summary>
        /// <value>The button function type.</value>
        [Browsable(false)]
        [DefaultValue(ButtonFunctionType.StandardMeasurement)]
        public virtual ButtonFunctionType ButtonFunctionType
        {
            get { return buttonFunctionType; }
            set { SetAndNotify(ref buttonFunctionType, value); }
        }

        private ButtonFunctionType buttonFunctionType;

        /// <summary>
        /// Gets or sets the type of the button function, files or CD.
        /// </summary>
        /// <value>The button function type.</value>
        [Browsable(false)]
        [DefaultValue(SoundSource.File)]
        public virtual SoundSource SoundSource
        {
            get { return soundSource; }
            set { SetAndNotify(ref soundSource, value); }
        }

        private SoundSource soundSource;
        
        /// <summary>
        /// Gets or sets the button function: file, CD, Device  or MPO  measurement.
        /// It pick the right values for the buttonFunctionType and soundSource.
        /// Depending on buttonFunctionType and soundSource the ButtonFunction getter
        /// combines into this property.
        /// </summary>
        /// <value>The button function.</value>
        [XmlIgnore]
        [GlobalizedProperty("ButtonFunction", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        public virtual ButtonFunction ButtonFunction
        {
            get
            {
                // MPO and SnapShot depend only on the function type; StandardMeasurement picks the
                // function from the sound source.
                switch (buttonFunctionType)
                {
                    case ButtonFunctionType.MPO:
                        return ButtonFunction.MPO;                    
                    case ButtonFunctionType.SnapShot:
                        return ButtonFunction.SnapShot;
                    case ButtonFunctionType.StandardMeasurement:
                        switch (soundSource)
                        {
                            case SoundSource.File:
                                return ButtonFunction.File;
                            case SoundSource.CD:
                                return ButtonFunction.AudioCD;
                            case SoundSource.Device:
                                return ButtonFunction.Live;
                            case SoundSource.Record:
                                return ButtonFunction.Record;
                        }
                        break;
                }

                // Reached for StandardMeasurement with a source the inner switch does not list, or
                // for a function type the outer switch does not list.
                throw new InvalidOperationException("The object is in an unexpected state.");
            }
            set
            {
                // Read through the getter before either field changes, so a notification follows
                // only a real change.
                bool functionChanged = value != ButtonFunction;
                // The first switch sets the function type; a value it does not list throws before
                // any field is written.
                switch (value)
                {
                    case ButtonFunction.File:
                    case ButtonFunction.AudioCD:
                    case ButtonFunction.Live:
                    case ButtonFunction.Record:                        
                        buttonFunctionType = ButtonFunctionType.StandardMeasurement;
                        break;
                    case ButtonFunction.MPO:
                        buttonFunctionType = ButtonFunctionType.MPO;
                        break;
                    case ButtonFunction.SnapShot:
                        buttonFunctionType = ButtonFunctionType.SnapShot;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();}
                // The second switch sets the source; MPO forces File, and SnapShot has no case, so
                // the previous source stays stored.
                switch (value)
                {
                    case ButtonFunction.File:
                        soundSource = SoundSource.File;
                        break;
                    case ButtonFunction.AudioCD:
                        soundSource = SoundSource.CD;
                        break;
                    case ButtonFunction.Live:
                        soundSource = SoundSource.Device;
                        break;
                    case ButtonFunction.Record:
                        soundSource = SoundSource.Record;
                        break;
                    case ButtonFunction.MPO:
                        soundSource = SoundSource.File;
                        break;
                }

                // Both fields were written directly rather than through their notifying setters,
                // so this is the only notification raised.
                if (functionChanged)
                {
                    Notify(MeasurementSettingsNotificationID.Unspecified, value);
                }
            }
        }

        protected Sound sound;

        [XmlIgnore]
        [Browsable(false)]
        public Sound Sound
        {
            // Loads the sound on demand, only when none is set and a cache exists, resolving it
            // through the virtual McfId so the subclass's id handling applies.
            get 
            {
                
                if ((sound == null) && (MediaConfigurationCache != null))
                {//deserialization has set the mcfID after the cache was set
                    sound = MediaConfigurationCache.GetSound(McfId);
                    if (this.sound == null) {
                        //Degenerated sound repsenting a missing mcfId (due to multiple reasons)
                        mcfId=""; //always map to the space case (as done by getter) next call will use the space case since mcfId store the
                                  // actual value used (to better support auto correct) and not just a the overridden value, 
                        this.sound = MediaConfigurationCache.GetSound(McfId); //If the McfId is the default it should be able to store the  default value
                    }
                }
                return sound;
            }
            set
            { 
                
                // Stores the sound as given; mcfId is left unchanged.
                sound = value;
            }
        }

        
        /// <summary>
        /// Backing store that subclasses use to implement the abstract McfId.
        /// </summary>
        protected string mcfId = "";
        
        [Browsable(false)]
        [XmlIgnore]
        public static double MinMPORealEarSoundleveldB { get { return minMPORealEarSoundleveldB; } }

        [Browsable(false)]
        [XmlIgnore]
        public static double MaxMPORealEarSoundleveldB { get { return maxMPORealEarSoundleveldB; } }

        [Browsable(false)]
        [XmlIgnore]
        public static double MinMPOCouplerSoundleveldB { get { return minMPOCouplerSoundleveldB; } }

        [Browsable(false)]
        [XmlIgnore]
        public static double MaxMPOCouplerSoundleveldB { get { return maxMPOCouplerSoundleveldB; } }

        [Browsable(false)]
        [XmlIgnore]
        public static double MaxSoundleveldB { get { return maxSoundleveldB; } }

        [Browsable(false)]
        [XmlIgnore]
        public static double MinSoundleveldB { get { return minSoundleveldB; } }

        /// <summary>
        /// Levels are kept in tenths of a dB: 650 means 65.0 dB and 850 means 85.0 dB.
        /// </summary>
        private int soundLevel = soundLevelDefault;
        private const int soundLevelDefault = 650;
        private int mpocouplersoundLevel = mpocouplersoundLevelDefault;
        private const int mpocouplersoundLevelDefault = 850;
        /// <summary>
        /// Only the first and last entries are read here, as bounds: 80–90 dB for the coupler and
        /// 80–85 dB for real ear.
        /// </summary>
        private double[] mpoCouplerSoundLeveldB = { 80, 85, 90 };
        private const int mporealearsoundLevelDefault = 850;
        private int mporealearsoundLevel = mporealearsoundLevelDefault;
        private double[] mpoRealEarSoundLeveldB = { 80, 85 };
        /// <summary>
        /// 50 tenths equal stepSizedB, 5 dB, so the int and double rounding use the same grid.
        /// </summary>
        private const int stepSize = 50;
        private const double stepSizedB = 5;
        protected const double minSoundleveldB = 50;
        protected const double maxSoundleveldB = 90;
        private const double minMPOCouplerSoundleveldB = 80;
        private const double maxMPOCouplerSoundleveldB = 90;
        private const double minMPORealEarSoundleveldB = 80;
        private const double maxMPORealEarSoundleveldB = 85;
        /// <summary>
        /// Rounds to the nearest multiple of 50 with halves going up: 673 leaves 23 and gives 650,
        /// 675 gives 700; for negatives % keeps the sign, so -30 becomes 0.
        /// </summary>
        public static int GetSoundLevelAdjustedForStepSize(int level)
        {
            // For audio devices with weak D/A converters, an internal analog fade is performed at stepSize (in 1/10dB) intervals
            int newLevel = level;
            int remainder = newLevel % stepSize;
            newLevel -= remainder;
            if (remainder >= stepSize / 2)
            {
                newLevel += stepSize;
            }
            return newLevel;
        }
        /// <summary>
        /// Math.Round's default sends midpoints to the even number: 67.5 / 5 = 13.5 → 14 → 70, but
        /// 62.5 → 12.5 → 12 → 60, whereas the int overload turns 625 into 650.
        /// </summary>
        public static double GetSoundLevelAdjustedForStepSize(double level)
        {
            return System.Math.Round(level / stepSizedB)*stepSizedB;
        }

        [Browsable(false)]
        [DefaultValue(soundLevelDefault)]
        public virtual int SoundLevel
        {

            get { return soundLevel; }
            set
            {
                // Snapping first means the stored level is always a multiple of 50; the bounds
                // passed are 500 to 900 tenths.
                value = GetSoundLevelAdjustedForStepSize(value);
                SetAndNotify(ref soundLevel, value, (int)(minSoundleveldB * 10), (int)(maxSoundleveldB * 10)); 
               
            }
        }

        [Browsable(false)]
        [DefaultValue(mpocouplersoundLevelDefault)]
        public virtual int MPOCouplerSoundLevel
        {

            get { return mpocouplersoundLevel; }
            set
            {
                value = GetSoundLevelAdjustedForStepSize(value);
                // Bounds come from the ends of the coupler array: 800 to 900 tenths.
                SetAndNotify(ref mpocouplersoundLevel, value, (int)(mpoCouplerSoundLeveldB[0] * 10), (int)(mpoCouplerSoundLeveldB[mpoCouplerSoundLeveldB.Length - 1] * 10)); 
               
            }
        }
        [XmlIgnore]
        [GlobalizedProperty("MPOCouplerSoundLeveldB", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        [TypeConverter(typeof(CouplerMPOLevelConverter))]
        [DefaultValue(85d)]
        public virtual double MPOCouplerSoundLeveldB
        {
            // 850 tenths reads as 85.0.
            get { return Math.Round(MPOCouplerSoundLevel / 10d, 1); }
            set
            {
                // The range is checked in dB before conversion; the (int) cast truncates, so 87.3
                // becomes 873, which the int setter snaps to 850.
                if (!CheckRange(value, mpoCouplerSoundLeveldB[0], mpoCouplerSoundLeveldB[mpoCouplerSoundLeveldB.Length - 1]))
                    ThrowRangeException(value.ToString(),
                                                      value,
                                                      mpoCouplerSoundLeveldB[0],
                                                      mpoCouplerSoundLeveldB[mpoCouplerSoundLeveldB.Length - 1]);
                MPOCouplerSoundLevel = (int)(value * 10);
            }
        }

        [Browsable(false)]
        [DefaultValue(mporealearsoundLevelDefault)]
        public virtual int MPORealEarSoundLevel
        {

            get { return mporealearsoundLevel; }
            set
            {
                value = GetSoundLevelAdjustedForStepSize(value);
                // Bounds come from the ends of the real-ear array: 800 to 850 tenths.
                SetAndNotify(ref mporealearsoundLevel, value, (int)(mpoRealEarSoundLeveldB[0] * 10), (int)(mpoRealEarSoundLeveldB[mpoRealEarSoundLeveldB.Length - 1] * 10));
            }
        }

        [XmlIgnore]
        [GlobalizedProperty("MPORealEarSoundLeveldB", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        [TypeConverter(typeof(RealEarMPOLevelConverter))]
        [DefaultValue(85d)]
        public virtual double MPORealEarSoundLeveldB
        {
            get { return Math.Round(MPORealEarSoundLevel / 10d, 1); }
            set
            {
                if (!CheckRange(value, mpoRealEarSoundLeveldB[0], mpoRealEarSoundLeveldB[mpoRealEarSoundLeveldB.Length - 1]))
                    ThrowRangeException(value.ToString(),
                                                      value,
                                                      mpoRealEarSoundLeveldB[0],
                                                      mpoRealEarSoundLeveldB[mpoRealEarSoundLeveldB.Length - 1]);
                MPORealEarSoundLevel = (int)(value * 10);
            }
        }


        [XmlIgnore]
        [GlobalizedProperty("SoundLeveldB", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        [DefaultValue(65d)]
        public virtual double SoundLeveldB
        {
            get { return Math.Round(SoundLevel / 10d, 1); }
            set
            {
                double maxtoset = maxSoundleveldB;
                if (MediaConfigurationCache != null)
                {
                    MediaConfigurationCache.GetSound(McfId);
                }

                // Checked against 50–90 dB and then stored in tenths: 72.4 becomes 724, which is
                // snapped to 700.
                if (!CheckRange(value, minSoundleveldB, maxtoset))
                    ThrowRangeException(value.ToString(), value, minSoundleveldB, maxtoset);
                SoundLevel = (int)(value * 10);
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public virtual double MaxDurationTime { get { return maxDurationTime; } }
        /// <summary>
        /// Upper bound for DurationTime; the lower bound passed is 0.
        /// </summary>
        private const double maxDurationTime = 120;

        /// <summary>
        /// Fallback used while no duration has been set; ReurButtonConfig returns 5 instead of 14.
        /// </summary>
        protected virtual double DefaultDurationTime
        {
            get { return 14; }
        }

        [GlobalizedProperty("DurationTime", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        public virtual double DurationTime
        {
            get { 
                // NaN marks a duration that was never set; it is replaced on first access, so a
                // subclass's DefaultDurationTime override applies.
                if( double.IsNaN( durationTime ) ) {
                    durationTime = DefaultDurationTime;
                }
                return durationTime; 
            }
            set { 
                if( double.IsNaN( durationTime ) ) {
                    // Not really supposed to happen but theoretically possible
                    durationTime = DefaultDurationTime;
                }
                // Accepted range is 0 to 120.
                SetAndNotify(ref durationTime, value, 0, maxDurationTime); 
            }
        }

        public virtual bool ShouldSerializeDurationTime()
        {
            // Reads through the getter, so a NaN store is resolved first; a duration equal to the
            // default is left out of saved output.
            return !(DefaultDurationTime == DurationTime);
        }
        
        private double durationTime = double.NaN;

        [XmlIgnore]
        [TypeConverter(typeof(TrackNoComboBoxConverter))]
        [GlobalizedProperty("CdTrackIndex", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
            Category = "ButtonConfiguration")]
        public virtual int CdTrackIndex
        {
            // Clamps the stored index into the tracks of the current CD on every read, without a
            // notification. With no CD it reads 0 and leaves the stored index alone.
            get
            {
                //Update tracks
                int numberOfTracks = RemMeasurement.CdHandler.CdContent != null ? RemMeasurement.CdHandler.CdContent.TrackCount : 0;
                
                //Check if cd track is still in bounds
                if (cdTrackIndex >= numberOfTracks)
                    if (numberOfTracks > 0)
                        cdTrackIndex = numberOfTracks - 1;
                    else
                        return 0;
                return cdTrackIndex;
            }
            set
            {
                // Only negative values are rejected here; an index past the last track is
                // accepted, and the getter later pulls it down.
                if (value < 0)
                    Configuration.ThrowRangeException("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions","CdTrackSelection", value, 0, StringResource.StrNumberOfTracksMinusOne);

                SetAndNotify(ref cdTrackIndex, value);
            }
        }

        /// <summary>
        /// Raw field for persistence: reads and writes skip the getter's clamp, the range check and
        /// notification, so a saved index survives while no CD is present.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(0)]
        public int PersistedTrackIndex
        {
            get { return cdTrackIndex; }
            set { cdTrackIndex = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ICdContent CdContent
        {
            // Read live from the CD handler on every access, not stored.
            get { return RemMeasurement.CdHandler.CdContent; }
        }

        private int cdTrackIndex;

        [Browsable(false)]
        [XmlIgnore]
        public virtual ButtonSaveFlags SaveFlags
        {
            // Every button of this type asks to save on both stop and autostop with LTASS, unless
            // a subclass overrides this.
            get { return ButtonSaveFlags.SaveOnStopAndLTASS | ButtonSaveFlags.SaveOnAutostopAndLTASS; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public SpectrumType SpectrumType
        {
            get { return assType;  }
            set { assType = value; }
        }

        [XmlIgnore]
        [Browsable(false)] 
        public EarStates MeasurementEarSelection
        {
            get { return measurementEarSelection; }
            set { measurementEarSelection = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public Dictionary<Ear, string> Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public bool SuppressChirp { get; set; }

        private SpectrumType assType;
        private EarStates measurementEarSelection;
        private Dictionary<Ear, string> identifier;

        /// <summary>
        /// Secondary-signal defaults: no secondary id, FrontFront routing, no secondary signal and
        /// a 0 dB relative level; the setters discard their values, so types without these features
        /// ignore writes.
        /// </summary>
        [Browsable(false)]
        public virtual string McfSecondaryId
        {
            get { return null; }
            set { }
        }

        [Browsable(false)]
        public virtual Routing Routing
        {
            get { 
                return Routing.FrontFront; 
            }
            set { }
        }

        [Browsable(false)]
        public virtual bool UseSecondarySignal
        {
            get { return false; }
            set { }
        }

        [Browsable(false)]
        public virtual double SecondaryRelativeSoundLeveldB
        {
            get { return 0.0; }
            set { }
        }
        [Browsable(false)]
        public abstract bool ApplyVocalEffort { get; }

        [XmlIgnore]
        public abstract string McfId
        {
            get;
            set;
        }

        [XmlIgnore]
        public abstract bool ActiveInSequence
        {
            get;
            set;
        }

        /// <summary>
        /// Same effect as the ButtonIndex setter, but public and without notification.
        /// </summary>
        public void SetButtonIndex(int buttonIndex)
        {
            this.buttonIndex = buttonIndex;
        }
        
        
        /// <summary>
        /// Dropdown converter for CdTrackIndex that lists the current CD's tracks by zero-based
        /// index.
        /// </summary>
        public class TrackNoComboBoxConverter : ComboboxTypeConverter<int>
        {
            private ICdContent currentContent;
            
            // Will be called if the refresh button is clicked or the dropdown is opened
            // Will be called on every screen update in the grid! (somebody is checking if it's null)
            protected override List<ComboBoxItem<int>> ItemValues
            {
                get
                {
                    ICdContent currentCD = RemMeasurement.CdHandler.CdContent;
                    List<ComboBoxItem<int>> items = new List<ComboBoxItem<int>>();

                    // With no CD there is one placeholder item at 0, which matches the 0 the
                    // CdTrackIndex getter returns.
                    if (currentCD == null)
                        items.Add(new ComboBoxItem<int>(0, StringResource.NoCdAvailable));
                    else
                    {
                        // Item value is the zero-based track index; the label is that track's
                        // name.
                        for (int i = 0; i < currentCD.TrackCount; i++)
                            items.Add(new ComboBoxItem<int>(i, currentCD[i].Name));
                    }
                    return items;
                }
            }

            public override bool Refresh
            {
                get
                {
                    // currentContent starts null, so the first read returns true once a CD is
                    // present; after that it returns true once for each change of CD, compared by
                    // reference.
                    if (currentContent != RemMeasurement.CdHandler.CdContent)
                    {
                        currentContent = RemMeasurement.CdHandler.CdContent;
                        return true;
                    }
                    
                    return false;
                }
            }
        }
    }
}
