using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech measurement interface.
    /// </summary>
    public interface ISpeechMeasurement
    {
        /// <summary>Get speech curve.</summary>
        ISpeechAudiogramCurve Curve { get; }

        /// <summary>Get measurement conditions.</summary>
        IMeasCond MeasCond { get; }

        /// <summary>Get speech measurement description.</summary>
        string Description { get; }

        /// <summary>Get measurement aided condition.</summary>
        AidedCondition Aiding { get; }

        /// <summary>Get speech measurement type.</summary>
        SpeechMeasurementType Type { get; }

        /// <summary>Get measurement measured ear side.</summary>
        EarStates Side { get; }

        /// <summary>Get transducer group.</summary>
        TransducerGroup TransducerGroup { get; }

        /// <summary>Get measurement index.</summary>
        int Index { get; }
    }
}
