/*
 * Upgrades each fitting-rule entry of a RemSession, in place, to the 200_5 fitting-details
 * classes. For each non-null stored object, the runtime class name selects the matching
 * FromFormat200_X method, and its result is written back into the same slot. An object already in
 * 200_5 form comes back as the same instance, a 200_2 object is rebuilt as a new one, and anything
 * else yields null. Entries with a null object or an unlisted class name are left untouched.
 */
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_5;
using System;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

//
// Successor of:
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_0_WIP
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_1
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_2
//
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    public class Converter
    {
        /// <summary>
        /// Can be called again on an upgraded session, since each FromFormat200_X returns 200_5
        /// objects unchanged.
        /// </summary>
        public static void UpgradeFittingDetailsFromFormat200_X(RemSession remSession)
        {
            // The count is read once into i, which is safe because the loop only replaces elements
            // and never changes the list's length.
            for (int i = remSession.FittingRuleSettings.Count, j = 0; j < i; j++)
            {
            	Object fittingDetailsObj =  remSession.FittingRuleSettings [j].Object;
                if (fittingDetailsObj != null)
                {
                    // Matching uses Type.Name without the namespace, so a FittingDetails_200_2
                    // class and its 200_5 successor of the same name reach the same case.
                    switch (fittingDetailsObj.GetType().Name)
                    {
                        case "FittingDetailsNalNl2":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsNalNl2.FromFormat200_X(fittingDetailsObj);
                            break;
                        case "FittingDetailsNalNl1":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsNalNl1.FromFormat200_X(fittingDetailsObj);
                            break;
                        case "FittingDetailsDsl":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsDsl.FromFormat200_X(fittingDetailsObj);
                            break;
                        case "FittingDetailsDsl4":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsDsl4.FromFormat200_X(fittingDetailsObj);
                            break;
                        case "FittingDetailsManual":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsManual.FromFormat200_X(fittingDetailsObj);
                            break;
                        case "FittingDetailsCustom":
                            remSession.FittingRuleSettings[j].Object = FittingDetailsCustom.FromFormat200_X(fittingDetailsObj);
                            break;
                        default:
                            // Unrecognized data format
                            break;
                    }
                }
            }
        }
    }
}
