using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A basic interface for Weber DeltaPoint used associated with method IDeviceController.SelectTransducerType
    /// </summary>
    public interface IDeltaWeberPoint
    {
        /// <summary>
        /// The current frequency of the configuration point
        /// </summary>
        short? Freq { get; set; }

        /// <summary>
        /// The current result of the configuration point
        /// </summary>
        WeberResult? Result { get; set; }
    }
}
