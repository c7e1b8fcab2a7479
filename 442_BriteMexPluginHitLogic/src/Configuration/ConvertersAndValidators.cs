using System;

using NorsaVel.BinarySerializer;

using BriteMex.Utility;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Drivers.AuricalHit;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// A converter to save typesafety for Hit Enumeration using EnumOptionConverter
    /// </summary>
    public class HitEnumConverter : EnumTypeConverter
    {
        public HitEnumConverter() : base(typeof(HitEnumStrings)) 
        {
            // Unspecified is hidden, so the editor cannot offer it as a choice.
            Hide(SupportedHitStandard.Unspecified);
        }
    }

    /// <summary>
    /// A converter to save typesafety for HDevEnums Enumeration using EnumOptionConverter
    /// </summary>
    public class PointsPerOctaveConverter : EnumTypeConverter
    {
        /// <summary>
        /// Enum strings are looked up in HitEnumStrings, so any PointsPerOctave text must live in
        /// that table.
        /// </summary>
        public PointsPerOctaveConverter() : base(typeof(HitEnumStrings)) 
        {
            Hide(PointsPerOctave.Unknown);
        }
    }

    /// <summary>
    /// A converter to save typesafety for Free Style enumaration using EnumOptionConverter
    /// </summary>
    public class FreeStyleTestConverter : EnumTypeConverter
    {
        public FreeStyleTestConverter() : base(typeof(FreeStyleStrings))
        {
            // Only test types accepted by Converter.IsFreeStyle stay visible. Every other value is
            // hidden.
            foreach (HiTestTypes type in System.Enum.GetValues(typeof(HiTestTypes)))
            {
                if (!Converter.IsFreeStyle(type))
                {
                    Hide(type);
                }
            }
        }
    }

    /// <summary>
    /// A converter to save typesafety for Free Style enumaration
    /// </summary>
    public class FreeStyleBroadBandTransducerConverter : EnumTypeConverter
    {
        public FreeStyleBroadBandTransducerConverter() : base(typeof(FreeStyleStrings))
        {
            Hide(HitBoxTransducer.BtA);
        }
    }

    /// <summary>
    /// A converter to eliminate typesafety for Hit Enumeration using EnumOptionConverter
    /// </summary>
    public class CouplerTypeEnumConverter : LocalEnumTypeConverter
    {
        /// <summary>
        /// There is no base call here, so the constructor falls back to LocalEnumTypeConverter and
        /// its EnumStrings table.
        /// </summary>
        public CouplerTypeEnumConverter() 
        {
            Hide(Coupler.Unspecified);
        }
    }

    /// <summary>
    /// A converter to save typesafety for all Hit Suite Enumerations
    /// </summary>
    public class LocalEnumTypeConverter : EnumTypeConverter
    {
        public LocalEnumTypeConverter() : base(typeof(EnumStrings))
        {
        }
    }

    /// <summary>
    /// Idendify if the property should be read only when there is a Ansi or Iec coupler
    /// </summary>
    public class IsReadOnlyWithAnsiAndIec : HasIsReadOnlyGetter
    {
        /// <summary>
        /// Property that states if a Ansi or Iec coupler is present
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Under ANSI or IEC the guarded fields are fixed by the norm. For any other
                // standard they stay editable.
                return (Config.CurrentHitStandard == SupportedHitStandard.ANSI) ||
                    (Config.CurrentHitStandard == SupportedHitStandard.IEC);
            }
        }
    }

    /// <summary>
    /// Idendify if the property should be read only when there is a Iec coupler
    /// </summary>
    public class IsReadOnlyWithIec : HasIsReadOnlyGetter
    {
        /// <summary>
        /// Property that states if a Iec coupler is present
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // Only IEC locks these fields. ANSI leaves them editable.
                return (Config.CurrentHitStandard == SupportedHitStandard.IEC);
            }
        }
    }
}
