/*
 * Extension methods that convert between the measurement-metadata Gender enum and the
 * fitting-details Gender enum. Male and Female map to each other by name. Any other value on
 * either side, including an undefined number, becomes Unspecified, so a round trip keeps only
 * those two values and Unspecified.
 */
namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public static class FittingDetailsTypeConverter
    {
        public static Rem.Data.FittingDetails_200_2.Gender ToFittingDetailsGender(this IxbeVel.MeasurementMetaData.Interface.Gender gender)
        {
            switch (gender)
            {
                case IxbeVel.MeasurementMetaData.Interface.Gender.Male:
                    return Data.FittingDetails_200_2.Gender.Male;
                case IxbeVel.MeasurementMetaData.Interface.Gender.Female:
                    return Data.FittingDetails_200_2.Gender.Female;
                // Catches every value that is neither Male nor Female, so the method never throws
                // for an unexpected enum number.
                default:
                    return Data.FittingDetails_200_2.Gender.Unspecified;
            }
        }

        public static IxbeVel.MeasurementMetaData.Interface.Gender ToPluginGender(this Rem.Data.FittingDetails_200_2.Gender gender)
        {
            switch (gender)
            {
                case Data.FittingDetails_200_2.Gender.Male:
                    return IxbeVel.MeasurementMetaData.Interface.Gender.Male;
                case Data.FittingDetails_200_2.Gender.Female:
                    return IxbeVel.MeasurementMetaData.Interface.Gender.Female;
                default:
                    return IxbeVel.MeasurementMetaData.Interface.Gender.Unspecified;
            }
        }
    }
}
