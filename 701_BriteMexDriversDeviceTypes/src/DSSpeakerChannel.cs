namespace BriteMex.Drivers.DeviceTypes
{
    /// <summary>
    /// The speaker outputs of a sound card as bits of its speaker channel mask (the DirectSound
    /// SPEAKER_FRONT_LEFT and SPEAKER_FRONT_RIGHT bits).
    /// </summary>
    public enum DSSpeakerChannel
    {
        LeftChannel = 0x1,
        RightChannel = 0x2
    }
}
