/*
 * Builds and uses a rewritten list of sound render devices. Devices recognised as AURICAL Aud or
 * Dragonfly by name or USB id get their speaker outputs remapped, and each is followed in the list
 * by two cloned headset entries. Other USB ids are tagged as SoundHub100 or AuricalHit, and
 * devices that report no channels get defaults. The graph class and GetDeviceList both read this
 * rewritten list. DeviceConfiguration holds the chosen devices and, when a handler provider is
 * present, attaches a handler chosen by DsDeviceType; the handlers' Connect, Run, Stop and
 * Disconnect then drive the Sparc or Aurical Hit hardware.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
    using System;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using NorsaVel.BinarySerializer;
    using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
    using BriteMex.Plugin.Shared.Vsm.Types;
    using BriteMex.SoundUtility;
    using static BriteMex.SoundUtility.MixerControl;
    using MSVidCtlLib;
    using BriteMex.Drivers.AuricalHit;
    using BriteMex.Drivers;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers that take the list from DSDev and rewrite it in UpdateDeviceListInfo before
    /// any caller sees it.
    /// </summary>
    public class RemDSDev
    {
        /// <summary>
        /// Returns null when DSDev returns null. Otherwise it returns a new list that may be longer
        /// than the raw one, because each Sparc device adds two headset entries.
        /// </summary>
        static public List<DSDevice> EnumerateRenderDevices()
        {
            return UpdateDeviceListInfo(DSDev.EnumerateRenderDevices());
        }

        static public bool IsDragonflyDevice(DSDevice device)
        {
            if (device != null)
            {
                // Because && binds tighter than ||, this matches either a name containing "A450"
                // or both the Sparc vendor id and the Dragonfly product id. string.Contains is
                // case-sensitive.
                if (device.FriendlyName.Contains("A450") || device.USB_ID.VID == SparcRemDevice.Sparc_USB_VID && device.USB_ID.PID == SparcRemDevice.Dragonfly_Sound_PID)
                {
                    return true;
                }
            }
            return false;
        }

        static public bool IsAuricalAudDevice(DSDevice device)
        {
            if (device != null)
            {
                // Same test as IsDragonflyDevice with the AURICAL Aud name and product id. The USB
                // id alone is enough even if the name differs.
                if (device.FriendlyName.Contains("AURICAL Aud") || device.USB_ID.VID == SparcRemDevice.Sparc_USB_VID && device.USB_ID.PID == SparcRemDevice.Sparc_Sound_PID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works in four passes. The first pass changes the input list's own DSDevice objects in
        /// place. The second pass builds the output list and adds the headset clones. The third
        /// pass tags SoundHub100 and AuricalHit entries, and the fourth fills in default channels.
        /// The passes must stay in this order: the clones copy the state left by the first pass,
        /// and the fourth pass depends on the types set in the third.
        /// </summary>
        static private List<DSDevice> UpdateDeviceListInfo(List<DSDevice> deviceList)
        {
            if (deviceList == null)
            {
                return null;
            }

            List<DSDevice> devices = new List<DSDevice>();

            // First pass: each Sparc device becomes the speaker entry. Its logical channels are
            // pointed at physical output positions through OutputChannelIndex.
            for (int i = 0; i < deviceList.Count; i++)
            {
                DSDevice device = deviceList[i];
                if (IsAuricalAudDevice(device) || IsDragonflyDevice(device))
                {
                    device.FriendlyNameExtended = device.FriendlyName + " Speakers";
                    // A device that reports no channels is mapped onto the rear pair: Center and
                    // FrontLeft both go to RearLeft's bit position, and FrontRight goes to
                    // RearRight's.
                    if (device.AvailableSpeakerChannels == SpeakerChannels.None)
                    {
                        device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.Center, IndexOf(SpeakerChannels.RearLeft));
                        device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontLeft, IndexOf(SpeakerChannels.RearLeft));
                        device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontRight, IndexOf(SpeakerChannels.RearRight));
                    }
                    else
                    {
                        // Both this test and the next one check SideLeft, so Center and FrontLeft
                        // always receive the same output index. They use the side pair when the
                        // device reports SideLeft and fall back to the rear pair otherwise.
                        if ((device.AvailableSpeakerChannels & SpeakerChannels.SideLeft) == SpeakerChannels.SideLeft)
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.Center, IndexOf(SpeakerChannels.SideLeft));
                        }
                        else
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.Center, IndexOf(SpeakerChannels.RearLeft));
                        }

                        if ((device.AvailableSpeakerChannels & SpeakerChannels.SideLeft) == SpeakerChannels.SideLeft)
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontLeft, IndexOf(SpeakerChannels.SideLeft));
                        }
                        else
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontLeft, IndexOf(SpeakerChannels.RearLeft));
                        }

                        // FrontRight is decided on its own, by SideRight. A device with only one
                        // side channel can therefore have a mixed side and rear mapping.
                        if ((device.AvailableSpeakerChannels & SpeakerChannels.SideRight) == SpeakerChannels.SideRight)                     
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontRight, IndexOf(SpeakerChannels.SideRight));
                        }
                        else
                        {
                            device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontRight, IndexOf(SpeakerChannels.RearRight));
                        }
                    }

                    // After remapping, the speaker entry always claims exactly FrontLeft,
                    // FrontRight and Center, whatever the hardware reported. The indexes set above
                    // route these logical channels to the physical ones.
                    device.AvailableSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight | SpeakerChannels.Center;
                    // The AURICAL Aud test runs first, so a device matching both name or id tests
                    // is typed AuricalAud.
                    device.DsDeviceType = IsAuricalAudDevice(device) ? DSDeviceType.AuricalAud : DSDeviceType.Dragonfly;
                    device.PowerOnRequired = true;
                }
            }

            // Second pass: each input device is added in its original order, and each Sparc device
            // is followed at once by an Operator clone and then a Counseling clone. For example,
            // the input [A, B (Sparc), C] gives [A, B, B Operator Headset, B Counseling Headset,
            // C].
            for (int i = 0; i < deviceList.Count; i++)
            {
                devices.Add(deviceList[i]);

                if (IsAuricalAudDevice(deviceList[i]) || IsDragonflyDevice(deviceList[i]))
                {
                    DSDevice device;
                    // The clone is taken after the first pass has changed the original, so it
                    // starts from the speaker entry's settings. The fields below then overwrite
                    // what the headset needs.
                    device = deviceList[i].Clone();
                    device.Index = deviceList.Count;
                    device.FriendlyNameExtended = device.FriendlyName + " Operator Headset";
                    // Both headset entries are stereo, and their selected channels are preset to
                    // the same pair. The speaker entry's selection is left alone.
                    device.AvailableSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight;
                    device.SelectedSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight;
                    device.DsDeviceType = IsAuricalAudDevice(device) ? DSDeviceType.OperatorAuricalAud : DSDeviceType.OperatorDragonfly;
                    device.PowerOnRequired = true;
                    // The operator headset always uses output indexes 0 and 1, independent of the
                    // side or rear remapping done for the speaker entry.
                    device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontLeft, 0);
                    device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontRight, 1);
                    devices.Add(device);

                    device = deviceList[i].Clone();
                    device.Index = deviceList.Count;
                    device.FriendlyNameExtended = device.FriendlyName + " Counseling Headset";
                    device.AvailableSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight;
                    device.SelectedSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight;
                    device.DsDeviceType = IsAuricalAudDevice(device) ? DSDeviceType.CounselingAuricalAud : DSDeviceType.CounselingDragonfly;
                    device.PowerOnRequired = true;
                    // The counseling headset always uses output indexes 2 and 3 of the same
                    // physical device as the operator headset.
                    device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontLeft, 2);
                    device.OutputChannelIndex.SetChannelIndex(SpeakerChannels.FrontRight, 3);
                    devices.Add(device);
                }
            }

            // Third pass, over the expanded list including the clones. These checks use fixed
            // vendor and product ids as well as names, and they overwrite any DsDeviceType set
            // earlier when they match.
            for (int i = 0; i < devices.Count; i++)
            {
                if (devices[i].FriendlyName.Contains("SoundHub 100") || devices[i].USB_ID.VID == 0xc33 && (devices[i].USB_ID.PID == 0x13 || devices[i].USB_ID.PID == 0x14))
                {
                    devices[i].DsDeviceType = DSDeviceType.SoundHub100;
                }

                // This test runs after the SoundHub100 test, so an entry matching both ends up
                // typed AuricalHit.
                if (devices[i].FriendlyName.Contains("AURICAL HIT") || devices[i].USB_ID.VID == 0xc33 && devices[i].USB_ID.PID == 0x1c)
                {
                    devices[i].DsDeviceType = DSDeviceType.AuricalHit;
                }
            }

            // Fourth pass: only entries that still report no channels get defaults. GENERIC gets
            // left, right and center, and SoundHub100 gets a stereo pair. Every other type,
            // including AuricalHit, stays at None.
            for (int i = 0; i < devices.Count; i++)
            {
                if (devices[i].AvailableSpeakerChannels == SpeakerChannels.None)
                {
                    switch (devices[i].DsDeviceType)
                    {
                        case DSDeviceType.GENERIC :
                            devices[i].AvailableSpeakerChannels = SpeakerChannels.FrontLeft | 
                                SpeakerChannels.FrontRight |
                                SpeakerChannels.Center;
                            break;
                        case DSDeviceType.SoundHub100 :
                            devices[i].AvailableSpeakerChannels = SpeakerChannels.FrontLeft | 
                                SpeakerChannels.FrontRight ;
                            break;
                        default:
                            break;
                    }
                }
            }

            return devices;
        }

        /// <summary>
        /// IndexOf calculate the bit no of speaker channels
        /// </summary>
        /// <param name="speakerChannels">Speaker Channels to be converted to index</param>
        /// <returns>Index of the speaker channel. Length is Dependent upon SpeakerChannels enum type
        /// Bit corresponding to the speaker channel will be set (0 based).
        /// If none of speaker channels are not set, index is returned as -1</returns>
        private static int IndexOf(SpeakerChannels speakerChannels)
        {
            // Returns the zero-based position of the highest set bit. It starts at -1 and adds one
            // per right shift until the value reaches zero. For a flag value of 8 (binary 1000),
            // the shifts go 8, 4, 2, 1, 0, so the result is 3. None returns -1, and a combined
            // value returns the position of its highest flag.
            int index = -1;

            while (speakerChannels > 0)
            {
                speakerChannels = (SpeakerChannels)((int)speakerChannels >> 1);
                ++index;
            }

            return index;
        }
    }

    /// <summary>
    /// Base graph that overrides only the render list source, so the graph chooses among the
    /// rewritten entries, including the headset clones, rather than DSDev's raw list.
    /// </summary>
    public abstract class RemMultiChannelBaseGraph : MultiChannelBaseGraph
    {
        [CLSCompliant(false)]
        public RemMultiChannelBaseGraph(IGraphBuilder existingFilterGraph, DSDevice rendererID, MixerPreferences mixerPreferences)
            : base(existingFilterGraph, rendererID, mixerPreferences)
        {
        }

        #region RenderList related functionality

        protected override List<DSDevice> GetRenderList()
        {
            return RemDSDev.EnumerateRenderDevices();
        }
        #endregion // RenderList related functionality
    }

    /// <summary>
    /// Static device lookup shared by the sound control types; DeviceType chooses which enumeration
    /// is used.
    /// </summary>
    public abstract class SoundControlBase
    {
        /// <summary>
        /// Type of the device
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Capture Device
            /// </summary>
            Capture,
            /// <summary>
            /// Wave render device
            /// </summary>
            WaveOutRender,
            /// <summary>
            /// Direct sound render device
            /// </summary>
            DirectSoundRender,
            /// <summary>
            /// Any Render device
            /// </summary>
            Render,
            /// <summary>
            /// Device supporting VDM interface
            /// </summary>
            Vdm
        };

        #region Device Enumeration
        /// <summary>
        /// Get list of devices
        /// </summary>
        /// <param name="deviceType">Type of the device</param>
        /// <returns>List of available devices</returns>
        public static List<DSDevice> GetDeviceList(DeviceType deviceType)
        {
            List<DSDevice> devices;

            // Capture failures return null, while render failures are rethrown as
            // NotSupportedException with a resource message and the original as inner exception.
            // DirectSoundRender and Render both use the rewritten list, WaveOutRender uses DSDev's
            // list unchanged, and Vdm or any other value returns null.
            switch (deviceType)
            {
                case DeviceType.Capture:
                    try
                    {
                        devices = DSDev.EnumerateCaptureDevices();
                    }
                    catch (NotSupportedException)
                    {
                        devices = null;
                    }
                    return devices;
                case DeviceType.WaveOutRender:
                    try
                    {
                        devices = DSDev.GetWaveOutRenderDevices();
                    }
                    catch (NotSupportedException e)
                    {
                        throw new NotSupportedException(StringResource.strNoRenderDevices, e);
                    }
                    return devices;
                case DeviceType.DirectSoundRender:
                case DeviceType.Render:
                    try
                    {
                        devices = RemDSDev.EnumerateRenderDevices();
                    }
                    catch (NotSupportedException e)
                    {
                        throw new NotSupportedException(StringResource.strNoRenderDevices, e);
                    }
                    return devices;
                default:
                    return null;
            }
        }
        #endregion // Device Enumeration
    }

    #region Event argument classes

    public class SoundSourceConverter : EnumTypeConverter
    {
        public SoundSourceConverter()
            : base(typeof(Enums))
        {
        }
    }

    /// <summary>
    /// Each event argument class below stores one value given at construction in a readonly field
    /// and exposes it through a get-only property, so handlers cannot change it.
    /// </summary>
    public class OutputDestinationEventArgs : EventArgs
    {
        private readonly OutputSelection outputDestination;

        public OutputDestinationEventArgs(OutputSelection outputDestination)
        {
            this.outputDestination = outputDestination;
        }

        public OutputSelection OutputDestination
        {
            get
            {
                return outputDestination;
            }
        }
    }

    public class PlayStateEventArgs : EventArgs
    {
        private readonly PlayState state;

        public PlayStateEventArgs(PlayState state)
        {
            this.state = state;
        }

        public PlayState NewState
        {
            get
            {
                return state;
            }
        }
    }

    public class SoundSourceSelectionEventArgs : EventArgs
    {
        private readonly SoundSource soundSourceSelection;

        public SoundSourceSelectionEventArgs(SoundSource soundSourceSelection)
        {
            this.soundSourceSelection = soundSourceSelection;
        }

        public SoundSource SoundSourceSelection
        {
            get
            {
                return soundSourceSelection;
            }
        }
    }

    public class CdDriveEventArgs : EventArgs
    {
        private readonly char drive;

        public CdDriveEventArgs(char drive)
        {
            this.drive = drive;
        }

        public char Drive
        {
            get
            {
                return drive;
            }
        }
    }

    public class CdTrackNoEventArgs : EventArgs
    {
        private readonly int trackNo;

        public CdTrackNoEventArgs(int trackNo)
        {
            this.trackNo = trackNo;
        }

        public int TrackNo
        {
            get
            {
                return trackNo;
            }
        }
    }

    public class TimeSpanEventArgs : EventArgs
    {
        private readonly TimeSpan time;

        public TimeSpanEventArgs(TimeSpan time)
        {
            this.time = time;
        }

        public TimeSpan Time
        {
            get
            {
                return time;
            }
        }
    }

    public class SimulationModeEventArgs : EventArgs
    {
        private readonly SimulationMode simulationMode;

        public SimulationModeEventArgs(SimulationMode simulationMode)
        {
            this.simulationMode = simulationMode;
        }

        public SimulationMode NewSimulationMode
        {
            get
            {
                return simulationMode;
            }
        }
    }
    #endregion // Event argument classes

    #region Exceptions
    /// <summary>
    /// Exception class for hearing device sound filter
    /// </summary>
    [Serializable]
    public class ciADFilterException : System.ApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="s">String passed in to initialize for debugging</param>
        public ciADFilterException(string s)
            : base(s)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ciADFilterException()
            : base(StringResource.strciADFilterUnknownError)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errorCode">Error Code</param>
        [CLSCompliant(false)]
        public ciADFilterException(ciADErrorCode errorCode)
            : base(TextFromErrorCode(errorCode))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="s">String passed in to initialize for debugging</param>
        /// <param name="e">Nesting exception</param>
        public ciADFilterException(string s, System.Exception e)
            : base(s, e)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected ciADFilterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Text from the error code
        /// </summary>
        /// <param name="errorCode">Error code</param>
        /// <returns>Text from the error code</returns>
        private static string TextFromErrorCode(ciADErrorCode errorCode)
        {
            // Known filter error codes map to localized resource strings. Two COM HRESULT codes
            // get fixed English text, and every other value falls back to the unspecified-error
            // resource. The no-argument constructor uses the unknown-error text directly.
            switch (errorCode)
            {
                case ciADErrorCode.NoError:
                    return StringResource.strciADFilterNoError;
                case ciADErrorCode.UnknownError:
                    return StringResource.strciADFilterUnknownError;
                case ciADErrorCode.InvalidParameter:
                    return StringResource.strciADFilterInvalidParameter;
                case ciADErrorCode.FunctionCallNotAllowed:
                    return StringResource.strciADFilterFunctionCallNotAllowed;
                case ciADErrorCode.FilterError:
                    return StringResource.strciADFilterFilterNotReady;
                case ciADErrorCode.DatabaseError:
                    return StringResource.strciADFilterNotInitialized;
                case ciADErrorCode.LibraryError:
                    return StringResource.strciADFilterLibraryNotFoundOrInvalid;
                // The two OLE/COM codes are handled in a nested switch inside default, so they are
                // only reached when none of the filter codes above matched.
                default:
                    // Some description for OLE/COM errors
                    switch (errorCode)
                    {
                        case ciADErrorCode.E_NOINTERFACE:
                            return "HRESULT = 0x80004002 - Either the object " +
                                "pointed to by ppv does not support the interface " +
                                "identified by riid, or the QueryInterface operation " +
                                "on the class object returned E_NOINTERFACE.";
                        case ciADErrorCode.REGDB_E_CLASSNOTREG:
                            return "HRESULT = 0x80040154 - The CLSID is not properly " +
                                "registered. This error can also indicate that the value " +
                                "you specified in dwClsContext is not in the registry.";
                        default:
                            return StringResource.strciADFilterUnspecifiedError;
                    }
            }
        }
    }
    #endregion // Exceptions

    /// <summary>
    /// Per-ear settings in public arrays whose lengths are fixed by the constructor. Nothing in
    /// this class checks or resizes them, so callers must index within these lengths.
    /// </summary>
    public class InstrumentSettingsOneEar
    {
        public int[] CrossOverFrequency;
        public ReactionTime[] Reaction;
        public CompressionParameters[] Compression;
        public double[] gain;
        public InstrumentSettingsOneEar()
        {
            // The lengths are 3 crossover frequencies, 4 reaction times, 4 compression entries and
            // 19 gain values.
            CrossOverFrequency = new int[3];
            Reaction = new ReactionTime[4];
            Compression = new CompressionParameters[4];
            gain = new double[19];
        }
    }

    public class InstrumentSettings
    {
        /// <summary>
        /// Each ear gets its own instance at construction. The fields are public, though, so
        /// callers can replace or null them.
        /// </summary>
        public InstrumentSettingsOneEar left = new InstrumentSettingsOneEar();
        public InstrumentSettingsOneEar right = new InstrumentSettingsOneEar();
    }

    /// <summary>
    /// Holds the selected speaker, secondary speaker, headphone, Aurical Hit speaker and microphone
    /// devices. The device setters, apart from the microphone one, attach a hardware handler to the
    /// device they receive.
    /// </summary>
    public class DeviceConfiguration
    {
        #region Events
        public event EventHandler<EventArgs<bool>> SingleSpeakerChanged;
        #endregion // Events

        #region SoundDevices
        #region Constructors

        /// <summary>
        /// With this constructor the handler provider stays null, so the device setters never
        /// attach handlers.
        /// </summary>
        public DeviceConfiguration()
        {
        }

        public DeviceConfiguration(IDSDeviceHandlerProvider deviceHandlerProvider)
        {
            this.deviceHandlerProvider = deviceHandlerProvider;
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Attaching a device handler to for Speaker configuration
        /// </summary>
        public DSDevice SpeakerDevice
        {
            get
            {
                return speakerDevice;
            }

            set
            {
                // The handler is created from the device's DsDeviceType and
                // SelectedSpeakerChannels as they are at assignment time. Change
                // SelectedSpeakerChannels before assigning, because a later change does not reach
                // a Sparc speaker handler. Assigning null clears the field and creates nothing.
                speakerDevice = value;

                if (null != speakerDevice && deviceHandlerProvider != null)
                {
                    speakerDevice.DeviceHandler = (IDSDeviceBaseHandler)CreateDeviceHandler(speakerDevice, deviceHandlerProvider);                    
                }                
            }
        }

        /// <summary>
        /// Attaching a device handler to for Speaker configuration
        /// </summary>
        public DSDevice SecondarySpeakerDevice
        {
            get
            {
                return secondarySpeakerDevice;
            }

            set
            {
                // Follows the same rules as SpeakerDevice: the handler is built once per
                // assignment, and only when a provider exists.
                secondarySpeakerDevice = value;

                if (null != secondarySpeakerDevice && deviceHandlerProvider != null)
                {
                    secondarySpeakerDevice.DeviceHandler = (IDSDeviceBaseHandler)CreateDeviceHandler(secondarySpeakerDevice, deviceHandlerProvider);                    
                }
            }
        }

        /// <summary>
        /// Is secondary speaker enabled?
        /// </summary>
        public bool SecondarySpeakerEnabled
        {
            get
            {
                // True only when a secondary device is set and at least one of its channels is
                // selected.
                return SecondarySpeakerDevice != null && SecondarySpeakerDevice.SelectedSpeakerChannels != SpeakerChannels.None;
            }
        }

        /// <summary>
        /// Attaching a device handler to for Headphone configuration
        /// </summary>
        public DSDevice HeadphoneDevice
        {
            get
            {
                return headPhoneDevice;
            }

            set
            {
                // The headphone entry is typically one of the Operator or Counseling clones, which
                // CreateDeviceHandler maps to the plain Sparc handler without routing.
                headPhoneDevice = value;

                if (null != headPhoneDevice && deviceHandlerProvider != null)
                {
                    headPhoneDevice.DeviceHandler = (IDSDeviceBaseHandler)CreateDeviceHandler(headPhoneDevice, deviceHandlerProvider);
                }
            }
        }

        /// <summary>
        /// Attaching a device handler to for Speaker configuration
        /// </summary>
        public DSDevice AuricalHitSpeakerDevice
        {
            get
            {
                return auricalHitSpeakerDevice;
            }

            set
            {
                // An AuricalHit-typed device gets the Aurical Hit handler; the static
                // AuricalHitSpeakerDeviceDefinition below has that type.
                auricalHitSpeakerDevice = value;

                if (null != auricalHitSpeakerDevice && deviceHandlerProvider != null)
                {
                    auricalHitSpeakerDevice.DeviceHandler = (IDSDeviceBaseHandler)CreateDeviceHandler(auricalHitSpeakerDevice, deviceHandlerProvider);    
                }
            }
        }
        #region MicrophoneDevice
        /// <summary>
        /// Microphone device for recording purpose
        /// </summary>
        public DSDevice MicrophoneDevice
        {
            get
            {
                return microphoneDevice;
            }

            set
            {
                // The microphone device and pin are stored as given; no handler is attached to
                // either.
                microphoneDevice = value;
            }
        }

        /// <summary>
        /// Microphone pin of the microphone device
        /// </summary>
        public DSPin MicrophonePin
        {
            get
            {
                return microphonePin;
            }

            set
            {
                microphonePin = value;
            }
        }
        #endregion // MicrophoneDevice
        #endregion // Properties
        #endregion // SoundDevices

        #region Fields
        #region SoundDevice

        private DSDevice speakerDevice;
        private DSDevice secondarySpeakerDevice;
        private DSDevice headPhoneDevice;
        private DSDevice auricalHitSpeakerDevice;
        private DSDevice microphoneDevice;
        private DSPin microphonePin;
        private IDSDeviceHandlerProvider deviceHandlerProvider;
        #endregion // SoundDevices

        #region SingleSpeaker
        /// <summary>
        /// The same constant feeds the field's initial value and the DefaultValue attribute, so the
        /// two always agree.
        /// </summary>
        private const bool singleSpeakerDefault = true;
        private bool singleSpeaker = singleSpeakerDefault;
        #endregion // SingleSpeaker
        #endregion // Fields

        #region Methods                       

        #region Properties

        #region SingleSpeaker
        /// <summary>
        /// Is single speaker?
        /// </summary>
        [System.ComponentModel.DefaultValue(singleSpeakerDefault)]
        public bool SingleSpeaker
        {
            get
            {
                return singleSpeaker;
            }

            set
            {
                // SingleSpeakerChanged fires only when the value actually changes and is raised
                // after the field is updated. The default-channel step below runs on every
                // assignment, even a repeated one.
                if (singleSpeaker != value)
                {
                    singleSpeaker = value;
                    if (SingleSpeakerChanged != null)
                    {
                        SingleSpeakerChanged(this, new EventArgs<bool>(value));
                    }
                }

                // Only an empty selection is filled in: a single speaker gets FrontLeft, otherwise
                // the front pair is used. Any existing selection is left as it is. A handler
                // created earlier by the SpeakerDevice setter keeps the channels it captured then,
                // so this default does not reach it unless the device is assigned again.
                if (null != SpeakerDevice && SpeakerDevice.SelectedSpeakerChannels == SpeakerChannels.None)
                {
                    if (singleSpeaker)
                    {
                        SpeakerDevice.SelectedSpeakerChannels = SpeakerChannels.FrontLeft;
                    }
                    else
                    {
                        SpeakerDevice.SelectedSpeakerChannels = SpeakerChannels.FrontLeft | SpeakerChannels.FrontRight;
                    }
                }
            }
        }        
        #endregion // SingleSpeaker         
        #endregion // Properties

        #region Methods

        #region SoundDevice
        /// <summary>
        /// Picks the handler by device type and asks the provider for the matching hardware object.
        /// The direct casts throw InvalidCastException if the provider returns an object of another
        /// type. GENERIC, SoundHub100 and any unlisted type get the do-nothing base handler.
        /// </summary>
        private IDSDeviceBaseHandler CreateDeviceHandler(DSDevice device, IDSDeviceHandlerProvider deviceHandlerProvider)
        {
            switch(device.DsDeviceType)
            {
                case DSDeviceType.AuricalAud:
                case DSDeviceType.Dragonfly:
                    // The speaker entries get the routing-aware handler, which copies the
                    // currently selected channels.
                    return new DSDeviceHandlerSparcSpeaker((SparcRemDevice)deviceHandlerProvider.GetDSDeviceHandler(device.DsDeviceType), device.SelectedSpeakerChannels);

                case DSDeviceType.OperatorAuricalAud:
                case DSDeviceType.CounselingAuricalAud:
                case DSDeviceType.OperatorDragonfly:
                case DSDeviceType.CounselingDragonfly:                
                    return new DSDeviceHandlerSparc((SparcRemDevice)deviceHandlerProvider.GetDSDeviceHandler(device.DsDeviceType));
                case DSDeviceType.AuricalHit:
                    return new DSDeviceHandlerAuricalHit((IAuricalHitBoxForPmm<IDeviceOptions>)deviceHandlerProvider.GetDSDeviceHandler(device.DsDeviceType));

                default:
                    return new DSDeviceHandlerBase();
            }
        }

        /// <summary>
        /// Unlike RemDSDev's name and USB id tests, this one checks DsDeviceType, so the Operator
        /// and Counseling clones count as AURICAL Aud too.
        /// </summary>
        private bool IsAuricalAudDevice(DSDevice device)
        {
            if (device != null)
            {
                if (device.DsDeviceType == DSDeviceType.AuricalAud || device.DsDeviceType == DSDeviceType.OperatorAuricalAud || device.DsDeviceType == DSDeviceType.CounselingAuricalAud)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsDragonflyDevice(DSDevice device)
        {
            if (device != null)
            {
                if (device.DsDeviceType == DSDeviceType.Dragonfly || device.DsDeviceType == DSDeviceType.OperatorDragonfly || device.DsDeviceType == DSDeviceType.CounselingDragonfly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the speaker, secondary speaker and headphone slots in turn. The Aurical Hit
        /// speaker and the microphone are not considered.
        /// </summary>
        public bool IsAnyAuricalAudDeviceSelected()
        {
            if (IsAuricalAudDevice(speakerDevice))
            {
                return true;
            }

            if (IsAuricalAudDevice(secondarySpeakerDevice))
            {
                return true;
            }

            if (IsAuricalAudDevice(headPhoneDevice))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same slots as IsAnyAuricalAudDeviceSelected, using the Dragonfly types, including both
        /// headset clones.
        /// </summary>
        public bool IsAnyDragonflyDeviceSelected()
        {
            if (IsDragonflyDevice(speakerDevice))
            {
                return true;
            }

            if (IsDragonflyDevice(secondarySpeakerDevice))
            {
                return true;
            }

            if (IsDragonflyDevice(headPhoneDevice))
            {
                return true;
            }

            return false;
        }

        #endregion // SoundDevice
        #endregion // Methods
        #endregion
        
        /// <summary>
        /// A single shared instance for every DeviceConfiguration. It describes the Aurical Hit
        /// speaker without needing it to be enumerated.
        /// </summary>
        public static readonly DSDevice AuricalHitSpeakerDeviceDefinition = new AuricalHitSpeakerDeviceDefinition();
    }

    /// <summary>
    /// Default handler: Connect and Run always report success, and Disconnect and Stop do nothing.
    /// Subclasses override the steps their hardware needs.
    /// </summary>
    public class DSDeviceHandlerBase : IDSDeviceBaseHandler
    {        
        /// <summary>
        /// Connect the device here.
        /// </summary>
        public virtual bool Connect(IWin32Window ownerWindow)
        {
            return true;
        }

        public virtual void Disconnect()
        {
        }

        public virtual bool Run()
        {
            return true;
        }

        public virtual void Stop()
        {
        }
    }
    /// <summary>
    /// Device handler to handle Sparc REM device
    /// </summary>
    public class DSDeviceHandlerSparcSpeaker : DSDeviceHandlerSparc
    {
        /// <summary>
        /// A copy of the channels selected when the handler was created; later changes to the
        /// device's selection do not reach this field.
        /// </summary>
        private SpeakerChannels selectedSpeakerChannels;
        public DSDeviceHandlerSparcSpeaker(SparcRemDevice sparcREMDevice, SpeakerChannels selectedSpeakerChannels)
            : base(sparcREMDevice)
        {
            this.selectedSpeakerChannels = selectedSpeakerChannels;
        }

        /// <summary>
        /// To Connect to the device
        /// </summary>
        public override bool Connect(IWin32Window ownerWindow)
        {
            // Routing is set only after the base Sparc connect succeeds. Connect passes true and
            // Run passes false for the same channels. If the base call fails, routing is left
            // unchanged and false is returned.
            if (base.Connect(ownerWindow))
            {
                sparcREMDevice.SetRouting(selectedSpeakerChannels, true);
                return true;
            }
            else
            {
                return false;
            }
        }
        public override bool Run()
        {
            if (base.Run())
            {
                sparcREMDevice.SetRouting(selectedSpeakerChannels, false);
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A fixed device description: AuricalHit type, only FrontRight available, and the name
    /// "AURICAL HIT". That name also passes the name test in UpdateDeviceListInfo.
    /// </summary>
    internal class AuricalHitSpeakerDeviceDefinition : DSDevice
    {
        internal AuricalHitSpeakerDeviceDefinition()
        {
            DsDeviceType = DSDeviceType.AuricalHit;
            AvailableSpeakerChannels = SpeakerChannels.FrontRight;
            FriendlyName = "AURICAL HIT";            
        }

        /// <summary>
        /// USB_ID is overridden to report the Aurical Hit sound card id rather than a stored value,
        /// so checks by USB id match this definition.
        /// </summary>
        public override USB_ID USB_ID
        {
            get
            {
                return AuricalHitDevice.SoundCardUsbId;
            }
        }
    }   

    /// <summary>
    /// Device handler to handle Sparc REM device
    /// </summary>
    public class DSDeviceHandlerSparc : DSDeviceHandlerBase
    {
        protected SparcRemDevice sparcREMDevice;
        public DSDeviceHandlerSparc(SparcRemDevice sparcREMDevice)
        {
            this.sparcREMDevice = sparcREMDevice;
        }

        /// <summary>
        /// To Connect to the device
        /// </summary>
        public override bool Connect(IWin32Window ownerWindow)
        {
            // Only a device that is not yet connected is opened and has its firmware checked. An
            // already connected device just has its license updated.
            if (!sparcREMDevice.Connected)
            {
                sparcREMDevice.Connect();

                if (sparcREMDevice.VerifyFirmwareVersion(ownerWindow))
                {
                    // Since the device is not online, it has been set to do a reset by the above function call.
                    // Hence disconnect and then open again.
                    sparcREMDevice.Disconnect();
                    sparcREMDevice.Connect();
                }
            }
            else
            {
                sparcREMDevice.UpdateLicense();
            }

            // REM mode must succeed before the heartbeat is enabled. On failure the method returns
            // false and the heartbeat setting is not changed.
            if (!sparcREMDevice.EnableRemMode())
                return false;

            sparcREMDevice.HeartBeatEnabled = true;

            return true;
        }

        #region IDSDeviceBaseHandler Members

        public override void Disconnect()
        {
            // Does not call the device's Disconnect; it only calls EnableSpeakerMode, and only
            // while connected. Calling it when disconnected does nothing.
            if (this.sparcREMDevice.Connected)
            {
                this.sparcREMDevice.EnableSpeakerMode();
            }
        }

        public override bool Run()
        {
            // Reconnects if needed, but unlike Connect it skips the firmware check and the license
            // update before enabling REM mode and the heartbeat.
            if (!this.sparcREMDevice.Connected)
            {
                this.sparcREMDevice.Connect();
            }
            if (!sparcREMDevice.EnableRemMode())
                return false;

            sparcREMDevice.HeartBeatEnabled = true;

            return true;
        }

        /// <summary>
        /// The heartbeat and REM mode enabled by Connect or Run are not turned off here.
        /// </summary>
        public override void Stop()
        {
            // Nothing to be done
        }

        #endregion
    }

    /// <summary>
    /// Device handler to handle Aurical Hit device
    /// </summary>
    public class DSDeviceHandlerAuricalHit : DSDeviceHandlerBase
    {
        protected IAuricalHitBoxForPmm<IDeviceOptions> auricalHITDevice;
        public DSDeviceHandlerAuricalHit(IAuricalHitBoxForPmm<IDeviceOptions> auricalHITDevice)
        {
            this.auricalHITDevice = auricalHITDevice;
        }

        /// <summary>
        /// To Connect to the device
        /// </summary>
        public override bool Connect(IWin32Window ownerWindow)
        {
            // Connect always returns true; success is not checked here.
            auricalHITDevice.Connect();

            return true;
        }

        #region IDSDeviceBaseHandler Members

        public override void Disconnect()
        {
            auricalHITDevice.Disconnect();
        }

        public override bool Run()
        {
            // Run enters sound card usage with false and null and always returns true. Stop calls
            // ExitSoundcardUsage to leave it.
            auricalHITDevice.EnterSoundcardUsage(false, null);

            return true;
        }

        public override void Stop()
        {
            auricalHITDevice.ExitSoundcardUsage();
        }
        #endregion
    }
}
