/*
 * Supplies enum type converters that pass the EnumStrings type to the base converter; the stimulus
 * correction variant also hides the Not_Applicable value through the base class.
 */
using System;
using BriteMex.Plugin.Rem;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem
{
    public class LocalEnumTypeConverter : EnumTypeConverter
    {
        /// <summary>
        /// Instanciate Type converter for local enums
        /// </summary>
        public LocalEnumTypeConverter() : base(typeof(EnumStrings))
        {
        }
    }

    public class StimulusCorrectionTypeConverter : LocalEnumTypeConverter
    {
        public StimulusCorrectionTypeConverter()
        {
            Hide(Types.StimulusCorrection.Not_Applicable);
        }
    }
}
