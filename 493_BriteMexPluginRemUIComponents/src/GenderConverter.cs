/*
 * Converts gender values in both directions between the plugin's Gender enum and the measurement
 * metadata Gender enum. Male and Female map to each other by name, and Unknown or any unlisted
 * value becomes Unknown, so neither method ever throws.
 */
using MeasurementMetaDataData = IxbeVel.MeasurementMetaData;

namespace BriteMex.Plugin.Rem.UI.Components
{
    public class GenderConverter
    {
        /// <summary>
        /// From metadata to the plugin enum; any value not listed falls through to Unknown.
        /// </summary>
        public static Gender Convert(MeasurementMetaDataData.Interface.Gender gender)
        {
            switch (gender)
            {
                case MeasurementMetaDataData.Interface.Gender.Male:
                    return Gender.Male;
                case MeasurementMetaDataData.Interface.Gender.Female:
                    return Gender.Female;
                case MeasurementMetaDataData.Interface.Gender.Unknown:
                default:
                    return Gender.Unknown;
            }
        }

        /// <summary>
        /// From the plugin enum to metadata; the reverse of the method above, with the same
        /// fallback to Unknown.
        /// </summary>
        public static MeasurementMetaDataData.Interface.Gender Convert(Gender gender)
        {
            switch (gender)
            {
                case Gender.Male:
                    return MeasurementMetaDataData.Interface.Gender.Male;
                case Gender.Female:
                    return MeasurementMetaDataData.Interface.Gender.Female;
                case Gender.Unknown:
                default:
                    return MeasurementMetaDataData.Interface.Gender.Unknown;
            }
        }
    }
}
