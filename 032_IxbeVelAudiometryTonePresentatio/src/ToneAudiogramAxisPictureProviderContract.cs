/*
 * Supplies an abstract implementer of IToneAudiogramAxisPictureProvider, excluded from code
 * coverage, whose GetSymbol returns null and does nothing else.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    [ExcludeFromCodeCoverage]
    internal abstract class ToneAudiogramAxisPictureProviderContract : IToneAudiogramAxisPictureProvider
    {
        /// <summary>
        /// Explicit implementation, so it is reachable only through the interface type.
        /// </summary>
        ISymbol IToneAudiogramAxisPictureProvider.GetSymbol(SymbolPoint symbolPoint, double symbolWidth, double symbolHeight)
        {
            return null;
        }
    }
}
