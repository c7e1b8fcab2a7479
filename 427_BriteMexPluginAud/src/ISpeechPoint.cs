using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech point interface.
    /// </summary>
    /// <seealso cref="T:System.ICloneable"/>
    public interface ISpeechPoint : ICloneable
    {
        /// <summary>Get intensity level of channel 1.</summary>
        short Intensity1 { get; }

        /// <summary>Get intensity level of channel 2.</summary>
        short Intensity2 { get; }

        /// <summary>Get score value.</summary>
        short Score { get; }

        /// <summary>Get score value in percentage.</summary>
        short ScorePercentage { get; }

        /// <summary>Get state if point is valid.</summary>
        bool IsValid { get; }

        /// <summary>Get words.</summary>
        short Words { get; }

        /// <summary>Get point status.</summary>
        TPointStatus Status { get; }

        /// <summary>Get measured sentence list.</summary>
        InternalSpeechSentenceList InternalSpeechSentenceList { get; }

        /// <summary>Get ambient noise status value.</summary>
        AmbientNoiseStatus AmbientNoiseStatus { get; }

        /// <summary>Get adaptive point list.</summary>
        List<int> AdaptivePointList { get; }

        /// <summary>Get speech point method.</summary>
        SpeechPointMethod Method { get; }

        /// <summary>Get required responses.</summary>
        int? RequiredResponses { get; }

        /// <summary>Get state if speech point is defined.</summary>
        bool IsDefined { get; }

        /// <summary>Get averaged adaptive level.</summary>
        short AveragedAdaptiveLevel { get; }

        /// <summary>Get index of first positive response in adaptive speech list.</summary>
        int IndexOfFirstPositiveResponse { get; }
    }
}
