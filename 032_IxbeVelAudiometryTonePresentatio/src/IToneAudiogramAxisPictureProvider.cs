/*
 * Declares a single lookup that turns a SymbolPoint with a given width and height into a
 * graph-library ISymbol.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    public interface IToneAudiogramAxisPictureProvider : IGlobalSingletonDependency
    {
        ISymbol GetSymbol(SymbolPoint symbolPoint, double symbolWidth, double symbolHeight);
    }
}
