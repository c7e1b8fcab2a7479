/*
 * Exposes a list of speech measurements and whether they may be edited.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    public interface ISpeechDataSource
    {
        IList<SpeechMeasurement> SpeechMeasurements { get; }
        bool Editable { get; }
    }
}
