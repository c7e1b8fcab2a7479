/*
 * Names six outputs with fixed values 0 to 5, which are cast to int both as command arguments and
 * as indices into per-output tables, so the values must stay contiguous from 0.
 */
namespace BriteMex.Plugin.Aud.Data
{
    public enum SparcOutput
    {
        /// <summary>
        /// The phone
        /// </summary>
        Phone = 0x00,
        /// <summary>
        /// The inserts
        /// </summary>
        Inserts = 0x01,
        /// <summary>
        /// The bone
        /// </summary>
        Bone = 0x02,
        /// <summary>
        /// The FF1
        /// </summary>
        FF1 = 0x03,
        /// <summary>
        /// The FF2
        /// </summary>
        FF2 = 0x04,
        /// <summary>
        /// The FF3
        /// </summary>
        FF3 = 0x05,
    }
}
