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
        // Names 387 AuricalHit uses (oae-hit).
        Left = SPEAKER_FRONT_LEFT,
        Right = SPEAKER_FRONT_RIGHT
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

        /// <summary>A sound card known by its definition, not found by enumeration (no endpoint).</summary>
        protected DSDevice()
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

        public string DeviceDescription { get; private set; }

        public string DeviceName { get; private set; }

        /// <summary>
        /// As the sound control panel shows it, e.g. "Speakers (USB Audio Device)".
        /// </summary>
        public string FriendlyName
        {
            get { return friendlyName ?? DeviceDescription + " (" + DeviceName + ")"; }
            protected set { friendlyName = value; }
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

        public MMDevice MmDevice { get; private set; }

        public IMoniker Moniker { get; set; }

        /// <summary>
        /// The DirectShow filter category the device's filter is found in.
        /// </summary>
        public Guid FilterCategory { get; set; }

        public SpeakerChannels AvailableSpeakerChannels { get; set; }

        public SpeakerChannels SelectedSpeakerChannels { get; set; }

        /// <summary>
        /// The object that handles the hardware this sound card belongs to, if any.
        /// </summary>
        public object DeviceHandler { get; set; }

        /// <summary>
        /// The position of each available speaker in the card's interleaved output: channels are
        /// ordered by their bit in the channel mask, so on a 5.1 card (FL, FR, FC, LFE, BL, BR)
        /// the back left speaker is output channel 4.
        /// </summary>
        public IDictionary<SpeakerChannels, int> OutputChannelIndex
        {
            get
            {
                var index = new Dictionary<SpeakerChannels, int>();
                int next = 0;
                foreach (SpeakerChannels speaker in Enum.GetValues(typeof(SpeakerChannels)))
                {
                    if (speaker != SpeakerChannels.None && (AvailableSpeakerChannels & speaker) == speaker && !index.ContainsKey(speaker))
                        index[speaker] = next++;
                }
                return index;
            }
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
    public struct Volume
    {
        public Volume(double leftVolume, double rightVolume)
            : this()
        {
            LeftVolume = leftVolume;
            RightVolume = rightVolume;
        }

        public double LeftVolume { get; set; }

        public double RightVolume { get; set; }
    }
}
