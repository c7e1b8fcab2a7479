/*
 * Extends the 200_2 NalNl2 fitting details into the 200_5 format with a PresentedLevelRms value,
 * which is omitted from XML while it equals its private default. FromFormat200_X passes a 200_5
 * object through, and rebuilds a 200_2 one as a new instance via Initialize before validating its
 * signal spectrum. For any other input it returns null, which Converter stores over the old entry.
 */
using System;
using System.Xml.Serialization;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using System.ComponentModel;

//
// Successor of:
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_0_WIP
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_1
//  BriteMex.Plugin.Rem.Data.FittingDetails_200_2
//
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_5
{
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.FittingDetails_200_5")]
    public class FittingDetailsNalNl2 : FittingDetails_200_2.FittingDetailsNalNl2, IGenericFittingDetails
    {
        private const int presentedLevelRmsDefault = -32767;

        // Presented Level Rms
        [DefaultValue(presentedLevelRmsDefault)]
        public int PresentedLevelRms
        {
            get { return presentedLevelRms; }
            set { presentedLevelRms = value; }
        }
        private int presentedLevelRms = presentedLevelRmsDefault;


        //////////////////////////////////////////////
        // Converter
        //////////////////////////////////////////////
        ////            
        // from format 200.0, lowest version still in SUITE code base, to 200.5
        public static FittingDetailsNalNl2 FromFormat200_X(Object fittingDetails)
        {
            // This test comes first because the class derives from the 200_2 type, so a 200_5
            // object keeps its identity instead of being copied.
            if (fittingDetails is FittingDetailsNalNl2)
            {
                return (FittingDetailsNalNl2) fittingDetails;
            }
            else if (fittingDetails is FittingDetails_200_2.FittingDetailsNalNl2)
            {
                FittingDetailsNalNl2 fittingDetailsNalNl2 = new FittingDetailsNalNl2();
                fittingDetailsNalNl2.Initialize(fittingDetails);

                // Validate the SignalSpectrum
                FittingDetails_200_2.FittingDetailsBase.ValidateSignalSpectrumIsValidProperty(fittingDetailsNalNl2.SignalSpectrum);
                
                return fittingDetailsNalNl2; 
            }
            else
            {
                return null;
            }
        }
    }
}
