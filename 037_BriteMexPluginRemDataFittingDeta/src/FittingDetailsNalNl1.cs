/*
 * Extends the 200_2 NalNl1 fitting details into the 200_5 format with a PresentedLevelRms value
 * and a NalNl1TargetType selection, and upgrades older objects to that format. Both new properties
 * take their defaults from constants that also appear in their DefaultValue attributes, so values
 * left at default are omitted from the XML. FromFormat200_X returns a 200_5 object as is. It
 * copies a 200_2 object into a new instance via Initialize and then validates its signal spectrum,
 * and returns null for anything else.
 */
using System;
using System.Xml.Serialization;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using BriteMex.Data.RemHit.Rem200;
using BriteMex.Plugin.Rem.DataTypes;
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
    public class FittingDetailsNalNl1 : FittingDetails_200_2.FittingDetailsNalNl1, IGenericFittingDetails
    {
        private const int presentedLevelRmsDefault = -32767;
        /// <summary>
        /// Public, unlike presentedLevelRmsDefault, so code outside the class can refer to the
        /// default target type.
        /// </summary>
        public const NalNL1TargetType nalNL1TargetTypeDefault = NalNL1TargetType.NMultiplier;

        // Presented Level Rms
        [DefaultValue(presentedLevelRmsDefault)]
        public int PresentedLevelRms
        {
            get { return presentedLevelRms; }
            set { presentedLevelRms = value; }
        }
        private int presentedLevelRms = presentedLevelRmsDefault;

        [DefaultValue(nalNL1TargetTypeDefault)]
        public NalNL1TargetType NalNl1TargetType
        {
            get { return nalNL1TargetType; }
            set { nalNL1TargetType = value; }
        }
        private NalNL1TargetType nalNL1TargetType = nalNL1TargetTypeDefault;

        //////////////////////////////////////////////
        // Converter
        //////////////////////////////////////////////
        ////            
        // from format 200.0, lowest version still in SUITE code base, to 200.5
        public static FittingDetailsNalNl1 FromFormat200_X(Object fittingDetails)
        {
            // Tested before the 200_2 type, which this class derives from, so that an existing
            // 200_5 object keeps its identity.
            if (fittingDetails is FittingDetailsNalNl1)
            {
                return (FittingDetailsNalNl1) fittingDetails;
            }
            else if (fittingDetails is FittingDetails_200_2.FittingDetailsNalNl1)
            {
                FittingDetailsNalNl1 fittingDetailsNalNl1 = new FittingDetailsNalNl1();
                // This method assigns neither PresentedLevelRms nor NalNl1TargetType, so after the
                // copy they hold their field initializer defaults unless Initialize changes them.
                fittingDetailsNalNl1.Initialize(fittingDetails);

                // Validate the SignalSpectrum
                FittingDetails_200_2.FittingDetailsBase.ValidateSignalSpectrumIsValidProperty(fittingDetailsNalNl1.SignalSpectrum);
                
                return fittingDetailsNalNl1; 
            }
            else
            {
                return null;
            }
        }
    }
}
