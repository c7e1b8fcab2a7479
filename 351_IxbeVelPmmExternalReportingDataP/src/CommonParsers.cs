/*
 * Turns raw stored values into the forms the reporting model uses. Integers become doubles divided
 * by ten, with a marker value turned into NaN. A referenced audiogram date comes from the record,
 * or from a fallback when the record holds none. A source fitting mode is mapped onto the
 * reporting enum.
 */
using System;
using IxbeVel.Pmm.GndRearDataStore.Interface;
using IxbeVel.Pmm.GndRecdDataStore.Interface;
using IxbeVel.Pmm.FendeMex.Interface;
using IxbeVel.Pmm.TelbeNix.Interface;
using IxbeVel.Pmm.Interface;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Modules.FftCurve.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    internal static class CommonParsers
    {

        public static double ToDouble(this int value)
        {
            // -32767 is the marker that BasePoint also treats as invalid. It becomes NaN, so it
            // never shows up as -3276.7.
            if (value == -32767)
            {
                return double.NaN;
            }
            // The division is done in double precision, so 125 gives 12.5 and -40 gives -4.0.
            return (double)((int)value) / 10f;
        }
    
        public static DateTime? ParseReferenceAudiogram(Record source, DateTime? referencedAudiogramDataId)
        {
            // An unset DateTime in the record means it names no audiogram, so the caller's value
            // is returned instead, and that value may be null.
            if (source.ReferencedAudiogramId == default(DateTime))
            {
                return referencedAudiogramDataId;
            }
            return source.ReferencedAudiogramId;
        }

        public static FittingMode ConverFittingMode(this BriteMex.Plugin.Rem.Types.FittingMode fittingMode, IDebug _debug)
        {
            switch (fittingMode)
            {
                case BriteMex.Plugin.Rem.Types.FittingMode.Real:
                    return FittingMode.Real;
                case BriteMex.Plugin.Rem.Types.FittingMode.Acoustic:
                    return FittingMode.Acoustic;
                // Unknown modes are reported through _debug.Fail and mapped to the default enum
                // value instead of throwing, so parsing carries on.
                default:
                    _debug.Fail("Unexpected value of \'fittingMode\': " + fittingMode);
                    return default(FittingMode);
            }
        }
    }
}
