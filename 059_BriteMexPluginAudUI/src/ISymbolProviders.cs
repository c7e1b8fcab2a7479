/*
 * Three interfaces for drawing audiogram symbols: one keyed directly by Symbols values, and tone
 * and speech ones that take a point together with its measurement condition or settings. All of
 * them hand back GDI+ images and pens, EMF symbol view models, offset factors per SpaceStatus and
 * nullable offset flags.
 */
using System.Collections.Generic;
using System.Drawing;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The configured symbol appearances (images, pens, offsets) by symbol key.
    /// </summary>
    public interface ISymbolProviderGeneric
    {
        /// <summary>
        /// SymbolDictionary has a setter, so the whole set of appearances can be replaced at once.
        /// </summary>
        IDictionary<Symbols, SymbolAppearance> SymbolDictionary { get; set; }
        bool? IsOffset(Symbols flags);
        Image GetCachedImage(Symbols symbol);
        Image GetCachedImage(Symbols symbol, Color color);
        Pen GetCachedPen(Symbols symbol);
        SizeF GetOffsetFactor(Symbols flags, SpaceStatus spaceStatus);
    }

    /// <summary>
    /// The symbols of tone audiogram points, from the point and its measurement condition.
    /// </summary>
    public interface IToneSymbolProvider
    {
        Image GetImage(IMeasCond measCond, ITonePoint tonePoint);
        Image GetImage(IMeasurementSettings measurementSettings, ITonePoint tonePoint);
        Image GetImage(IMeasCond measCond, ITonePoint tonePoint, Color color);
        IEmfSymbolVM GetEmfSymbolVm(IMeasCond measCond, ITonePoint tonePoint);
        IEmfSymbolVM GetEmfSymbolVm(IMeasurementSettings measurementSettings, ITonePoint tonePoint);
        /// <summary>
        /// Both point providers expose GetSymbolHash, which returns an int from the condition and
        /// point; only the speech provider also exposes Convert for the Symbols value.
        /// </summary>
        int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint);
        Pen GetPen(IMeasCond measCond, ITonePoint tonePoint);
        SizeF GetOffsetFactor(IMeasCond measCond, ITonePoint tonePoint, SpaceStatus spaceStatus);
        bool? IsOffset(IMeasCond measCond, ITonePoint tonePoint);
    }

    /// <summary>
    /// The symbols of speech audiogram points, from the point and its measurement condition.
    /// </summary>
    public interface ISpeechSymbolProvider
    {
        Image GetImage(IMeasCond measCond, ISpeechPoint speechPoint);
        Image GetImage(Symbols hash);
        Image GetImage(IMeasCond measCond, ISpeechPoint speechPoint, Color color);
        IEmfSymbolVM GetEmfSymbolVm(IMeasCond measCond, ISpeechPoint speechPoint);
        Color GetColor(Symbols hash);
        Pen GetPen(IMeasCond measCond, ISpeechPoint speechPoint);
        Pen GetPen(Symbols hash);
        int GetSymbolHash(IMeasCond measCond, ISpeechPoint speechPoint);
        bool? IsOffset(IMeasCond measCond, ISpeechPoint speechPoint);
        /// <summary>
        /// Convert turns a point and its condition into the Symbols value that the Symbols-taking
        /// overloads of GetImage, GetColor and GetPen accept.
        /// </summary>
        Symbols Convert(IMeasCond measCond, ISpeechPoint speechPoint);
    }
}
