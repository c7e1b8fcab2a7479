using BriteMex.Drivers.PortTypes;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// The members are not in ascending gain order, so Minus18dB has underlying value 4. Never
    /// compare or step gains by their integer values.
    /// </summary>
    public enum MicrophoneGainStep
    {
        Plus0dB, Plus18dB, Plus36dB, Plus54dB, Minus18dB
    }

    public enum PointsPerOctave
    {
        /// <summary>
        /// A member's index is not its count; PPO12 has underlying value 3. StartFrequencySweep
        /// takes the count as an int, so convert rather than cast.
        /// </summary>
        PPO1, PPO3, PPO6, PPO12, PPO24,
        // names the HIT plug-in (439-442) uses
        One = PPO1, Three = PPO3, Six = PPO6, Twelve = PPO12, TwentyFour = PPO24,
        three = PPO3, _12 = PPO12,
        Octave = PPO1, OctabeThirds = PPO3, OctaveSixth = PPO6, OctaveTwelfth = PPO12, OctaveTwentyFourth = PPO24,
        // no resolution chosen
        Unknown = -1
    }

    public enum SupportedDevices
    {
        /// <summary>
        /// NoDevice is the default value, 0, so an unset field means no device.
        /// </summary>
        NoDevice, AuricalHitDemo, AuricalHit,
        // names the HIT plug-in (439-442) uses
        None = NoDevice, AuricalHitHardwareSimulator = AuricalHitDemo, DEMO_DEVICE = AuricalHitDemo, AURICAL_HIT = AuricalHit
    }

    internal enum SoundCardMode
    {
        /// <summary>
        /// Off is the default, 0, value.
        /// </summary>
        Off,
        OnIgnoreCalibration,
        OnCheckCalibration
    }

    internal enum ReplyType
    {
        CONTINUE, ACKF, DATA, FAIL
    }

    /// <summary>
    /// A measurement maker is a thing that can make one measurement at a time
    /// repeatedly until it says it is done.
    /// </summary>
    interface IMeasurementMaker
    {
        /// <summary>
        /// Check this before each MakeSingleMeasurement call, and stop calling once it returns
        /// true.
        /// </summary>
        bool IsFinished();
        void MakeSingleMeasurement();
    }
}
