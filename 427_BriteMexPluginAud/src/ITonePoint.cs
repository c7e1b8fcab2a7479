using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{ 
    /// <summary>Common tone point interface.</summary>
    public interface ITonePoint : IComparable<ITonePoint>
    {
        /// <summary>Get/set frequency of tone point.</summary>
        short Freq1 { get; }

        /// <summary>Get/set frequency of tone point.</summary>
        short Freq2 { get; }

        /// <summary>Get/set intensity of tone point.</summary>
        short Intensity1 { get; }

        /// <summary>Get intensity of tone level 1 in dB HL.</summary>
        double Intensity1dB { get; }

        /// <summary>Get/set intensity of tone point.</summary>
        short Intensity2 { get; }

        /// <summary>Get/set intensity of secondary tone point.</summary>
        short IntensitySecondary { get; }

        /// <summary>Get/set masking threshold of the tone point.</summary>
        short MaskingThreshold { get; }

        /// <summary>Get status of tone point.</summary>
        TPointStatus Status { get; }

        /// <summary>Get status of secondary tone point.</summary>
        TPointStatus StatusSecondary { get; }

        /// <summary>Get ambient noise status code.</summary>
        AmbientNoiseStatus AmbientNoiseStatus { get; }

        /// <summary>Get if masking warning is active.</summary>
        bool MaskingWarning { get; }

        /// <summary>Determines if this ITonePoint is undefined or not</summary>
        bool IsUndefined { get; }
    }
}
