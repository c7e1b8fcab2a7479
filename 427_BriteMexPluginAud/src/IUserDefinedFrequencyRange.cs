namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Interface for user defined frequency range
    /// </summary>
    public interface IUserDefinedFrequencyRange
    {
        /// <summary>
        /// The lowest frequency in the test range
        /// </summary>
        short BoneMinFreq { get; }

        /// <summary>
        /// The highest frequency in the test range
        /// </summary>
        short BoneMaxFreq { get; }

        /// <summary>
        /// The lowest frequency in the test range
        /// </summary>
        short HFPhoneMinFreq { get; }

        /// <summary>
        /// The highest frequency in the test range
        /// </summary>
        short HFPhoneMaxFreq { get; }

        /// <summary>
        /// The lowest frequency in the test range
        /// </summary>
        short PhoneMinFreq { get; }

        /// <summary>
        /// The highest frequency in the test range
        /// </summary>
        short PhoneMaxFreq { get; }

        /// <summary>
        /// The lowest frequency in the test range
        /// </summary>
        short InsertPhoneMinFreq { get; }

        /// <summary>
        /// The highest frequency in the test range
        /// </summary>
        short InsertPhoneMaxFreq { get; }

        /// <summary>
        /// The lowest frequency in the test range
        /// </summary>
        short SpeakerMinFreq { get; }

        /// <summary>
        /// The highest frequency in the test range
        /// </summary>
        short SpeakerMaxFreq { get; }
    }
}
