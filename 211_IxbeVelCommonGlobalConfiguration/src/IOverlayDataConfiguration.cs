/*
 * Groups the overlay data sets of the global configuration, and callers can ask for a copy through
 * ICloneable.
 */
using System;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public interface IOverlayDataConfiguration : ICloneable
    {
        IHlPoints SpeechBanana { get;}
        ISymbolPoints SpeechLetters { get;}
        ISymbolPoints Pictures { get;}
        ISeverityPoints Severity { get; }
    }
}
