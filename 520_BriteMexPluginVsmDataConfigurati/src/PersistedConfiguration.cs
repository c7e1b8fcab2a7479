using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using BriteMex.Utility;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Configuration that can be saved and restored. For example, things like the selected soundsystem in 
    /// Control Panel.
    /// </summary>
    public class PersistedConfiguration : IDeviceDisplayInfo
    {
        /// <summary>
        /// This instance is kept for the object's whole lifetime. The constructor subscribes to its
        /// SingleSpeakerChanged event, and the Devices setter copies values into it instead of
        /// replacing it, so that subscription stays attached.
        /// </summary>
        private BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.DeviceConfiguration devices = new DeviceConfiguration();
        private List<SoundUtility.DSDevice> captureDevices;
        private List<SoundUtility.DSDevice> renderDevices;
        private List<SoundUtility.DSPin> capturePins;
        private DeviceInfo selectedDevice;
        private DeviceList knownDevices = new DeviceList();
        private bool monitorDevices;
        private HeadphoneCalibration headPhoneCalibration = new HeadphoneCalibration();
        private SpeakerCalibration speakerCalibration = new SpeakerCalibration();
        private TubeCalibration tubeCalibration = new TubeCalibration();
        private bool useOnlyOTOair = true;
        private bool useOnlyOTOairVolatile = true;

        private Version version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Forwards the inner device configuration's SingleSpeakerChanged event. This only keeps
        /// working while the same devices instance is kept.
        /// </summary>
        public PersistedConfiguration()
        {
            //Handle forwarding to outside the devices object
            Devices.SingleSpeakerChanged += new EventHandler<EventArgs<bool>>(devices_SingleSpeakerChanged);
        }

        internal void Initialize(PersistedConfiguration initialObject)
        {

            // Goes through the Devices setter, so the values are copied into the existing object
            // and the forwarded event stays wired.
            this.Devices = initialObject.devices;
            // The remaining fields take the same references as initialObject, so lists and
            // calibration objects are shared: later changes made through either object are seen by
            // both.
            this.captureDevices = initialObject.captureDevices;
            this.renderDevices = initialObject.renderDevices;
            this.capturePins = initialObject.capturePins;
            this.SelectedDevice = initialObject.selectedDevice;
            this.knownDevices = initialObject.KnownDevices;
            this.monitorDevices = initialObject.monitorDevices;
            this.headPhoneCalibration = initialObject.HeadphoneCalibration;
            this.speakerCalibration = initialObject.speakerCalibration;
            this.tubeCalibration = initialObject.tubeCalibration;
            this.useOnlyOTOair = initialObject.useOnlyOTOair;
            this.useOnlyOTOairVolatile = initialObject.useOnlyOTOairVolatile;

        }

        #region Serialized properties

        /// <summary>
        /// Configuration about devices i.e. things like single speaker which is used by the classes that
        /// work with tests. Therefore the .NET part know about this and is not specific to the device 
        /// controllers
        /// </summary>
        [OptionalAtExport()]
        public DeviceConfiguration Devices
        {
            get { return devices; }
            set 
            {
                // A null incoming value is ignored and the current settings are left unchanged.
                if ((devices != null) && (value != null))
                {
                    // Copies every readable and writable instance property, public or not, from
                    // the incoming object onto the existing one. Assigning the reference instead
                    // would drop the event subscription made in the constructor.
                    System.Reflection.BindingFlags bindingAttr = (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    foreach (System.Reflection.PropertyInfo propertyInfo in devices.GetType().GetProperties(bindingAttr))
                    {
                        if (propertyInfo.CanRead && propertyInfo.CanWrite)
                        {
                            propertyInfo.SetValue(devices, propertyInfo.GetValue(value, null), null);
                        }
                    }
                }
            }
        }
        public event EventHandler<EventArgs<bool>> SingleSpeakerChanged;
        void devices_SingleSpeakerChanged(object sender, EventArgs<bool> e)
        {

            // Raised only when someone has subscribed. The original sender from the devices object
            // is passed on, not this configuration.
            if (SingleSpeakerChanged != null)
            {
                SingleSpeakerChanged(sender, e);
            }
        }

        [OptionalAtExport(), XmlIgnore]
        public List<SoundUtility.DSDevice> CaptureDevices
        {
            get { return captureDevices; }
            set { captureDevices = value; }
        }

        [OptionalAtExport(), XmlIgnore]
        public List<SoundUtility.DSDevice> RenderDevices
        {
            get { return renderDevices; }
            set { renderDevices = value; }
        }

        [OptionalAtExport()]
        public List<SoundUtility.DSPin> CapturePins
        {
            get { return capturePins; }
            set { capturePins = value; }
        }

        /// <summary>
        /// The client does not have a default selected device, so it can be null
        /// </summary>
        [OptionalAtExport()]
        public DeviceInfo SelectedDevice
        {
            get { return this.selectedDevice; }
            set { this.selectedDevice = value; }
        }

        [XmlIgnore()]
        public string SelectedDeviceTypeDisplayName
        {
            get
            {
                if (this.selectedDevice != null)
                {
                    // Compares only the first 10 characters, case-sensitively, so any name
                    // starting with the prefix matches. For example, "SpeechLink 2" maps to
                    // "SpeechLink". A name shorter than the prefix does not match.
                    if (0 == String.Compare(this.selectedDevice.Name, 0, "SpeechLink", 0, 10))
                    {
                        return ("SpeechLink");
                    }
                    // The "Eagle" and "FreeFit" prefixes are both shown as FreeFit.
                    if (0 == String.Compare(this.selectedDevice.Name, 0, "Eagle", 0, 5) || 0 == String.Compare(this.selectedDevice.Name, 0, "FreeFit", 0, 7))
                    {
                        return ("FreeFit");
                    }
                    if (0 == String.Compare(this.selectedDevice.Name, 0, "AVS", 0, 3))
                    {
                        return ("Aurical Visible Speech");
                    }
                    //Do not happen
                    return ("SpeechLink/FreeFit/AVS");
                }
                else
                {
                    return ("SpeechLink/FreeFit/AVS");
                }
            }
        }

        [OptionalAtExport()]
        public DeviceList KnownDevices
        {
            get { return knownDevices; }
            set { knownDevices = value; }
        }

        /// <summary>
        /// Should the Control Panel keep detecting devices in the system
        /// </summary>
        [OptionalAtExport()]
        public bool MonitorDevices
        {
            get { return this.monitorDevices; }
            set { this.monitorDevices = value; }
        }

        /// <summary>
        /// HeadPhoneCalibration for dual channels
        /// </summary>
        [DiscardAtExport()]
        public HeadphoneCalibration HeadphoneCalibration
        {
            get { return this.headPhoneCalibration; }
            set { this.headPhoneCalibration = value; }
        }

        /// <summary>
        /// Speaker calibration 
        /// </summary>
        [DiscardAtExport()]
        public SpeakerCalibration SpeakerCalibration
        {
            get { return this.speakerCalibration; }
            set { this.speakerCalibration = value; }
        }

        /// <summary>
        /// Tube calibration
        /// </summary>
        [DiscardAtExport()]
        public TubeCalibration TubeCalibration
        {
            get { return this.tubeCalibration; }
            set { this.tubeCalibration = value; }
        }

        /// <summary>
        /// Use only OTOair if personal insert earphones are detected. Equal to e.g. HP earphones 
        /// not connected
        /// </summary>
        public bool UseOnlyOTOair
        {
            get { return this.useOnlyOTOair; }
            // Setting the persisted value also resets the volatile copy. Because XML loading goes
            // through this setter, the runtime value starts equal to the loaded one. Later changes
            // go only to UseOnlyOTOairVolatile.
            set { this.useOnlyOTOair = this.useOnlyOTOairVolatile = value; }
        }

        /// <summary>
        /// The random value persisted in the configuration file is not wanted there
        /// </summary>
        [XmlIgnore()]
        public bool UseOnlyOTOairVolatile
        {
            get { return this.useOnlyOTOairVolatile; }
            set { this.useOnlyOTOairVolatile = value; }
        }

        #endregion

        #region Not serialized properties
        /// <summary>
        /// VSD version serialized in string format
        /// </summary>
        [DiscardAtExport()]
        public string VersionString
        {
            get
            {
                if (version != null)
                    return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
                else
                    return "0.0.0.0";
            }
            set
            {
                Version.TryParse(value, out version);
            }
        }

        /// <summary>
        /// Version number of loaded settings file
        /// </summary>
        [XmlIgnore()]
        public System.Version Version
        {
            get { return version; }
            set { version = value; }
        }

        #endregion

    }

    /// <summary>
    /// Headphone calibration for dual channels
    /// </summary>
    public class HeadphoneCalibration
    {
        private HeadPhoneCalibrationOneEar headPhoneCalibrationLeft = new HeadPhoneCalibrationOneEar();
        private HeadPhoneCalibrationOneEar headPhoneCalibrationRight = new HeadPhoneCalibrationOneEar();

        /// <summary>
        /// Indexer of type EarState.Left | EarState.Right.
        /// </summary>
        [XmlIgnore()]
        public HeadPhoneCalibrationOneEar this[EarStates ear]
        {
            get
            {
                // Only exactly Left or Right is accepted. Combined flags such as Left | Right, or
                // any other ear state, throw.
                if (ear == EarStates.Left)
                {
                    return headPhoneCalibrationLeft;
                }
                else if (ear == EarStates.Right)
                {
                    return headPhoneCalibrationRight;
                }
                else
                    throw new IndexOutOfRangeException();
            }
            set
            {
                if (ear == EarStates.Left)
                {
                    headPhoneCalibrationLeft = value;
                }
                else if (ear == EarStates.Right)
                {
                    headPhoneCalibrationRight = value;
                }
                else
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// HeadPhone calibration contents for left ear
        /// </summary>
        public HeadPhoneCalibrationOneEar HeadPhoneCalibrationLeft
        {
            get { return this.headPhoneCalibrationLeft; }
            set { this.headPhoneCalibrationLeft = value; }
        }

        /// <summary>
        /// HeadPhone calibration contents for right ear
        /// </summary>
        public HeadPhoneCalibrationOneEar HeadPhoneCalibrationRight
        {
            get { return this.headPhoneCalibrationRight; }
            set { this.headPhoneCalibrationRight = value; }
        }

        [XmlIgnore()]
        /// <summary>
        /// Calibration is true only if both channels are calibrated
        /// </summary>
        public bool IsCalibrated
        {
            get { return headPhoneCalibrationLeft.IsCalibrated && headPhoneCalibrationRight.IsCalibrated; }
            set 
            {
                // Only clearing is allowed. A channel becomes calibrated only through its own
                // CalibrationOffset setter.
                if (value == true)
                    throw new ArgumentOutOfRangeException("IsCalibrated cannot be set true");
                //These if statements should never be used, but...
                headPhoneCalibrationLeft.IsCalibrated = value;
                headPhoneCalibrationRight.IsCalibrated = value;
            }
        }
    }

    /// <summary>
    /// Contents of headphone calibration parameters for one ear
    /// </summary>
    public class HeadPhoneCalibrationOneEar
    {
        /// <summary>
        /// The default offset applies until a calibration or a loaded file sets a value.
        /// </summary>
        private double calibrationOffset = 4.0;
        private bool isCalibrated;


        [XmlIgnore()]
        /// <summary>
        /// Calibration offset. When set, the channel is marked as calibrated.
        /// </summary>
        public double CalibrationOffset
        {
            get { return calibrationOffset; }
            // Setting through this property marks the channel calibrated.
            // PersistedCalibrationOffset does not touch the flag, so loading from XML restores the
            // offset without changing the calibrated state.
            set { calibrationOffset = value; isCalibrated = true; }
        }

        /// <summary>
        /// Calibration offset for xml serialization.
        /// </summary>
        public double PersistedCalibrationOffset
        {
            // Used by XML serialization. It leaves isCalibrated alone, because that flag is stored
            // and restored separately through IsCalibrated.
            get { return calibrationOffset; }
            set { calibrationOffset = value; }
        }

        /// <summary>
        /// Is channel calibrated.
        /// </summary>
        public bool IsCalibrated
        {
            get { return true; } 
            set { isCalibrated = value; }
        }

    }

    /// <summary>
    /// Speaker calibration for dual channels
    /// </summary>
    public class SpeakerCalibration
    {
        private SpeakerCalibrationOneEar speakerCalibrationLeft = new SpeakerCalibrationOneEar();
        private SpeakerCalibrationOneEar speakerCalibrationRight = new SpeakerCalibrationOneEar();

        /// <summary>
        /// Indexer of type EarState.Left | EarState.Right.
        /// </summary>
        public SpeakerCalibrationOneEar this[EarStates ear]
        {
            get
            {
                // Only exactly Left or Right is accepted. Any other ear state, including combined
                // flags, throws.
                if (ear == EarStates.Left)
                {
                    return speakerCalibrationLeft;
                }
                else if (ear == EarStates.Right)
                {
                    return speakerCalibrationRight;
                }
                else
                    throw new IndexOutOfRangeException();
            }
            set
            {
                if (ear == EarStates.Left)
                {
                    speakerCalibrationLeft = value;
                }
                else if (ear == EarStates.Right)
                {
                    speakerCalibrationRight = value;
                }
                else
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Speaker calibration contents for left speaker
        /// </summary>
        public SpeakerCalibrationOneEar SpeakerCalibrationLeft
        {
            get { return this.speakerCalibrationLeft; }
            set { this.speakerCalibrationLeft = value; }
        }

        /// <summary>
        /// Speaker calibration contents for right speaker
        /// </summary>
        public SpeakerCalibrationOneEar SpeakerCalibrationRight
        {
            get { return this.speakerCalibrationRight; }
            set { this.speakerCalibrationRight = value; }
        }

        [XmlIgnore()]
        /// <summary>
        /// Speaker calibration is true only if both speakers are calibrated.
        /// </summary>
        public bool IsCalibrated
        {
            get { return speakerCalibrationLeft.IsCalibrated && speakerCalibrationRight.IsCalibrated; }
            set 
            {
                // Only clearing is allowed. Marking a speaker calibrated happens only through its
                // CalibrationOffset setter.
                if (value == true)
                    throw new ArgumentOutOfRangeException("IsCalibrated cannot be set true");
                //These if statements should never be used, but...
                speakerCalibrationLeft.IsCalibrated = value;
                speakerCalibrationRight.IsCalibrated = value;
            }
        }
    }

    /// <summary>
    /// Contents of speaker calibration parameters for one speaker
    /// </summary>
    public class SpeakerCalibrationOneEar
    {
        /// <summary>
        /// The default speaker offset applies until a calibration or a loaded file sets a value.
        /// </summary>
        private double calibrationOffset = -21.0;
        private bool isCalibrated;

        [XmlIgnore()]
        /// <summary>
        /// Calibration offset. When set, the channel is marked as calibrated.
        /// </summary>
        public double CalibrationOffset
        {
            get { return calibrationOffset; }
            // Marks this speaker calibrated. The persisted variant below restores the offset
            // without changing the flag.
            set { calibrationOffset = value; isCalibrated = true; }
        }

        /// <summary>
        /// Calibration offset for xml serialization.
        /// </summary>
        public double PersistedCalibrationOffset
        {
            get { return calibrationOffset; }
            set { calibrationOffset = value; }
        }

        /// <summary>
        /// Is channel calibrated.
        /// </summary>
        public bool IsCalibrated
        {
            get { return isCalibrated; } 
            set { isCalibrated = value; }
        }

    }


    /// <summary>
    /// Tube calibration for both tubes
    /// </summary>
    public class TubeCalibration
    {
        /// <summary>
        /// Each tube starts with an empty point collection until a calibration or a loaded file
        /// fills it.
        /// </summary>
        private FftPointCollection tubeCalibrationLeft = new FftPointCollection();
        private FftPointCollection tubeCalibrationRight = new FftPointCollection();

        /// <summary>
        /// TubeCalibration contents for left tube
        /// </summary>
        public FftPointCollection TubeCalibrationLeft
        {
            get { return tubeCalibrationLeft; }
            set { tubeCalibrationLeft = value; }
        }

        /// <summary>
        /// TubeCalibration contents for right tube
        /// </summary>
        public FftPointCollection TubeCalibrationRight
        {
            get { return tubeCalibrationRight; }
            set { tubeCalibrationRight = value; }
        }
    }
}
