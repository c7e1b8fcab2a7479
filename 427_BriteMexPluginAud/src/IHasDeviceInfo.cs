using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Interface for device info 
    /// </summary>
    public interface IHasDeviceInfo
    {
        /// <summary>
        /// Get transducer type. Throws exception if transducer doesn't exist. Use HasTransducerInfo first.
        /// </summary>
        /// <param name="transducer">Transducer e.g. HeaphonesLeft or BoneRight.</param>
        /// <returns>Transducer type</returns>
        TTransType GetTransducerType(Transducers transducer);

        /// <summary>
        /// Get a transducer. Throws exception if transducer doesn't exist. Use HasTransducerInfo first.
        /// </summary>
        /// <param name="transducers">Transducer e.g. HeaphonesLeft or BoneRight.</param>
        /// <returns>Transducer information.</returns>
        TransducerInfo GetTransducerInfo(Transducers transducers);

        /// <summary>
        /// Verifies if transducer exist.
        /// </summary>
        /// <param name="transducer">Transducer e.g. HeaphonesLeft or BoneRight.</param>
        /// <returns>True if transducer exist otherwise return false.</returns>
        bool HasTransducerInfo(Transducers transducer);

        /// <summary>
        /// Get maximum noice channels that device support.
        /// </summary>
        /// <returns>Maximum Noice Channels</returns>
        int GetMaxNumberOfUncorrelatedNoiseChannels();

        /// <summary>
        /// Get minimum pulse on.
        /// </summary>
        /// <returns>minimum pulse on</returns>
        int GetMinPulseOnDuration();

        /// <summary>
        /// Get Get minimum pulse off
        /// </summary>
        /// <returns>Minimum pulse off</returns>
        int GetMinPulseOffDuration();
    }
}
