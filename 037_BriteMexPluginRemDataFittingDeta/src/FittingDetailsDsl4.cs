/*
 * Carries the 200_2 Dsl4 fitting details into the 200_5 format without adding members, and
 * upgrades older objects in FromFormat200_X. A 200_5 object is returned as is, while a 200_2 one
 * is copied into a new instance by Initialize and then has its signal spectrum validated. Anything
 * else, null included, gives null.
 */
using System;
using System.Xml.Serialization;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

//
// Successor of:
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_0_WIP
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_1
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_2
//
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.FittingDetails_200_5")]
    public class FittingDetailsDsl4 : FittingDetails_200_2.FittingDetailsDsl4, IGenericFittingDetails
    {
        //////////////////////////////////////////////
        // Converter
        //////////////////////////////////////////////
        ////            
        // from format 200.0, lowest version still in SUITE code base, to 200.5
        public static FittingDetailsDsl4 FromFormat200_X(Object fittingDetails)
        {
            // Must stay ahead of the 200_2 test, which a 200_5 object would also pass because it
            // derives from that class.
            if (fittingDetails is FittingDetailsDsl4)
            {
                return (FittingDetailsDsl4) fittingDetails;
            }
            else if (fittingDetails is FittingDetails_200_2.FittingDetailsDsl4)
            {
                FittingDetailsDsl4 fittingDetailsDsl4 = new FittingDetailsDsl4();
                fittingDetailsDsl4.Initialize(fittingDetails);

                // Validate the SignalSpectrum
                FittingDetails_200_2.FittingDetailsBase.ValidateSignalSpectrumIsValidProperty(fittingDetailsDsl4.SignalSpectrum);
                
                return fittingDetailsDsl4; 
            }
            else
            {
                return null;
            }
        }
    }
}
