/*
 * Converts the shared parts of a HIT record from driver enums and values into reporting types:
 * instrument identity, hit-box serial numbers, battery and coupler. Each method is a pure mapping.
 * The enum converters report unknown input through debug.Fail and then return a fallback instead
 * of throwing.
 */
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Data;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public static class HitDataParser
    {
        public static HearingInstrumentData ParseHearingInstrumentData(HiData hiData)
        {
            // Only the type name and serial number are carried over into HearingInstrumentData.
            return new HearingInstrumentData(hiData.TypeName, hiData.SerialNo);
        }

        public static string ParseHitBoxSerialNumber(int? hitBoxSerialNumber)
        {
            // Null stays null, and a value such as 1234 becomes "1234".
            return hitBoxSerialNumber?.ToString();
        }
        public static string ParseHitBoxCouplerMicSerialNumber(int? hitBoxCouplerMicSerialNumber)
        {
            // Uses the same null-preserving conversion as the hit-box serial number.
            return hitBoxCouplerMicSerialNumber?.ToString();
        }

        public static IxbeVel.Hit.Interface.Battery ParseBattery(BriteMex.Drivers.AuricalHit.Battery? battery, IDebug debug)
        {
            // Each driver battery value maps to the reporting value with the same name. The
            // parameter is nullable, so a null battery matches no case and falls through to the
            // failure report below.
            switch (battery)
            {
                case BriteMex.Drivers.AuricalHit.Battery.Unknown:
                    return IxbeVel.Hit.Interface.Battery.Unknown;
                case BriteMex.Drivers.AuricalHit.Battery.NiMHAAA:
                    return IxbeVel.Hit.Interface.Battery.NiMHAAA;
                case BriteMex.Drivers.AuricalHit.Battery.NiMHAAExtended:
                    return IxbeVel.Hit.Interface.Battery.NiMHAAExtended;
                case BriteMex.Drivers.AuricalHit.Battery.NiMHAA:
                    return IxbeVel.Hit.Interface.Battery.NiMHAA;
                case BriteMex.Drivers.AuricalHit.Battery.AAAlkaline:
                    return IxbeVel.Hit.Interface.Battery.AAAlkaline;
                case BriteMex.Drivers.AuricalHit.Battery.AAAlkalineExtended:
                    return IxbeVel.Hit.Interface.Battery.AAAlkalineExtended;
                case BriteMex.Drivers.AuricalHit.Battery.AAAabc80H:
                    return IxbeVel.Hit.Interface.Battery.AAAabc80H;
                case BriteMex.Drivers.AuricalHit.Battery.AAabc80H:
                    return IxbeVel.Hit.Interface.Battery.AAabc80H;
                case BriteMex.Drivers.AuricalHit.Battery.SonyExcellent:
                    return IxbeVel.Hit.Interface.Battery.SonyExcellent;
                case BriteMex.Drivers.AuricalHit.Battery.Rechargable:
                    return IxbeVel.Hit.Interface.Battery.Rechargable;
                case BriteMex.Drivers.AuricalHit.Battery.HearingInstrumentBattery:
                    return IxbeVel.Hit.Interface.Battery.HearingInstrumentBattery;
                case BriteMex.Drivers.AuricalHit.Battery.NiMHAAAx:
                    return IxbeVel.Hit.Interface.Battery.NiMHAAAx;
                case BriteMex.Drivers.AuricalHit.Battery.NiMHAAx:
                    return IxbeVel.Hit.Interface.Battery.NiMHAAx;
                case BriteMex.Drivers.AuricalHit.Battery.AAAlkalineaaabc80h:
                    return IxbeVel.Hit.Interface.Battery.AAAlkalineaaabc80h;
            }
            // This is reached for null or for any unmapped value. After debug.Fail the battery is
            // reported as Unknown, so the result is never null.
            debug.Fail("Unknown values of battery");
            return IxbeVel.Hit.Interface.Battery.Unknown;
        }
        public static CouplerType ParseCouplerType(Coupler coupler, IDebug debug)
        {
            // Cic maps to Zeq and Occ maps to Oeq, rather than to values with the same name.
            // Anything else is reported through debug.Fail and falls back to Hac.
            switch (coupler)
            {
                case Coupler.Hac:
                    return CouplerType.Hac;
                case Coupler.Cic:
                    return CouplerType.Zeq;
                case Coupler.Occ:
                    return CouplerType.Oeq;
                default:
                    debug.Fail("Unknown value of coupler");
                    return CouplerType.Hac;
            }
        }
    }
}
