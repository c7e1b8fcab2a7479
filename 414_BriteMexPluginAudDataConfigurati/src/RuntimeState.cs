/*
 * Keeps runtime state in one shared object: connection states, the current TM, dialog and window
 * flags, word-list mode, the last frequency, response flags and which special tests are underway.
 * Instance creates that object lazily and, when assigned while one exists, copies the new values
 * into it rather than replacing it. Most settable properties go through SetAndNotify so listeners
 * hear of changes, while the auto-properties near the end change silently. DeviceCapabilities
 * lives in a static field shared by every RuntimeState object and is set only through the
 * IRuntimeState interface.
 */
using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    internal class RuntimeState : BaseOptions<BasicNotification>, IRuntimeState
    {
        #region Static Implementation Code

        private static RuntimeState _runtimeState;

        public static RuntimeState Instance
        {
            get
            {
                // The first read creates a default instance; after Instance has been set to null,
                // the next read creates a fresh one.
                return _runtimeState ?? (_runtimeState = new RuntimeState());
            }
            set
            {
                // A null value, or no instance yet, replaces the stored reference. Otherwise the
                // existing object is updated through Initialize, so code already holding Instance
                // keeps seeing the current values.
                if (_runtimeState == null || value == null)
                {
                    _runtimeState = value;
                }
                else
                {
                    _runtimeState.Initialize(value);
                }
            }
        }

        #endregion

        #region NewSessionEvent

        public event EventHandler NewSessionEvent;

        /// <summary>
        /// Raises NewSessionEvent with this object as sender and empty arguments; nothing happens
        /// when no handler is attached.
        /// </summary>
        public void onNewSession()
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot leave a null to invoke.
            var handler = NewSessionEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
        #region Constructors
        public RuntimeState()
            : base (BasicNotification.Unspecified)
        {
            // Response flags start as false rather than null, the serial number as an empty string
            // and LastFrequency as 1000.
            RightResponseOn = false;
            LeftResponseOn = false;
            ManualEntrySerialNumber = String.Empty;
            LastFrequency = 1000;
        }

        #endregion

        #region Properties

        #region ConnectionState
        private ConnectionState _connectionState;

        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set { SetAndNotify(ref _connectionState, value); }
        }

        #endregion

        #region CurrentTM

        private TM _currentTm;

        public TM CurrentTM
        {
            get
            {
                return _currentTm;
            }
            set
            {
                // SetAndNotify is reached only when the new value differs by the != operator, so
                // assigning an equal value does nothing here.
                if( _currentTm != value )
                {
                    SetAndNotify(ref _currentTm, value );
                }
            }
        }
        #endregion

        #region ACPConnectionState
        private ConnectionState _acpConnectionState;

        public ConnectionState ACPConnectionState
        {
            get { return _acpConnectionState; }
            set { SetAndNotify(ref _acpConnectionState, value); }
        }

        #endregion

        #region ACPActive
        /// <summary>
        /// Starts as true, unlike most other flags here, which start false.
        /// </summary>
        private bool acpActive = true;
        public bool ACPActive
        {
            get { return acpActive; }
            set
            {
                SetAndNotify(ref acpActive, value);
            }
        }
        #endregion

        #region LinkInstalled

        private bool linkInstalled;

        public bool LinkInstalled
        {
            get { return linkInstalled; }
            set { SetAndNotify(ref linkInstalled, value); }
        }

        #endregion

        #region DeviceCapabilities
        /// <summary>
        /// Static, so every RuntimeState object reads and writes the same capabilities, including
        /// one that replaced Instance.
        /// </summary>
        private static IDeviceCapabilities _deviceCapabilities;
        /// <summary>
        /// Public read-only access; the only setter is the explicit IRuntimeState implementation
        /// below.
        /// </summary>
        public static IDeviceCapabilities DeviceCapabilities
        {
            get { return _deviceCapabilities; }
        }

        IDeviceCapabilities IRuntimeState.DeviceCapabilities
        {
            get { return _deviceCapabilities; }
            set
            {
                // Compares by reference, so a different object with equal contents still counts as
                // a change. Notify is called with no id after the field is updated; assigning the
                // same object does nothing.
                if (!ReferenceEquals(_deviceCapabilities,value))
                {
                    _deviceCapabilities = value;
                    Notify();
                }
            }
        }

        #endregion

        #region MaskingAssistantEnabled
        private bool maskingAssistantEnabled = true;
        public bool MaskingAssistantEnabled
        {
            get { return maskingAssistantEnabled; }
            set { SetAndNotify(ref maskingAssistantEnabled, value); }
        }
        #endregion

        #region UsingWordLists
        private bool wordLists;

        public bool UsingWordLists
        {
            get { return wordLists; }
            set
            {
                SetAndNotify(ref wordLists, value);
            }
        }

        #endregion

        #region WordListPlayMode

        private WordListPlayMode _wordListPlayMode;

        public WordListPlayMode WordListPlayMode
        {
            get { return _wordListPlayMode; }
            set { SetAndNotify(ref _wordListPlayMode, value); }
        }

        #endregion

        #region WordListForLiveVoice

        private bool wordListForLiveVoice;

        public bool WordListForLiveVoice
        {
            get { return wordListForLiveVoice; }
            set { SetAndNotify(ref wordListForLiveVoice, value); }
        }

        #endregion

        #region MonitorAndLevelDialogOpen

        private bool monitorAndLevelDialogOpen = false;
        public bool MonitorAndLevelDialogOpen
        {
            get { return monitorAndLevelDialogOpen; }
            set
            {
                SetAndNotify(ref monitorAndLevelDialogOpen, value);
            }
        }

        private bool _otocamWindowOpen;

        public bool OtocamWindowOpen
        {
            get
            {
                return _otocamWindowOpen;
            }
            set
            {
                SetAndNotify(ref _otocamWindowOpen, value);
            }
        }
        #endregion

        /// <summary>
        /// Plain auto-property: it is stored without any notification, as are the serial number and
        /// response flags below.
        /// </summary>
        public int LastFrequency { get; set; }

        public string ManualEntrySerialNumber { get; set; }

        #region ResponseOn

        /// <summary>
        /// Nullable, so besides true and false a side can be left unset as null.
        /// </summary>
        public bool? LeftResponseOn { get; set; }

        public bool? RightResponseOn { get; set; }

        /// <summary>
        /// Sets both sides in one call, left first; passing null clears that side to null rather
        /// than leaving it unchanged.
        /// </summary>
        public void ResponseOn(bool? leftResponseOn, bool? rightResponseOn)
        {
            LeftResponseOn = leftResponseOn;
            RightResponseOn = rightResponseOn;
        }

        #endregion


        public override object Clone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// These test-underway flags are independent auto-properties: setting one raises no
        /// notification and does not clear the others.
        /// </summary>
        public bool IsAQuickSINTestUnderway
        {
            get;
            set;
        }

        public bool IsALipReadTestUnderway
        {
            get;
            set;
        }

        public bool IsABekesyTestUnderway
        {
            get;
            set;
        }

        public bool IsALoudnessScalingTestUnderway
        {
            get;
            set;
        }
        #endregion
    }
}
