/*
 * Holds the plugin's in-memory, per-run state: current test modality, per-modality ear selection,
 * connection state, record mode, on-top mode and per-modality licence records. Valid ear states
 * are recomputed from the injected Configuration on each read, while the chosen ear per modality
 * is kept in a sorted list seeded once at construction. The three enable flags (live source,
 * talk-over, microphone sensitivity) are derived from the modality, the matching measurement
 * settings and the record mode. On the first read of any of them, the class subscribes to
 * configuration notifications and to its own modality and record-mode changes, so later changes
 * re-evaluate the flags and raise events only when a flag changes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// State of the plugin that should not be saved between runs. E.g. current test modality.
    /// </summary>
    public class RuntimeState : IRuntimeState, BriteMex.Plugin.Shared.Vsm.Types.IRuntimeState
    {
        /// <summary>
        /// Licence record for one test modality; all fields stay at their defaults until
        /// SetTestModalityLicensedObjectType writes that modality's slot.
        /// </summary>
        struct licenseInfoStruct
        {
            public Type licensedType;
            public bool isLicensed;
            public bool isTrial;
        }

        /// <summary>
        /// Computes valid ear states from the configuration on each read; it caches nothing.
        /// </summary>
        private BriteMex.Plugin.Vsm.VsmTypes.IEarStates validEarStates;
        private ConnectionStates connectionStates = ConnectionStates.FullySupported;
        private TestModality currentTestModality;
        private CurrentEarStateHelper localEarStates;
        private RecordMode recordMode = RecordMode.EarPhone;
        /// <summary>
        /// One slot per TestModality value, indexed by casting the modality to int in the licence
        /// methods below.
        /// </summary>
        private licenseInfoStruct[] testModalityLicenseInfo = new licenseInfoStruct[Enum.GetValues(typeof(TestModality)).Length];
        private ConnectionState connectionState;

        private bool onTopMode;

        /// <summary>
        /// The enable values last announced through the matching Changed events; EnableHandling
        /// compares new values against these.
        /// </summary>
        private bool lastSentLiveSourceEnable;
        private bool lastSentTalkOverEnable;
        private bool lastSentMicrophoneSensitivityEnable;

        /// <summary>
        /// Set once by SetupForEnableHandling so the event subscriptions are made only the first
        /// time any enable flag is read.
        /// </summary>
        private bool setupForEnableHandling;

        private Configuration configuration;

        /// <summary>
        /// Order matters: validEarStates must exist before CurrentEarStateHelper is built, because
        /// its constructor queries valid states for every modality and so reads the configuration's
        /// measurement settings right away.
        /// </summary>
        public RuntimeState(Configuration configuration)
        {
            this.configuration = configuration;
            this.validEarStates = new ValidEarStateHelper(configuration);
            this.localEarStates = new CurrentEarStateHelper(validEarStates);
        }

        #region Events
        #region TestModalityChanged
        public event TestModalityEventHandler TestModalityChanged;
        #endregion

        #region EarSelectionChanged
        public event EarSelectionEventHandler EarSelectionChanged;
        #endregion

        #region ConnectionStateChanged
        public event ConnectionStateEventHandler ConnectionStateChanged;
        #endregion

        #region ConnectionStatesChanged
        public event ConnectionStatesEventHandler ConnectionStatesChanged;
        #endregion

        #region OnTopModeChanged
        public event BoolEventHandler OnTopModeChanged;
        #endregion

        #region LiveSourceEnableChanged
        public event BoolEventHandler LiveSourceEnableChanged;
        #endregion

        #region TalkOverEnableChanged
        public event BoolEventHandler TalkOverEnableChanged;
        #endregion

        #region MicrophoneSensitivityEnableChanged
        public event BoolEventHandler MicrophoneSensitivityEnableChanged;
        #endregion

        #region RecordModeChanged
        /// <summary>
        /// Private, so its only handler is the one SetupForEnableHandling attaches to re-evaluate
        /// the enable flags.
        /// </summary>
        private event EventHandler RecordModeChanged;
        #endregion


        #endregion 

        #region Properties

        #region CurrentTestModality
        /// <summary>
        /// Raises TestModalityChanged only when the value actually differs, which in turn drives
        /// EnableHandling once setup has run.
        /// </summary>
        public TestModality CurrentTestModality 
        {
            get { return this.currentTestModality; }
            set 
            {
                bool changed = (this.currentTestModality != value);
                this.currentTestModality = value;
                if (changed && TestModalityChanged != null)
                {
                    TestModalityChanged(this, new TestModalityEventArgs(value));
                }
            }
        }
        #endregion

        #region CurrentEarSelection
        /// <summary>
        /// Reads and writes the ear choice stored for whichever modality is current, so switching
        /// modality switches the selection returned.
        /// </summary>
        public EarStates CurrentEarSelection
        {
            get 
            { 
                return this.localEarStates[this.currentTestModality];
            }
            // A value with any bit outside the valid set is replaced by the first valid state.
            // Example: HIS with a non-earphone output and no single speaker gives valid =
            // RightDelayed | MappingTarget; setting Left yields Left & valid = None, which differs
            // from Left, so MappingTarget is stored. EarSelectionChanged fires on every set,
            // changed or not.
            set 
            {
                //This doesn't work when we have persisting current localEarStates
                //This is not the case now. These code lines are needed if you turn the speakers off at some place
                if ((value & this.ValidEarStates[currentTestModality]) != value)
                    value = localEarStates.GetFirstValidEarState(this.ValidEarStates[currentTestModality]);
    
                localEarStates[currentTestModality] = value;
                if (EarSelectionChanged != null)
                {
                    EarSelectionChanged(this, new EarSelectionEventArgs(value));
                }
            }
        }
        #endregion
        #region ValidEarStates
        public BriteMex.Plugin.Vsm.VsmTypes.IEarStates ValidEarStates
        {
            get { return this.validEarStates; }
        }
        #endregion

        #region ConnectionState
        /// <summary>
        /// Unlike ConnectionStates, this setter raises its event on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get { return connectionState; }
            set
            {
                this.connectionState = value;
                if (this.ConnectionStateChanged != null)
                {
                    this.ConnectionStateChanged(this, new ConnectionStateEventArgs(this.connectionState));
                }
            }
        }
        #endregion

        #region ConnectionStates
        /// <summary>
        /// Raises ConnectionStatesChanged only when the value actually changes.
        /// </summary>
        public ConnectionStates ConnectionStates
        {
            get { return this.connectionStates; }
            set 
            {
                bool changed = (this.connectionStates != value);
                this.connectionStates = value;
                if (changed && this.ConnectionStatesChanged != null)
                {
                    this.ConnectionStatesChanged(this, new ConnectionStatesEventArgs(this.connectionStates));
                }
            }
        }
        #endregion

        #region OnTopMode
        /// <summary>
        /// Raises OnTopModeChanged on every assignment.
        /// </summary>
        public bool OnTopMode
        {
            get { return onTopMode; }
            set
            {
                onTopMode = value;
                if (OnTopModeChanged != null)
                {
                    OnTopModeChanged(this, new BoolEventArgs(value));
                }
            }
        }
        #endregion

        #region RecordMode
        /// <summary>
        /// Fires the private RecordModeChanged only on a real change; TalkOverEnable and
        /// MicrophoneSensitivityEnable depend on the record mode.
        /// </summary>
        public RecordMode RecordMode
        {
            get { return this.recordMode; }
            set 
            {
                bool changed = (this.recordMode != value);
                this.recordMode = value;
                if (changed && this.RecordModeChanged != null)
                {
                    this.RecordModeChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region LiveSourceEnable
        /// <summary>
        /// Maps a modality to its measurement settings in the configuration; modalities other than
        /// HIS, HLS and SpeechMapping get null.
        /// </summary>
        private CommonMeasurement CurrentMeasurementSettings(TestModality testmodality)
        {
            switch (testmodality)
            {
                case TestModality.HIS:
                    return this.configuration.HisMeasurementSettings;
                case TestModality.HLS:
                    return this.configuration.HlsMeasurementSettings;
                case TestModality.SpeechMapping:
                    return this.configuration.SpeechMappingMeasurementSettings;
                default:
                    return null;
            }
        }
        /// <summary>
        /// False for PiToEar and true for SpeechMapping. HIS and HLS are true only when their
        /// output destination is not None, and any other modality is false.
        /// </summary>
        public bool LiveSourceEnable
        {
            get
            {
                if (!this.setupForEnableHandling)
                    this.SetupForEnableHandling();
                if (this.currentTestModality == TestModality.PiToEar)
                    return false;
                if (this.currentTestModality == TestModality.SpeechMapping)
                    return true;
                return ((this.currentTestModality == TestModality.HIS || this.currentTestModality == TestModality.HLS) && this.CurrentMeasurementSettings(this.currentTestModality).OutputDestination != OutputSelection.None);
            }
        }
        #endregion

        #region TalkOverEnable
        /// <summary>
        /// Rules apply in order: PiToEar and P_Engine are false; a None output is false; PC or
        /// Noise sources are true; Microphone is true only with RecordMode.Device; everything else
        /// is false.
        /// </summary>
        public bool TalkOverEnable
        {
            get
            {
                if (!this.setupForEnableHandling)
                    this.SetupForEnableHandling();
                if (this.currentTestModality == TestModality.PiToEar || this.currentTestModality == TestModality.P_Engine)
                    return false;
                if (this.CurrentMeasurementSettings(this.currentTestModality).OutputDestination == OutputSelection.None)
                    return false;
                if (this.CurrentMeasurementSettings(this.currentTestModality).SoundSourceSelection == SoundSource.PC || this.CurrentMeasurementSettings(this.currentTestModality).SoundSourceSelection == SoundSource.Noise)
                    return true;
                if (this.CurrentMeasurementSettings(this.currentTestModality).SoundSourceSelection == SoundSource.Microphone && this.recordMode == RecordMode.Device)
                    return true;
                return false;
            }
        }
        #endregion

        #region MicrophoneSensitivityEnable
        /// <summary>
        /// True whenever TalkOverEnable is true. Otherwise a File source is true except in
        /// SpeechMapping, and Microphone is true only with RecordMode.EarPhone. Example: HIS,
        /// non-None output, Microphone source, EarPhone record mode gives talk-over false but
        /// sensitivity true.
        /// </summary>
        public bool MicrophoneSensitivityEnable
        {
            get
            {
                if (!this.setupForEnableHandling)
                    this.SetupForEnableHandling();
                if (this.TalkOverEnable)
                    return true;
                if (this.currentTestModality == TestModality.PiToEar || this.currentTestModality == TestModality.P_Engine)
                    return false;
                SoundSource t = this.CurrentMeasurementSettings(this.currentTestModality).SoundSourceSelection;
                if (t == SoundSource.File)
                {
                    if (this.currentTestModality == TestModality.SpeechMapping)
                        return false;
                    else
                        return true;
                }
                if (t == SoundSource.Microphone && this.recordMode == RecordMode.EarPhone)
                    return true;
                return false;
            }
        }
        #endregion
        /// <summary>
        /// The flag is set first because the three enable getters below each call back into this
        /// method while the flag is false; setting it later would recurse. The final reads seed the
        /// last-sent values without raising events.
        /// </summary>
        private void SetupForEnableHandling()
        {
            this.setupForEnableHandling = true;

            this.configuration.SendNotification += new NotificationEventHandler(configuration_SendNotification);
            this.TestModalityChanged += new TestModalityEventHandler(RuntimeState_TestModalityChanged);
            this.RecordModeChanged += new EventHandler(RuntimeState_RecordModeChanged);
            this.lastSentLiveSourceEnable = this.LiveSourceEnable;
            this.lastSentTalkOverEnable = this.TalkOverEnable;
            this.lastSentMicrophoneSensitivityEnable = this.MicrophoneSensitivityEnable;
        }
        /// <summary>
        /// Re-reads each flag and raises its event only when the value differs from the last one
        /// sent. The stored value updates only when a handler exists, so a flag that changed while
        /// nobody listened is still reported on the next check after someone subscribes.
        /// </summary>
        private void EnableHandling()
        {
            bool bNewValue = this.LiveSourceEnable;
            if (bNewValue != this.lastSentLiveSourceEnable && this.LiveSourceEnableChanged != null)
            {
                this.lastSentLiveSourceEnable = bNewValue;
                this.LiveSourceEnableChanged(this, new BoolEventArgs(bNewValue));
            }

            bNewValue = this.TalkOverEnable;
            if (bNewValue != this.lastSentTalkOverEnable && this.TalkOverEnableChanged != null)
            {
                this.lastSentTalkOverEnable = bNewValue;
                this.TalkOverEnableChanged(this, new BoolEventArgs(bNewValue));
            }

            bNewValue = this.MicrophoneSensitivityEnable;
            if (bNewValue != this.lastSentMicrophoneSensitivityEnable && this.MicrophoneSensitivityEnableChanged != null)
            {
                this.lastSentMicrophoneSensitivityEnable = bNewValue;
                this.MicrophoneSensitivityEnableChanged(this, new BoolEventArgs(bNewValue));
            }
        }


        #endregion

        #region Methods
        /// <summary>
        /// Reports every modality as licensed, whatever has been stored by
        /// SetTestModalityLicensedObjectType.
        /// </summary>
        public bool IsTestModalityLicensed(TestModality TestModality)
        {
            // Do not use license handling in VSS any more
            return true;
        }
        /// <summary>
        /// Returns false for any modality whose slot has never been set.
        /// </summary>
        public bool IsTestModalityTrial(TestModality TestModality)
        {
            return this.testModalityLicenseInfo[(int)TestModality].isTrial;
        }
        public Type GetTestModalityLicensedObjectType(TestModality TestModality)
        {
            return this.testModalityLicenseInfo[(int)TestModality].licensedType;
        }
        /// <summary>
        /// Overwrites the whole record for the modality; no change event is raised.
        /// </summary>
        public void SetTestModalityLicensedObjectType(TestModality testModality, Type licensedObjectType, bool isLicensed, bool isTrial)
        {
            this.testModalityLicenseInfo[(int)testModality].isLicensed = isLicensed;
            this.testModalityLicenseInfo[(int)testModality].isTrial = isTrial;
            this.testModalityLicenseInfo[(int)testModality].licensedType = licensedObjectType;
        }
        #endregion

        /// <summary>
        /// Any configuration notification triggers a re-evaluation of all three enable flags.
        /// </summary>
        private void configuration_SendNotification(object sender, NotificationEventArgs e)
        {
            this.EnableHandling();
        }

        private void RuntimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
        {
            this.EnableHandling();
        }
        private void RuntimeState_RecordModeChanged(object sender, EventArgs e)
        {
            this.EnableHandling();
        }

    }

    /// <summary>
    /// Stores one EarStates per modality, keyed by the boxed TestModality; the get unboxes the
    /// stored entry, so it relies on the key having been seeded.
    /// </summary>
    abstract class EarStateHelper : BriteMex.Plugin.Vsm.VsmTypes.IEarStates
    {
        protected SortedList currentEarSelection;
        #region IEarStates Members

        public EarStates this[TestModality testModality]
        {
            get { return (EarStates)this.currentEarSelection[(object)testModality]; }
            set { this.currentEarSelection[(object)testModality] = (object)value; }
        }
        #endregion
    }

    /// <summary>
    /// Derives which ear states are allowed for a modality from output destination and
    /// single-speaker configuration.
    /// </summary>
    class ValidEarStateHelper : BriteMex.Plugin.Vsm.VsmTypes.IEarStates
    {
        private Configuration configuration;
        internal ValidEarStateHelper(Configuration configuration)
        {
            this.configuration = configuration;
        }
        #region IEarStates Members

        /// <summary>
        /// HIS with earphone output allows all four states, while HLS with earphone output allows
        /// only RightDelayed and MappingTarget. Without earphone output, single speaker widens both
        /// to include Left and Right, and otherwise RightDelayed and MappingTarget remain.
        /// </summary>
        public EarStates this[TestModality testModality]
        {
            get
            {
                //Valid states could be connected not only in the database, but
                // also in the configuration and/or Audiogram in some cases
                bool bIsSingleSpeaker = (this.configuration.PersistedConfiguration.Devices != null) ? this.configuration.PersistedConfiguration.Devices.SingleSpeaker : true;
                // When Devices is null the code above treats the setup as single speaker.
                switch (testModality)
                {
                    case TestModality.HIS:
                        if (this.configuration.HisMeasurementSettings.OutputDestination == OutputSelection.EarPhone)
                            return EarStates.RightDelayed | EarStates.Left | EarStates.Right | EarStates.MappingTarget;
                        else if (bIsSingleSpeaker)
                            return EarStates.RightDelayed | EarStates.Left | EarStates.Right;
                        else
                            return EarStates.RightDelayed | EarStates.MappingTarget;
                    case TestModality.HLS:
                        if (this.configuration.HlsMeasurementSettings.OutputDestination == OutputSelection.EarPhone)
                            return EarStates.RightDelayed | EarStates.MappingTarget;
                        else if (bIsSingleSpeaker)
                            return EarStates.RightDelayed | EarStates.Left | EarStates.Right | EarStates.MappingTarget;
                        else
                            return EarStates.RightDelayed | EarStates.MappingTarget;
                    case TestModality.SpeechMapping:
                        return EarStates.Left | EarStates.Right | EarStates.MappingTarget; //Bypass RightDelay
                    default:
                        return EarStates.None;
                }
            }
        }
        #endregion
    }

    class CurrentEarStateHelper : EarStateHelper
    {
        internal CurrentEarStateHelper(BriteMex.Plugin.Vsm.VsmTypes.IEarStates validEarStates)
        {
            // Seeded with one entry for every TestModality value, so every modality key is always
            // present for the indexer. GetValues repeats a value once per alias name, so a value
            // already seeded is skipped (SortedList.Add throws on a second equal key).
            this.currentEarSelection = new SortedList();
            Array testModalities = Enum.GetValues(typeof(TestModality));
            int u32Length = testModalities.Length;
            for (int u32Index = 0; u32Index < u32Length; u32Index++)
            {
                if (this.currentEarSelection.ContainsKey(testModalities.GetValue(u32Index)))
                    continue;
                // Modalities with no valid states, such as PiToEar, fall back to RightDelayed, so
                // the first-valid pick below stores RightDelayed rather than None.
                EarStates tmp = validEarStates[(TestModality)testModalities.GetValue(u32Index)];
                if (tmp == EarStates.None)
                    tmp = EarStates.RightDelayed;
                EarStates firstValidEarState = GetFirstValidEarState(tmp);
                this.currentEarSelection.Add(testModalities.GetValue(u32Index), (object)firstValidEarState);
            }
        }

        /// <summary>
        /// Picks one state by fixed priority: MappingTarget, then Left, Right, RightDelayed.
        /// Example: Left | Right | MappingTarget returns MappingTarget, and Right | RightDelayed
        /// returns Right. With none of these bits set, it returns None.
        /// </summary>
        internal EarStates GetFirstValidEarState(EarStates validEarStates)
        {
            // Drop connections suported later
            if ((validEarStates & EarStates.MappingTarget) == EarStates.MappingTarget)
                return EarStates.MappingTarget;
            if ((validEarStates & EarStates.Left) == EarStates.Left)
                return EarStates.Left;
            else if ((validEarStates & EarStates.Right) == EarStates.Right)
                return EarStates.Right;
            else if ((validEarStates & EarStates.RightDelayed) == EarStates.RightDelayed)
                return EarStates.RightDelayed;
            return EarStates.None;
        }
    }

}
