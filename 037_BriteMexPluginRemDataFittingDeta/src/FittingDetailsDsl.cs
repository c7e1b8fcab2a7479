/*
 * Extends the 200_2 Dsl fitting details into the 200_5 format by adding PresentedLevelRms, and
 * upgrades older objects to that format. FromFormat200_X keeps a 200_5 object as it is. A 200_2
 * object is copied into a new instance through the base Initialize method, after which the base
 * validation helper checks its signal spectrum's IsValid flag. Any other input, null included,
 * gives null.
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
    /// <summary>
    /// A separate XML namespace keeps this class apart from the 200_2 class of the same name.
    /// </summary>
    [XmlType(Namespace = "BriteMex.Plugin.Rem.Data.FittingDetails_200_5")]
    public class FittingDetailsDsl : FittingDetails_200_2.FittingDetailsDsl, IGenericFittingDetails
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
        public static FittingDetailsDsl FromFormat200_X(Object fittingDetails)
        {
            // This test comes first because the class derives from the 200_2 one; in the reverse
            // order a 200_5 object would also pass the second test and be copied needlessly.
            if (fittingDetails is FittingDetailsDsl)
            {
                return (FittingDetailsDsl) fittingDetails;
            }
            else if (fittingDetails is FittingDetails_200_2.FittingDetailsDsl)
            {
                FittingDetailsDsl fittingDetailsDsl = new FittingDetailsDsl();
                fittingDetailsDsl.Initialize(fittingDetails);
                // Validate the SignalSpectrum
                FittingDetails_200_2.FittingDetailsBase.ValidateSignalSpectrumIsValidProperty(fittingDetailsDsl.SignalSpectrum);
                return fittingDetailsDsl; 
            }
            else
            {
                return null;
            }
        }
    }
}
