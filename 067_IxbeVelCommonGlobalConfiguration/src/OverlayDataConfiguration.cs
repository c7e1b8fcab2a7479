/*
 * Groups the four overlay point sets into one value, and Clone copies each set through its own
 * Clone.
 */
using System;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    class OverlayDataConfiguration : IOverlayDataConfiguration, ICloneable
    {
        public IHlPoints SpeechBanana { get; private set; }
        public ISymbolPoints SpeechLetters { get; private set; }
        public ISymbolPoints Pictures { get; private set; }
        public ISeverityPoints Severity { get; private set; }

        /// <summary>
        /// Parameter order is banana, pictures, severity, speech letters, which differs from the
        /// property order.
        /// </summary>
        public OverlayDataConfiguration(IHlPoints speechBanana, ISymbolPoints pictures, ISeverityPoints severity, ISymbolPoints speechLetters)
        {
            SpeechBanana            = speechBanana;
            Pictures                = pictures;
            Severity                = severity;
            SpeechLetters           = speechLetters;
        }

        public object Clone()
        {
            // Every part must be non-null and implement ICloneable; otherwise Clone throws
            // NullReferenceException or InvalidCastException.
            return new OverlayDataConfiguration((IHlPoints)((ICloneable)SpeechBanana).Clone(), (ISymbolPoints)((ICloneable)Pictures).Clone(), (ISeverityPoints)((ICloneable)Severity).Clone(), (ISymbolPoints)((ICloneable)SpeechLetters).Clone());
        }
    }
}
