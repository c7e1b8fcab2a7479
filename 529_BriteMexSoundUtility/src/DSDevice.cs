using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BriteMex.SoundUtility
{
    /// <summary>
    /// Speaker positions of a multi-channel sound card, as in WAVEFORMATEXTENSIBLE's channel mask.
    /// </summary>
    [Flags]
    public enum SpeakerChannels
    {
        None = 0,
        SPEAKER_FRONT_LEFT = 0x1,
        SPEAKER_FRONT_RIGHT = 0x2,
        SPEAKER_FRONT_CENTER = 0x4,
        SPEAKER_LOW_FREQUENCY = 0x8,
        SPEAKER_BACK_LEFT = 0x10,
        SPEAKER_BACK_RIGHT = 0x20,
        SPEAKER_FRONT_LEFT_OF_CENTER = 0x40,
        SPEAKER_FRONT_RIGHT_OF_CENTER = 0x80,
        SPEAKER_BACK_CENTER = 0x100,
        SPEAKER_SIDE_LEFT = 0x200,
        SPEAKER_SIDE_RIGHT = 0x400,
        SPEAKER_TOP_CENTER = 0x800,
        SPEAKER_TOP_FRONT_LEFT = 0x1000,
        SPEAKER_TOP_FRONT_CENTER = 0x2000,
        SPEAKER_TOP_FRONT_RIGHT = 0x4000,
        SPEAKER_TOP_BACK_LEFT = 0x8000,
        SPEAKER_TOP_BACK_CENTER = 0x10000,
        SPEAKER_TOP_BACK_RIGHT = 0x20000,
        /// <summary>The first output channel alone (508 SparcRemDevice routes it mono).</summary>
        Ch1 = SPEAKER_FRONT_LEFT,
        // Names 512 SoundControl uses.
        FrontLeft = SPEAKER_FRONT_LEFT,
        FrontRight = SPEAKER_FRONT_RIGHT,
        Center = SPEAKER_FRONT_CENTER,
        RearLeft = SPEAKER_BACK_LEFT,
        RearRight = SPEAKER_BACK_RIGHT,
        SideLeft = SPEAKER_SIDE_LEFT,
        SideRight = SPEAKER_SIDE_RIGHT,
        // Names 387 AuricalHit uses.
        Left = SPEAKER_FRONT_LEFT,
        Right = SPEAKER_FRONT_RIGHT,
        // Names the REM sound control (490) uses: the front pair, the side (surround)
        // pair, and every channel (SPEAKER_ALL of the Windows speaker masks)
        Stereo = SPEAKER_FRONT_LEFT | SPEAKER_FRONT_RIGHT,
        Ls_Rs = SPEAKER_SIDE_LEFT | SPEAKER_SIDE_RIGHT,
        All = unchecked((int)0x80000000)
    }

    /// <summary>
    /// The channel of a stereo source.
    /// </summary>
    public enum SourceChannel
    {
        Left,
        Right
    }

    /// <summary>
    /// A sound card endpoint for playing or recording: its names, the speakers it has and the
    /// ones chosen, and the Core Audio endpoint behind it.
    /// </summary>
    public class DSDevice : IDisposable
    {
        private string friendlyNameExtended;
        private string friendlyName;
        private OutputChannelIndex outputChannelIndex;

        /// <summary>A sound card known by its definition, not found by enumeration (no endpoint).</summary>
        public DSDevice()
        {
        }

        /// <param name="description">The endpoint's name, e.g. "Speakers".</param>
        /// <param name="deviceName">The sound card's name, e.g. "USB Audio Device".</param>
        public DSDevice(string description, string deviceName, MMDevice mmDevice)
        {
            DeviceDescription = description;
            DeviceName = deviceName;
            MmDevice = mmDevice;
        }

        public string DeviceDescription { get; set; }

        public string DeviceName { get; set; }

        /// <summary>The sound card's own name, the part of the friendly name in brackets.</summary>
        public string DeviceSubName
        {
            get { return DeviceName; }
        }

        /// <summary>
        /// As the sound control panel shows it, e.g. "Speakers (USB Audio Device)".
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyName ?? DeviceDescription + " (" + DeviceName + ")"; }
            set { friendlyName = value; }
        }

        /// <summary>What the sound card is (its make) or what it is used for.</summary>
        public DSDeviceType DsDeviceType { get; set; }

        /// <summary>Vendor and product id of the card, from its endpoint.</summary>
        public virtual USB_ID USB_ID
        {
            get { return MmDevice == null ? new USB_ID() : MmDevice.USB_ID; }
        }

        /// <summary>
        /// The name shown to the user where one card serves several purposes; FriendlyName until
        /// set.
        /// </summary>
        public string FriendlyNameExtended
        {
            get { return friendlyNameExtended ?? FriendlyName; }
            set { friendlyNameExtended = value; }
        }

        /// <summary>
        /// The mixer belongs to the sound card, so every endpoint of one card shares it.
        /// </summary>
        public string MixerName
        {
            get { return DeviceName; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public MMDevice MmDevice { get; private set; }

        [System.Xml.Serialization.XmlIgnore]
        public IMoniker Moniker { get; set; }

        /// <summary>
        /// The DirectShow filter category the device's filter is found in.
        /// </summary>
        public Guid FilterCategory { get; set; }

        public SpeakerChannels AvailableSpeakerChannels { get; set; }

        public SpeakerChannels SelectedSpeakerChannels { get; set; }

        /// <summary>
        /// The object that handles the hardware this sound card belongs to, if any (the sound
        /// control sets it as an IDSDeviceBaseHandler, and the services connect through it).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public IDSDeviceBaseHandler DeviceHandler { get; set; }

        /// <summary>
        /// The position of each available speaker in the card's interleaved output: channels are
        /// ordered by their bit in the channel mask, so on a 5.1 card (FL, FR, FC, LFE, BL, BR)
        /// the back left speaker is output channel 4. A card whose outputs are wired otherwise
        /// (512 SoundControl's headset entries) has its own positions set with SetChannelIndex.
        /// </summary>
        public OutputChannelIndex OutputChannelIndex
        {
            get { return outputChannelIndex ?? (outputChannelIndex = new OutputChannelIndex(this)); }
        }

        /// <summary>Whether the card's hardware must be switched on before it plays.</summary>
        public bool PowerOnRequired { get; set; }

        /// <summary>The card's position in the enumerated device list.</summary>
        public int Index { get; set; }

        /// <summary>The input pin of the capture filter that records (line in, microphone ...).</summary>
        public int CapturePinIndex { get; set; }

        /// <summary>
        /// A copy of this entry, for one more use of the same card: its channels, names, type and
        /// set output positions can then be changed without touching this one.
        /// </summary>
        public DSDevice Clone()
        {
            DSDevice clone = (DSDevice)MemberwiseClone();
            clone.outputChannelIndex = outputChannelIndex == null ? null : outputChannelIndex.CopyFor(clone);
            return clone;
        }

        /// <summary>
        /// The friendly name of Windows' default playback device, or null when there is none.
        /// </summary>
        public static string GetSystemDefaultSoundCard()
        {
            DSDevice device = DeviceVista.GetDefaultRenderDevice();
            return device == null ? null : device.FriendlyName;
        }

        public void Dispose()
        {
            if (Moniker != null)
            {
                Marshal.ReleaseComObject(Moniker);
                Moniker = null;
            }
        }

        public override string ToString()
        {
            return FriendlyNameExtended;
        }
    }

    /// <summary>
    /// Finding sound card endpoints.
    /// </summary>
    public static class DSDev
    {
        public static List<DSDevice> EnumerateRenderDevices()
        {
            return DeviceVista.GetRenderDevices();
        }

        /// <summary>
        /// The playback endpoints as wave-out renderers (the DirectShow audio renderer category).
        /// </summary>
        public static List<DSDevice> GetWaveOutRenderDevices()
        {
            List<DSDevice> devices = DeviceVista.GetRenderDevices();
            foreach (DSDevice device in devices)
            {
                device.FilterCategory = AudioRendererCategory;
            }
            return devices;
        }

        /// <summary>CLSID_AudioRendererCategory, where DirectShow lists the wave-out renderers.</summary>
        private static readonly Guid AudioRendererCategory = new Guid("E0F158E1-CB04-11D0-BD4E-00A0C911CE86");

        public static List<DSDevice> EnumerateCaptureDevices()
        {
            return DeviceVista.GetCaptureDevices();
        }

        /// <summary>
        /// The device of the list that is the same card as the one asked for, or null.
        /// </summary>
        public static DSDevice GetRenderDevice(List<DSDevice> devices, DSDevice renderId)
        {
            return devices.Find(device => CompareDevices(device, renderId, true));
        }

        public static DSDevice GetCaptureDevice(List<DSDevice> devices, DSDevice captureId)
        {
            return devices.Find(device => CompareDevices(device, captureId, true));
        }

        /// <summary>
        /// The render endpoint of the USB sound card with these ids whose name holds the friendly
        /// name, or null when that card is not attached.
        /// </summary>
        public static DSDevice GetRenderDevice(string friendlyName, USB_ID usbId)
        {
            return EnumerateRenderDevices().Find(device => device.USB_ID.VID == usbId.VID && device.USB_ID.PID == usbId.PID
                && device.FriendlyName.IndexOf(friendlyName, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public static DSDevice GetDefaultRenderDevice()
        {
            return DeviceVista.GetDefaultRenderDevice();
        }

        /// <summary>
        /// Whether the default playback endpoint's name holds this name.
        /// </summary>
        public static bool IsDeviceDefaultRender(string friendlyName)
        {
            DSDevice device = DeviceVista.GetDefaultRenderDevice();
            return device != null && device.FriendlyName.IndexOf(friendlyName, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Whether the default recording endpoint's name holds this name.
        /// </summary>
        public static bool IsDeviceDefaultCaptureDevice(string friendlyName)
        {
            DSDevice device = DeviceVista.GetDefaultCaptureDevice();
            return device != null && device.FriendlyName.IndexOf(friendlyName, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The capture endpoint of the USB sound card with these ids whose name holds the friendly
        /// name, or null when that card is not attached.
        /// </summary>
        public static DSDevice GetCaptureDevice(string friendlyName, USB_ID usbId)
        {
            return EnumerateCaptureDevices().Find(device => device.USB_ID.VID == usbId.VID && device.USB_ID.PID == usbId.PID
                && device.FriendlyName.IndexOf(friendlyName, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Whether two devices are the same endpoint: by friendly name, and when exact, also by
        /// the card's USB ids where both have an endpoint.
        /// </summary>
        public static bool CompareDevices(DSDevice a, DSDevice b, bool exact)
        {
            if (a == null || b == null)
                return false;
            if (!string.Equals(a.FriendlyName, b.FriendlyName, StringComparison.OrdinalIgnoreCase))
                return false;
            if (exact && a.MmDevice != null && b.MmDevice != null)
                return a.MmDevice.Id == b.MmDevice.Id;
            return true;
        }
    }

    /// <summary>
    /// Which output of a sound card each speaker plays on: by the speaker's bit in the card's
    /// channel mask, unless a position was set for it.
    /// </summary>
    public class OutputChannelIndex
    {
        private readonly DSDevice device;
        private readonly Dictionary<SpeakerChannels, int> assigned = new Dictionary<SpeakerChannels, int>();

        public OutputChannelIndex(DSDevice device)
        {
            this.device = device;
        }

        public int this[SpeakerChannels channel]
        {
            get
            {
                int index;
                if (assigned.TryGetValue(channel, out index))
                    return index;
                return ByMaskBit()[channel];
            }
        }

        /// <summary>How many speakers have an output.</summary>
        public int Count
        {
            get
            {
                var channels = new HashSet<SpeakerChannels>(ByMaskBit().Keys);
                channels.UnionWith(assigned.Keys);
                return channels.Count;
            }
        }

        public void SetChannelIndex(SpeakerChannels channel, int index)
        {
            assigned[channel] = index;
        }

        internal OutputChannelIndex CopyFor(DSDevice other)
        {
            var copy = new OutputChannelIndex(other);
            foreach (var pair in assigned)
                copy.assigned[pair.Key] = pair.Value;
            return copy;
        }

        private Dictionary<SpeakerChannels, int> ByMaskBit()
        {
            var index = new Dictionary<SpeakerChannels, int>();
            int next = 0;
            foreach (SpeakerChannels speaker in Enum.GetValues(typeof(SpeakerChannels)))
            {
                // Only single speakers (one mask bit) get a channel; pairs such as Stereo do not.
                uint bits = (uint)speaker;
                if (speaker != SpeakerChannels.None && (bits & (bits - 1)) == 0 && (device.AvailableSpeakerChannels & speaker) == speaker && !index.ContainsKey(speaker))
                    index[speaker] = next++;
            }
            return index;
        }
    }

    /// <summary>
    /// The sound card a graph needs is not there.
    /// </summary>
    public class NoHardwareException : ApplicationException
    {
        public NoHardwareException()
            : base("The sound device is not available.")
        {
        }

        public NoHardwareException(string deviceName)
            : base("The sound device " + deviceName + " is not available.")
        {
        }
    }

    /// <summary>
    /// The level of the left and the right channel in dB, 0 being full volume.
    /// </summary>
    public class Volume
    {
        private double leftVolume;
        private double rightVolume;

        /// <summary>Raised when either level changes, and by Initialize.</summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<Volume>> CurrentVolumeChanged;

        public Volume()
        {
        }

        public Volume(double leftVolume, double rightVolume)
        {
            this.leftVolume = leftVolume;
            this.rightVolume = rightVolume;
        }

        /// <param name="step">The step in dB by which the user changes the level.</param>
        public Volume(double leftVolume, double rightVolume, double step)
            : this(leftVolume, rightVolume)
        {
            Step = step;
        }

        public double Step { get; set; }

        public double LeftVolume
        {
            get { return leftVolume; }
            set { if (leftVolume != value) { leftVolume = value; OnChanged(); } }
        }

        public double RightVolume
        {
            get { return rightVolume; }
            set { if (rightVolume != value) { rightVolume = value; OnChanged(); } }
        }

        /// <summary>The level of one ear (Left or Right), or of both ears when set with Both.</summary>
        public double this[BriteMex.Plugin.EarStates ear]
        {
            get
            {
                switch (ear)
                {
                    case BriteMex.Plugin.EarStates.Left:
                        return LeftVolume;
                    case BriteMex.Plugin.EarStates.Right:
                        return RightVolume;
                    default:
                        throw new ArgumentOutOfRangeException("ear");
                }
            }
            set
            {
                switch (ear)
                {
                    case BriteMex.Plugin.EarStates.Left:
                        LeftVolume = value;
                        break;
                    case BriteMex.Plugin.EarStates.Right:
                        RightVolume = value;
                        break;
                    case BriteMex.Plugin.EarStates.Both:
                        LeftVolume = value;
                        RightVolume = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("ear");
                }
            }
        }

        /// <summary>Takes the levels of other in place, so the subscribers stay attached.</summary>
        public void Initialize(Volume other)
        {
            leftVolume = other.leftVolume;
            rightVolume = other.rightVolume;
            Step = other.Step;
            OnChanged();
        }

        public static Volume operator +(Volume a, Volume b)
        {
            return new Volume(a.leftVolume + b.leftVolume, a.rightVolume + b.rightVolume, a.Step);
        }

        private void OnChanged()
        {
            var handler = CurrentVolumeChanged;
            if (handler != null)
                handler(this, new BriteMex.Plugin.EventArgs<Volume>(this));
        }
    }
}
