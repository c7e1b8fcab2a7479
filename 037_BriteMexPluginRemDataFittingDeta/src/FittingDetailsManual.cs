/*
 * Moves the 200_2 manual fitting details into the 200_5 format with no new members. Unlike the
 * other rule classes, it does not implement IGenericFittingDetails. Its upgrade path in
 * FromFormat200_X copies a 200_2 object through Initialize without validating any signal spectrum,
 * and returns null for any other input.
 */
using System;
using System.Xml.Serialization;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Plugin.Rem.DataTypes;

//
// Successor of:
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_0_WIP
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_1
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_2
//
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.FittingDetails_200_5")]
    public class FittingDetailsManual : FittingDetails_200_2.FittingDetailsManual
    {
        //////////////////////////////////////////////
        // Converter
        //////////////////////////////////////////////
        ////            
        // from format 200.0, lowest version still in SUITE code base, to 200.5
        public static FittingDetailsManual FromFormat200_X(Object fittingDetails)
        {
            // Checked before the 200_2 base type so that a 200_5 object is returned as the same
            // instance rather than copied.
            if (fittingDetails is FittingDetailsManual)
            {
                return (FittingDetailsManual) fittingDetails;
            }
            else if (fittingDetails is FittingDetails_200_2.FittingDetailsManual)
            {
                FittingDetailsManual fittingDetailsManual = new FittingDetailsManual();
                fittingDetailsManual.Initialize(fittingDetails);
                return fittingDetailsManual; 
            }
            else
            {
                return null;
            }
        }
    }
}
