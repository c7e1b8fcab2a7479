/*
 * Static rules that decide whether a coupler response or a stored coupler curve fits the current
 * coupler adapter and earpiece. The overloads unpack measurement settings, coupler info or a
 * storage record and pass the values to two switch tables. In those tables only caHouseBuilt and
 * caGRASFColoured can yield true.
 */
using System;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

// Don't make this a nested namespace, it's public service code
namespace BriteMex.Plugin.Rem.Logic
{
    public static class RecdLogic
    {
        public const int CouplerResponseOutdatedWarningMonth = 12;

        public static bool UseCouplerResponseInProbe(RemMeasurement remMeasurement)
        {
            return UseCouplerResponseInProbe(remMeasurement.CouplerAdapter, remMeasurement.Earpiece);
        }

        public static bool UseCouplerResponseInProbe(CouplerInfo couplerInfo)
        {
            return UseCouplerResponseInProbe(couplerInfo.CouplerAdapter, couplerInfo.Earpiece);
        }

        /// <summary>
        /// Example: caHouseBuilt with epA10MS77 returns true. caHouseBuilt with any other earpiece
        /// falls out of the switch and returns false. caGRASFColoured returns true for any
        /// earpiece, and every other adapter returns false.
        /// </summary>
        public static bool UseCouplerResponseInProbe(TCouplerAdapter coupler, TEarpiece earpiece)
        {
            switch (coupler)
            {
                case TCouplerAdapter.caHouseBuilt when earpiece == TEarpiece.epA10MS77:
                    // The coupler has its own earpiece, which should work; the measurement is not performed, a warning is shown
                    return true;
                case TCouplerAdapter.caGRASFColoured:
                    // Here, the coupler can be used with different earpieces
                    return true;
            }

            return false;
        }

        /// <summary>
        /// For caHouseBuilt, the coupler's own earpiece must equal the one in use. caGRASFColoured
        /// accepts any pairing, and any other adapter is rejected.
        /// </summary>
        public static bool CanEarpiecesBeUsedTogether(TCouplerAdapter coupler, TEarpiece couplerEarpiece, TEarpiece earpiece)
        {
            switch (coupler)
            {
                case TCouplerAdapter.caHouseBuilt:
                    return couplerEarpiece == earpiece;
                case TCouplerAdapter.caGRASFColoured:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The adapter must match exactly before earpiece compatibility is checked at all.
        /// </summary>
        public static bool CanCouplerInfoBeUsed(CouplerInfo couplerInfo, TCouplerAdapter adapter, TEarpiece earpiece)
        {
            if (couplerInfo.CouplerAdapter != adapter)
            {
                return false;
            }

            return CanEarpiecesBeUsedTogether(couplerInfo.CouplerAdapter, couplerInfo.Earpiece, earpiece);
        }

        /// <summary>
        /// recdIndex chooses which adapter and earpiece count as the coupler's. Index 0 checks the
        /// configured adapter and earpiece against the stored earpiece. Index 1 checks the stored
        /// coupler-curve adapter and stored earpiece against the configured earpiece. Any other
        /// index throws ArgumentException.
        /// </summary>
        public static bool CanEarpiecesBeUsedTogether(Record storageRecord, RemMeasurement configSettings,
            int recdIndex)
        {
            switch (recdIndex)
            {
                case 0:
                    return CanEarpiecesBeUsedTogether(configSettings.CouplerAdapter, configSettings.Earpiece,
                        storageRecord.Earpiece);
                case 1:
                    return CanEarpiecesBeUsedTogether(storageRecord.CouplerCurveCouplerAdapter, storageRecord.Earpiece,
                        configSettings.Earpiece);
            }

            throw new ArgumentException("CanEarpiecesBeUsedTogether says unknown recdIndex: " + recdIndex);
        }

        /// <summary>
        /// Same check as index 1, but the stored coupler-curve adapter must also equal the
        /// configured adapter.
        /// </summary>
        public static bool CanCouplerCurveInStorageBeUsed(Record storageRecord, RemMeasurement configSettings)
        {
            return storageRecord.CouplerCurveCouplerAdapter == configSettings.CouplerAdapter &&
                   CanEarpiecesBeUsedTogether(storageRecord.CouplerCurveCouplerAdapter, storageRecord.Earpiece,
                       configSettings.Earpiece);
        }
    }
}
