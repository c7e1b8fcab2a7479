/*
 * Converts between reflex screening setting ids, reflex signal types and a zero-based index. The
 * public GetIndex chains the private Convert into the internal GetIndex. ConvertToScreeningId goes
 * the other way and merges two noise types into one id, so a round trip does not always return the
 * starting value. Any value outside the handled cases throws ArgumentOutOfRangeException.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    using System.Diagnostics.CodeAnalysis;

    using IxbeVel.Immittance.Interface;

    public static class MeasEnumUtil
    {
        /// <summary>
        /// Example: ScreeningUse2000Hz becomes TwoThousandHz through Convert, and the index lookup
        /// then gives 2.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static int GetIndex(ReflexScreeningMeasurementSettingId id)
        {
            return GetIndex(Convert(id));
        }


        /// <summary>
        /// Maps five signal types to the consecutive indices 0 to 4 in ascending order, with
        /// BroadbandNoise last. Every other value throws.
        /// </summary>
        internal static int GetIndex(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.FivehundredHz:
                    return 0;
                case ReflexSignalType.OneThousandHz:
                    return 1;
                case ReflexSignalType.TwoThousandHz:
                    return 2;
                case ReflexSignalType.FourThousandHz:
                    return 3;
                case ReflexSignalType.BroadbandNoise:
                    return 4;
                default:
                // None is listed beside default, so it takes the same throwing path as any
                // unlisted value.
                case ReflexSignalType.None:
                    throw new System.ArgumentOutOfRangeException("Unknown ReflexSignalTypeConf: " + signalType);
            }
        }

        /// <summary>
        /// Both Noise and BroadbandNoise map to ScreeningUseBBN. Converting that id back through
        /// Convert gives BroadbandNoise, so Noise does not survive the round trip.
        /// </summary>
        public static ReflexScreeningMeasurementSettingId ConvertToScreeningId(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.FivehundredHz:
                    return ReflexScreeningMeasurementSettingId.ScreeningUse500Hz;
                case ReflexSignalType.OneThousandHz:
                    return ReflexScreeningMeasurementSettingId.ScreeningUse1000Hz;
                case ReflexSignalType.TwoThousandHz:
                    return ReflexScreeningMeasurementSettingId.ScreeningUse2000Hz;
                case ReflexSignalType.FourThousandHz:
                    return ReflexScreeningMeasurementSettingId.ScreeningUse4000Hz;
                case ReflexSignalType.Noise:
                case ReflexSignalType.BroadbandNoise:
                    return ReflexScreeningMeasurementSettingId.ScreeningUseBBN;
                default:
                case ReflexSignalType.None:
                    throw new System.ArgumentOutOfRangeException("Unknown ReflexSignalTypeConf: " + signalType);
            }
        }

        /// <summary>
        /// Inverse of ConvertToScreeningId for the five screening ids, returning BroadbandNoise for
        /// ScreeningUseBBN; any other id throws.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static ReflexSignalType Convert(ReflexScreeningMeasurementSettingId id)
        {
            switch (id)
            {
                case ReflexScreeningMeasurementSettingId.ScreeningUse500Hz:
                    return ReflexSignalType.FivehundredHz;
                case ReflexScreeningMeasurementSettingId.ScreeningUse1000Hz:
                    return ReflexSignalType.OneThousandHz;
                case ReflexScreeningMeasurementSettingId.ScreeningUse2000Hz:
                    return ReflexSignalType.TwoThousandHz;
                case ReflexScreeningMeasurementSettingId.ScreeningUse4000Hz:
                    return ReflexSignalType.FourThousandHz;
                case ReflexScreeningMeasurementSettingId.ScreeningUseBBN:
                    return ReflexSignalType.BroadbandNoise;
                default:
                    throw new System.ArgumentOutOfRangeException("I cannot handle this id: " + id);
            }
        }
    }
}
