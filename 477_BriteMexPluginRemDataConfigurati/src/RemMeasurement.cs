/*
 * Holds the Rem plugin's measurement options as an object that can be serialized to XML and edited
 * in a property grid, and keeps it in step with the current client and the audio CD drive.
 * RemMeasurement owns nested option objects (advanced settings, custom OEG, custom average RECD)
 * and passes their OptionsChangedId events on to its own Notify with the child's arguments. The
 * fitting details and the CD handler are static, so every RemMeasurement instance shares them, and
 * each constructor adds its own handlers to the shared fitting details. Client data arrives
 * through Actors, which is fetched lazily by raising RequestActors, and is copied into the shared
 * fitting details only while ClientChanged has subscribers. CdHandler follows disc insertion and
 * removal and raises CdContentChanged, routed to another thread through SyncObject when one is
 * set.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Plugin;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using BriteMex.Data.RemHit.Rem200_4;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using BriteMex.Data.RemHit;
using BriteMex.Data;
using IxbeVel.MeasurementMetaData.Interface;


namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Measurement options; child option objects are exposed as expandable grid entries, and their
    /// change events are reported from this object.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    [TypeConverter(typeof(PropertySorter))]
    public class RemMeasurement : RemBaseOptions<MeasurementSettingsNotificationID>, ICloneable, IValueEditor
    {
        /// <summary>
        /// Static, so one fitting-details object is shared by all instances: client data copied in
        /// by one instance is seen by every other through FittingDetails and FittingSetMode.
        /// </summary>
        private static FittingDetailsSettings fittingDetails = new FittingDetailsSettings();
        /// <summary>
        /// Created when the class is first used, which also creates the AudioCD it wraps; shared by
        /// all instances through the static CdHandler property.
        /// </summary>
        private static CdHandler cdHandler = new CdHandler();

        /// <summary>
        /// Raised from the Actors setter after the new actors are stored, only when the user
        /// initials differ from the old ones.
        /// </summary>
        public event System.EventHandler UserChanged;
        /// <summary>
        /// Raised from the Actors setter with the new client and the list of client fields that
        /// changed; its subscription also turns on copying client data into the fitting details.
        /// </summary>
        public event ClientChanged ClientChanged;
        public event System.EventHandler FittingDetailsDialogRequested;
        /// <summary>
        /// Raised by UpdateActors to ask a subscriber to fill the notification's Value with the
        /// current Actors.
        /// </summary>
        public event NotificationEventHandler RequestActors;
        /// <summary>
        /// Stays false until UpdateActors gets a non-null Actors value; while it is false, every
        /// read of Actors raises RequestActors again.
        /// </summary>
        internal bool ActorsInitialized;


        public RemMeasurement()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {
            // The shared fitting details get a new pair of handlers for every instance created, so
            // each instance reports their changes.
            advancedSettings.OptionsChangedId +=
                new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(
                    child_OptionsChangedId);

            fittingDetails.OptionsChangedId +=
                new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(
                    child_OptionsChangedId);
            fittingDetails.RefreshEarState +=
                new System.EventHandler(fittingDetails_RefreshEarState);

            customOeg.OptionsChangedId +=
                new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(
                    customOeg_OptionsChangedId);

            customAverageRecd.OptionsChangedId +=
                new EventHandler<EventArgsId<MeasurementSettingsNotificationID>>(customAverageRecd_OptionsChangedId);

        }

        // refresh REUR Measure from setting
        public event EventHandler RefreshEarState;
        /// <summary>
        /// Passes the fitting details' refresh request on with this object as the sender.
        /// </summary>
        private void fittingDetails_RefreshEarState(object sender, EventArgs e)
        {
            if (RefreshEarState != null) RefreshEarState(this, e);
        }

        private void customAverageRecd_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            Notify(e);
        }


        /// <summary>
        /// The child's event arguments are handed on unchanged, so the notification id that reaches
        /// listeners is the child's own id.
        /// </summary>
        private void child_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            Notify(e);
        }


        private void customOeg_OptionsChangedId(object sender, EventArgsId<MeasurementSettingsNotificationID> e)
        {
            Notify(e);
        }



        [DefaultValue(FeedbackDetectionBehavior.PreferOff)]
        [GlobalizedProperty("FeedbackDetectionBehavior", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"), PropertyVisible(typeof(VisibleWithRealEar))]
        public FeedbackDetectionBehavior FeedbackDetectionBehavior
        {
            get { return feedbackDetectionBehavior; }
            set
            {
                // SetAndNotify gets the field by reference together with the id that identifies
                // this setting in the notification.
                SetAndNotify(ref feedbackDetectionBehavior, value, MeasurementSettingsNotificationID.FeedBackDetectionBehaviour);
            }
        }


        [DefaultValue(false)]
        [GlobalizedProperty("ClosedProbeDetection", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions"), PropertyVisible(typeof(VisibleWithRealEar))]
        [TypeConverter(typeof(OnOffConverter))]
        public bool ClosedProbeDetection
        {
            get
            {
                return closedProbeDetection;
            }
            set
            {
                // Stored directly, not through SetAndNotify, so no id-based notification is sent;
                // ClosedProbeDetectionChanged fires on every assignment, even when the value stays
                // the same.
                closedProbeDetection = value;
                if (ClosedProbeDetectionChanged != null) ClosedProbeDetectionChanged();
            }
        }

        /// <summary>
        /// Configures the dialog that is shown in case a binuaral measurement has been terminated prematurely.
        /// </summary>
        [DefaultValue(BinauralCheckBehavior.AskIfPreviouslyUsed)]
        [GlobalizedProperty("BinauralCheckBehavior", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public BinauralCheckBehavior BinauralCheckBehavior
        {
            get { return binauralCheckBehavior; }
            set
            {
                // Stored without any notification.
                binauralCheckBehavior = value;

            }
        }


        [GlobalizedProperty("CurrentVolume", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Volume")]
        [DefaultValue(0.0)]
        public double CurrentVolume
        {
            get
            {
                return currentVolume;
            }
            set
            {
                // Snaps the value to the nearest multiple of 3 with Math.Round's default
                // midpoint-to-even rule: 4 gives 1.33, rounded to 1, so 3; 5 gives 1.67, rounded
                // to 2, so 6; 7.5 gives 2.5, rounded to 2, so 6.
                value = Math.Round(value / 3) * 3;

                SetAndNotify(ref currentVolume, value, MeasurementSettingsNotificationID.CurrentVolume);

            }
        }

        /// <summary>
        /// Specifies the accuracy of the Max SPL at the eardrum calculation.
        /// </summary>
        [DefaultValue(MaxSplAtTm.Accurate)]
        [GlobalizedProperty("MaxSplAtTM", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "MaxSplAtTM")]
        public MaxSplAtTm MaxSplAtTM
        {
            get { return maxSpl; }
            set
            {
                if (maxSpl != value)
                {
                    maxSpl = value;
                    SetAndNotify(ref maxSpl, value, MeasurementSettingsNotificationID.MaxSPL);
                }
            }
        }

        /// <summary>
        /// Represents the microphone sensitivity used for sound calibration
        /// </summary>
        [DefaultValue(0.4)]
        [GlobalizedProperty("MicrophoneSensitivity", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "Volume")]
        public double MicrophoneSensitivity
        {
            get { return microphoneSensitivity; }
            set
            {
                // Range check against 0.0 to 1.0 runs before rounding, so the unrounded value is
                // what gets checked.
                Configuration.CheckRange("BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions",
                    "MicrophoneSensitivity", value, 0.0, 1.0);

                // Keeps two decimals, e.g. 0.456 becomes 0.46.
                value = Math.Round(value, 2);

                SetAndNotify(ref microphoneSensitivity, value, MeasurementSettingsNotificationID.MicrophoneSensitivity);
            }
        }


        [GlobalizedProperty("AdvancedSettings", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [TypeConverter(typeof(AdvancedSettingsConverter))]
        public RemMeasurementAdvanced AdvancedSettings
        {
            get
            {
                return advancedSettings;
            }
            set
            {
                // The property keeps its own instance: the assigned object's values are passed to
                // Initialize on the existing object, so the OptionsChangedId subscription made in
                // the constructor stays in place.
                advancedSettings.Initialize(value);
            }
        }

        private RemMeasurementAdvanced advancedSettings = new RemMeasurementAdvanced();

        /// <summary>
        /// Holds rem related patient info
        /// </summary>
        [GlobalizedProperty("FittingDetails", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [PropertyId(MeasurementSettingsNotificationID.FittingDetails)]
        [Editor(typeof(PropertyValueEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(TypeConverter))]
        public FittingDetailsSettings FittingDetails
        {
            get
            {
                // Reading this property reads Actors, which may raise RequestActors if the actors
                // have not been fetched yet.
                if (this.Actors.Client.BirthDate != "")
                {
                    try
                    {
                        // DateTime.Parse throws on text it cannot read; the empty catch then
                        // leaves the earlier BirthDate unchanged.
                        fittingDetails.BirthDate =
                            DateTime.Parse(this.Actors.Client.BirthDate);
                    }
                    catch
                    { }

                }

                // An Unknown gender does not overwrite a gender already held in the fitting
                // details.
                if (this.Actors.Client.Gender != Gender.Unknown)
                {
                    try
                    {
                        fittingDetails.InitializedGender = this.Actors.Client.Gender;
                    }
                    catch
                    { }

                }

                return fittingDetails;
            }
            set
            {
                // Copies into the shared static instance instead of replacing it, so every
                // RemMeasurement sees the new values.
                fittingDetails.Initialize(value);
                Notify(MeasurementSettingsNotificationID.FittingDetails, value);
            }
        }



        /// <summary>
        /// Not written to XML here, because the value is stored inside the fitting details; reading
        /// it goes through the FittingDetails getter and so can trigger an Actors fetch.
        /// </summary>
        [XmlIgnore]
        [TypeConverter(typeof(YesNoConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("ShowFittingDetailsAutomatically", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public bool ShowFittingDetailsAutomatically
        {
            get { return FittingDetails.ShowFittingDetailsForEachNewClient; }
            set { FittingDetails.ShowFittingDetailsForEachNewClient = value; }
        }

        /// <summary>
        /// Determines if the dialog "Tube Calibration" this must be shown before using the coupler.
        /// </summary>
        [TypeConverter(typeof(YesNoConverter))]
        [DefaultValue(false)]
        [GlobalizedProperty("TubeCalibrationPrompt", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public bool TubeCalibrationPrompt
        {
            get { return tubeCalibrationPrompt; }
            set
            {
                SetAndNotify(ref tubeCalibrationPrompt, value, MeasurementSettingsNotificationID.TubeCalibrationPrompt);
            }
        }


        public static CdHandler CdHandler
        {
            get
            {
                return cdHandler;
            }
        }

        [TypeConverter(typeof(CdDriveConverter))]
        [GlobalizedProperty("CdDrive", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public char CdDrive
        {
            get
            {
                // The drive list is read again on every get, so the returned letter follows the
                // drives present at that moment.
                char[] drives = AudioCD.GetCDDriveLetters();
                //drives array is sorted ascending
                if (drives.Length > 0)
                {
                    // BinarySearch returns a negative index when the stored letter is missing.
                    // Example: drives D and E with stored F gives a negative index, so D is stored
                    // and returned. With no drives at all, the stored letter is returned
                    // unchanged, which starts out as the default char.
                    int i = Array.BinarySearch(drives, cdDrive);
                    if ((i < 0))
                    {
                        cdDrive = drives[0];
                    }
                }

                return cdDrive;
            }
            set
            {
                // The shared handler switches drive first, re-reading its content and raising
                // CdContentChanged, and only then is the letter stored and the notification sent.
                CdHandler.SelectCDDrive(value);
                this.SetAndNotify(ref cdDrive, value, MeasurementSettingsNotificationID.CdDrive);
            }
        }


        /// <summary>
        /// Represents the attenuation value for sound playback from audio CDs.
        /// </summary>
        [DefaultValue(-30.0)]
        [GlobalizedProperty("SoundAttenuationCd", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public double SoundAttenuationCd
        {
            get { return soundAttenuationCd; }
            set
            {
                // Only values from -100 to 0 pass the check.
                Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions",
                    "SoundAttenuationCd", value, -100.0, 0.0);
                // Rounds to whole decibels with midpoint-to-even: -30.4 becomes -30, -30.5 becomes
                // -30, -31.5 becomes -32.
                value = Math.Round(value);
                SetAndNotify(ref soundAttenuationCd, value, MeasurementSettingsNotificationID.SoundAttenuationCd);

            }
        }



        [GlobalizedProperty("CustomOeg", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        [TypeConverter(typeof(CustomOegConverter))]
        public ReurViewCustomOeg CustomOeg
        {
            get { return customOeg; }
            set
            {
                // The assigned value is copied into the existing object, so the constructor's
                // subscription to its OptionsChangedId stays valid.
                customOeg.Initialize(value);
            }
        }

        [GlobalizedProperty("CustomAverageRecd", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions", Category = "CurveSettings")]
        [TypeConverter(typeof(CustomRecdConverter))]
        public CustomAverageRecd CustomAverageRecd
        {
            get { return customAverageRecd; }
            set
            {
                customAverageRecd.Initialize(value);
            }
        }


        private ReurViewCustomOeg customOeg = new ReurViewCustomOeg();


        private CustomAverageRecd customAverageRecd = new CustomAverageRecd();

        [GlobalizedProperty("UseAuricalHitSpeakerForTubeCalibration", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        [TypeConverter(typeof(YesNoConverter))]
        public bool UseAuricalHitSpeakerForTubeCalibration
        {
            // Auto-property with no change notification and no DefaultValue attribute.
            get;
            set;
        }

        /// <summary>
        /// Specifies the type of coupler adapter.
        /// </summary> 
        [DefaultValue(TCouplerAdapter.CAccelerating)]
        [GlobalizedProperty("Coupler", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "RecdType")]
        public TCouplerAdapter CouplerAdapter
        {
            get
            {
                // Three-level fallback: a value set on this object wins; if none is set, the
                // shared fitting details' common adapter is used; if that is CUndefined,
                // CAccelerating is used. Null means "never set here", not a real adapter.
                if (!this.couplerAdapter.HasValue)
                {
                    if (FittingSetMode.CommonCouplerAdapter == TCouplerAdapter.CUndefined)
                    {
                        return couplerAdapterDefault;
                    }
                    else
                    {
                        return FittingSetMode.CommonCouplerAdapter;
                    }
                }
                else
                {
                    return couplerAdapter.Value;
                }
            }
            set
            {
                // The setter gives the nullable field a value, so from then on the shared fitting
                // details no longer affect this property.
                SetAndNotify(ref couplerAdapter, value, MeasurementSettingsNotificationID.CouplerAdapter);
            }
        }

        /// <summary>
        /// Specifies the type of rem-ear-relation. Standard RIC receiver or stem receiver.
        /// </summary>
        [DefaultValue(TEarpiece.CRic)]
        [GlobalizedProperty("Earpiece", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions", Category = "RecdType")]
        public TEarpiece Earpiece
        {
            get
            {
                // Same fallback as CouplerAdapter: a value set here, else the common earpiece from
                // the fitting details, else CRic when that is UNDEFINED.
                if (!this.earpiece.HasValue)
                {
                    if (FittingSetMode.CommonEarPiece == TEarpiece.UNDEFINED)
                    {
                        return earpieceDefault;
                    }
                    else
                    {
                        return FittingSetMode.CommonEarPiece;
                    }
                }
                else
                {
                    return earpiece.Value;
                }
            }
            set
            {
                SetAndNotify(ref earpiece, value, MeasurementSettingsNotificationID.Earpiece);
            }
        }
        [XmlIgnore]
        [Browsable(false)]
        public static FittingDetailsSettings FittingSetMode
        {
            // Static view of the shared fitting details for code without an instance; hidden from
            // the grid and not serialized.
            get { return fittingDetails; }
        }

        /// <summary>
        /// Represents the actors (client, user)
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Actors Actors
        {
            get
            {
                // Lazy fetch: UpdateActors assigns through the setter, so the change events may
                // fire during this first read.
                if (!ActorsInitialized)
                    ActorsInitialized = UpdateActors(ref actors);
                return actors;
            }
            set
            {
                bool userChanged = false;

                // The comparison runs only when someone subscribes to UserChanged, so userChanged
                // stays false without subscribers.
                if (UserChanged != null)
                {
                    userChanged = actors.UserInitials
                        != value.UserInitials;
                }

                if (ClientChanged != null)
                {
                    // Lists the client fields that differ between the old and new actors. The
                    // comparison must run before actors is replaced, because it reads the old
                    // values.
                    List<ClientDetails> value2 = new List<ClientDetails>();
                    if (actors.Client.Id != value.Client.Id)
                        value2.Add(ClientDetails.Id);
                    if (actors.Client.FirstName != value.Client.FirstName)
                        value2.Add(ClientDetails.FirstName);
                    if (actors.Client.LastName != value.Client.LastName)
                        value2.Add(ClientDetails.LastName);
                    if (actors.Client.BirthDate != value.Client.BirthDate)
                        value2.Add(ClientDetails.BirthDate);
                    if (actors.Client.Gender != value.Client.Gender)
                        value2.Add(ClientDetails.Gender);
                    // The new client is taken into a local so it can be passed by reference to
                    // ClientChanged.
                    Client client = value.Client;
                    actors = value;
                    // An empty birth date, or one that DateTime.TryParse cannot read, clears
                    // GenuineDateOfBirth and sets BirthDate to DateTime's default. The per-formula
                    // birth dates keep their earlier values.
                    DateTime parsedDoB;
                    // TryParse follows the current culture, so the same text can parse differently
                    // on other cultures.
                    if (string.IsNullOrEmpty(actors.Client.BirthDate) || !DateTime.TryParse(actors.Client.BirthDate, out parsedDoB))
                    {
                        fittingDetails.GenuineDateOfBirth = null;
                        // Default DateTime value, i.e. 1 January of year 1, is used for an
                        // unreadable or empty date.
                        fittingDetails.BirthDate = new DateTime(); ;
                    }
                    else
                    {
                        // A readable date overwrites the genuine date, BirthDate and every
                        // per-formula birth date with the same value.
                        fittingDetails.GenuineDateOfBirth = parsedDoB;
                        fittingDetails.BirthDate = parsedDoB;
                        fittingDetails.Dsl4BirthDate = parsedDoB;
                        fittingDetails.DslBirthDate = parsedDoB;
                        fittingDetails.NalNl1BirthDate = parsedDoB;
                        fittingDetails.NalNl2BirthDate = parsedDoB;
                        fittingDetails.CustomBirthDate = parsedDoB;

                    }


                    // Both branches yield the client's gender, so the value is simply copied;
                    // ClientGender then gets the same value.
                    fittingDetails.InitializedGender =
                        ((actors.Client.Gender == Gender.Unknown) ?
                            Gender.Unknown : actors.Client.Gender);

                    fittingDetails.ClientGender = fittingDetails.InitializedGender;

                    // ClientChanged is raised only when at least one client field differs;
                    // assigning the same actors again raises nothing.
                    if (value2.Count > 0) 
                        ClientChanged(ref client, value2);
                }
                else
                {
                    // Without ClientChanged subscribers the actors are stored but the fitting
                    // details are not updated from them.
                    actors = value;
                }

                // Raised last, so handlers already see the new actors.
                if (userChanged) UserChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns true only when a RequestActors subscriber put a value into the notification; a
        /// non-Actors value makes the cast throw.
        /// </summary>
        private bool UpdateActors(ref Actors actors)
        {
            if (RequestActors != null)
            {
                GetGlobalValueNotification notification =
                    new GetGlobalValueNotification(GlobalValue.Actors, null);
                RequestActors(this, new NotificationEventArgs(notification));
                if (notification.Value == null) return false;
                // Assigns through the public setter, not the field, so client and user change
                // events fire for the fetched actors.
                this.Actors = (Actors)notification.Value;
                return true;
            }
            return false;
        }



        public override object Clone()
        {
            // Uses the generic Clone helper with this concrete type, so the copy is a
            // RemMeasurement.
            return Clone<RemMeasurement>(this);
        }

        /// <summary>
        /// Ignores the id, value and index: it asks for the fitting details dialog and returns the
        /// shared fitting details object.
        /// </summary>
        object IValueEditor.EditValue(MeasurementSettingsNotificationID id,
            object value, int? index)
        {
            if (FittingDetailsDialogRequested != null) FittingDetailsDialogRequested(this, EventArgs.Empty);
            return fittingDetails;
        }

        /// <summary>
        /// Makes the grid offer only the drive letters present at the time, as a closed list.
        /// </summary>
        public class CdDriveConverter : CharConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The letters are read again each time the list is opened.
                return new StandardValuesCollection(AudioCD.GetCDDriveLetters());
            }
        }

        /// <summary>
        /// Handler type with no arguments, used by ClosedProbeDetectionChanged.
        /// </summary>
        public delegate void VoidHandler();

        private const FeedbackDetectionBehavior fdbDefault = FeedbackDetectionBehavior.PreferOff;
        private bool closedProbeDetection;
        private FeedbackDetectionBehavior feedbackDetectionBehavior;
        private const bool closedProbeDefault = false;
        private BinauralCheckBehavior binauralCheckBehavior = BinauralCheckBehavior.AskIfPreviouslyUsed;
        private const BinauralCheckBehavior binauralCheckBehaviorDefault = BinauralCheckBehavior.AskIfPreviouslyUsed;

        private double currentVolume;

        private const MaxSplAtTm maxSplDefault = MaxSplAtTm.Accurate;


        public event VoidHandler ClosedProbeDetectionChanged;

        private const double microphoneSensitivityDefault = 0.4;
        private MaxSplAtTm maxSpl = MaxSplAtTm.Accurate;
        private double microphoneSensitivity = 0.4;
        private const bool showFittingDetailsAutomaticallyDefault = false;
        private const bool tubeCalibrationPromptDefault = false;

        private bool tubeCalibrationPrompt;
        private char cdDrive;

        private double soundAttenuationCd = -30.0;


        private const TCouplerAdapter couplerAdapterDefault = TCouplerAdapter.CAccelerating;
        private TCouplerAdapter? couplerAdapter;

        private const TEarpiece earpieceDefault = TEarpiece.CRic;
        private TEarpiece? earpiece;

        /// <summary>
        /// Starts with empty initials and an empty client of Unknown gender, so the setter's
        /// comparisons and the FittingDetails getter work before any actors are fetched; the empty
        /// birth date skips parsing there.
        /// </summary>
        private IxbeVel.MeasurementMetaData.Interface.Actors actors =
            new IxbeVel.MeasurementMetaData.Interface.Actors(String.Empty,
                new IxbeVel.MeasurementMetaData.Interface.Client(
                    String.Empty, String.Empty, String.Empty, String.Empty,
                    Gender.Unknown
                )
            );

    }

    /// <summary>
    /// Shows a Volume in the grid as one line of text with its left and right values.
    /// </summary>
    public class VolumeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Volume))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Volume)
            {
                Volume volume = value as Volume;
                // Formats each side with the current culture, e.g. left -10 and right -12 give
                // "-10, -12".
                return volume.LeftVolume.ToString() + ", " +
                    volume.RightVolume.ToString();
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Wraps an AudioCD: it keeps the content of the selected drive up to date and announces every
    /// change through CdContentChanged.
    /// </summary>
    public class CdHandler
    {
        public event System.EventHandler CdContentChanged;

        public CdHandler()
        {
            audiocd = new AudioCD();
            // Content is read once at construction, before any drive has been selected through
            // SelectCDDrive.
            cdContent = audiocd.GetCDContent();
            audiocd.CDInserted += new EventHandler(audiocd_CDInserted);
            audiocd.CDRemoved += new EventHandler(audiocd_CDRemoved);
        }

        void audiocd_CDRemoved(object sender, EventArgs e)
        {
            // After removal, CdContent returns null, so readers must handle a missing disc.
            cdContent = null;
            OnCdContentChanged();
        }

        void audiocd_CDInserted(object sender, EventArgs e)
        {
            // Reselects the letter last given to SelectCDDrive before reading the new disc; until
            // that call it is the default char.
            audiocd.SelectCDDrive(drive);
            cdContent = audiocd.GetCDContent();
            OnCdContentChanged();
        }

        /// <summary>
        /// Called from the CdDrive setter; stores the letter so that later disc insertions use it
        /// too.
        /// </summary>
        internal void SelectCDDrive(char drive)
        {
            this.drive = drive;
            audiocd.SelectCDDrive(drive);
            cdContent = audiocd.GetCDContent();
            OnCdContentChanged();
        }

        private void OnCdContentChanged()
        {
            if (syncObject != null)
            {
                // ISynchronizeInvoke.Invoke runs the raise on the sync object's thread and blocks
                // until it finishes, so handlers can touch UI controls.
                syncObject.Invoke(new System.Windows.Forms.MethodInvoker(() =>
                {
                    if (CdContentChanged != null)
                        CdContentChanged(this, System.EventArgs.Empty);
                }), null);
            }
            else
            {
                // With no sync object the event is raised on the calling thread, which for
                // insertion and removal is whatever thread AudioCD uses for those events.
                if (CdContentChanged != null)
                    CdContentChanged(this, System.EventArgs.Empty);
            }

        }

        internal ICdContent CdContent
        {
            get { return cdContent; }
        }


        private ICdContent cdContent;
        private AudioCD audiocd;
        private char drive;


        /// <summary>
        /// Null until SyncObject is assigned; while null, events are not marshalled.
        /// </summary>
        System.ComponentModel.ISynchronizeInvoke syncObject = null;

        public System.ComponentModel.ISynchronizeInvoke SyncObject
        {
            get
            {
                return syncObject;
            }
            set
            {
                syncObject = value;
            }
        }

    }



    /// <summary>
    /// Advanced options shown as an expandable child of RemMeasurement; changes are reported
    /// through OptionsChangedId, which the parent passes on.
    /// </summary>
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class RemMeasurementAdvanced : RemBaseOptions<MeasurementSettingsNotificationID>
    {

        public RemMeasurementAdvanced()
            : base(MeasurementSettingsNotificationID.Unspecified)
        {

        }

        [DefaultValue(false)]
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("ControlUnusedMixerLines", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
        public bool ControlUnusedMixerLines
        {
            get
            {
                return controlUnusedMixerLines;
            }
            set
            {
                // Reported under its own id, which reaches the parent's listeners unchanged.
                SetAndNotify(ref controlUnusedMixerLines, value,
                    MeasurementSettingsNotificationID.ControlUnusedMixerLines);

            }
        }

        private const bool controlUnusedMixerLinesDefault = false;

        private bool controlUnusedMixerLines;
        public override object Clone()
        {
            // Generic Clone helper with this concrete type, so the copy is a
            // RemMeasurementAdvanced.
            return Clone<RemMeasurementAdvanced>(this);
        }

    }



    /// <summary>
    /// Lets the grid expand the advanced settings while showing no summary text on their row.
    /// </summary>
    public class AdvancedSettingsConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            if (destinationType == typeof(RemMeasurementAdvanced))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is RemMeasurementAdvanced)
            {
                // An empty string, so the collapsed row shows no text; other conversions are left
                // to ExpandableObjectConverter.
                return string.Empty;
            }
            else
                return base.ConvertTo(context, culture, value, destinationType);


        }
    }




}
