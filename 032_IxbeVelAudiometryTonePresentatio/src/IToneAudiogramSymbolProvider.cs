/*
 * Declares how an audiogram symbol is obtained for a PresentationPoint: as a drawable ISymbol at a
 * given size, as an ear's no-response symbol, or as its appearance alone.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    public interface IToneAudiogramSymbolProvider : IGlobalSingletonDependency
    {
        ISymbol GetSymbol(PresentationPoint point, bool legendNoResponeSymbol, double symbolWidth, double symbolHeight);

        /// <summary>
        /// The longer overload also takes the SpaceStatus of the spot the symbol would use and the
        /// isWysiwyg flag.
        /// </summary>
        ISymbol GetSymbol(PresentationPoint point, bool legendNoResponeSymbol, double symbolWidth, double symbolHeight, SpaceStatus offsetSpaceStatus, bool isWysiwyg);

        ISymbol GetNoResponseSymbol(Ears ear, double symbolWidth, double symbolHeight);

        SymbolAppearance GetSymbolAppearance(PresentationPoint point, bool isWysiwyg);
    }
}
