using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Audiometry.TonePresentation
{
    /// <summary>
    /// The pictures of everyday sounds on the audiogram (the overlay's picture points): the picture named by the
    /// point's symbol, at the point's frequency and hearing level.
    /// </summary>
    [RegisterType(typeof(IToneAudiogramAxisPictureProvider))]
    public class ToneAudiogramAxisPictureProvider : IToneAudiogramAxisPictureProvider
    {
        private readonly IGifPictureProvider _pictureProvider;

        public ToneAudiogramAxisPictureProvider(IGifPictureProvider pictureProvider)
        {
            _pictureProvider = pictureProvider;
        }

        public ISymbol GetSymbol(SymbolPoint symbolPoint, double symbolWidth, double symbolHeight)
        {
            var picture = _pictureProvider.GetGifPictureVm(symbolPoint.Symbol as string);
            picture.Width = symbolWidth;
            picture.Height = symbolHeight;
            return new ToneAudiogramSymbol(symbolPoint.Point.Frequency, symbolPoint.Point.HlIntensity, picture, symbolWidth);
        }
    }
}
