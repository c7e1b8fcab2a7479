/*
 * Maps a speech-test measurement condition and point to a Symbols flag key. That key is used to
 * fetch cached images, pens, colors, offsets and EMF symbol view models from a
 * SymbolProviderGeneric. One instance is kept in a static field: Create or Instance builds it on
 * first use, resolving the EMF provider from the DI container, and Dispose drops it so the next
 * access builds a fresh one. Every point-based lookup goes through Convert, so points with the
 * same flags share one symbol.
 */
using System.Collections.Generic;
using System.Drawing;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    public class SpeechSymbolProvider : ISpeechSymbolProvider
    {
        /// <summary>
        /// Null until the first Create or Instance call, and null again after Dispose.
        /// </summary>
        private static SpeechSymbolProvider _speechSymbolProvider;
        private readonly SymbolProviderGeneric _symbolProvider;
        private readonly IEmfSymbolProvider _emfSymbolProvider;
        private SpeechSymbolProvider(IDictionary<Symbols, SymbolAppearance> symbolDictionary,
                                     IEmfSymbolProvider emfSymbolProvider)
        {
            _symbolProvider = SymbolProviderGeneric.Create(symbolDictionary);
            _emfSymbolProvider = emfSymbolProvider;
        }

        /// <summary>
        /// The dictionary is used only when no instance exists. Later calls ignore the argument and
        /// return the existing instance, so Dispose must be called first for a changed symbol
        /// selection to take effect.
        /// </summary>
        public static SpeechSymbolProvider Create(IDictionary<Symbols, SymbolAppearance> symbolDictionary)
        {
            if (_speechSymbolProvider == null)
            {
                IEmfSymbolProvider emfSymbolProvider = DiContainerClass.Instance.Resolve<IEmfSymbolProvider>();
                _speechSymbolProvider = new SpeechSymbolProvider(symbolDictionary, emfSymbolProvider);
            }
            return _speechSymbolProvider;
        }

        /// <summary>
        /// Only clears the static reference; the old instance is not torn down, and any caller
        /// still holding it keeps using it.
        /// </summary>
        public static void Dispose()
        {
            if (_speechSymbolProvider != null)
            {
                _speechSymbolProvider = null;
            }
        }

        public static SpeechSymbolProvider Instance
        {
            get
            {
                if (_speechSymbolProvider == null)
                    return Create(PluginConfiguration.Instance.SymbolSelection);
                return _speechSymbolProvider;
            }
        }

        public Image GetImage(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            Symbols key = Convert(measCond, speechPoint);
            return _symbolProvider.GetCachedImage(key);
        }

        public IEmfSymbolVM GetEmfSymbolVm(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            Symbols key = Convert(measCond, speechPoint);
            return GetEmfSymbolVm(key);
        }

        private IEmfSymbolVM GetEmfSymbolVm(Symbols symbol)
        {
            var appearance = _symbolProvider.GetSymbolAppearance(symbol);

            IEmfSymbolVM emfSymbol = _emfSymbolProvider.GetEmfSymbolVM(appearance.ImageFile);
            // The view model is sized to 10 by 10 and, unlike in the tone provider, keeps its
            // default color.
            emfSymbol.Height = 10;
            emfSymbol.Width = 10;

            return emfSymbol;
        }


        public Image GetImage(Symbols hash)
        {
            return _symbolProvider.GetCachedImage(hash);
        }

        public Color GetColor(Symbols hash)
        {
            return _symbolProvider.GetDefColor(hash);
        }

        public Image GetImage(IMeasCond measCond, ISpeechPoint speechPoint, Color color)
        {
            Symbols key = Convert(measCond, speechPoint);
            return _symbolProvider.GetCachedImage(key, color);
        }

        public SizeF GetOffsetFactor(IMeasCond measCond, ISpeechPoint speechPoint, SpaceStatus spaceStatus)
        {
            return _symbolProvider.GetOffsetFactor(Convert(measCond, speechPoint), spaceStatus);
        }

        public Pen GetPen(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            Symbols key = Convert(measCond, speechPoint);
            return _symbolProvider.GetCachedPen(key);
        }

        public Pen GetPen(Symbols hash)
        {
            return _symbolProvider.GetCachedPen(hash);
        }

        public int GetSymbolHash(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            // The flag value itself serves as the hash, so equal hashes mean the same symbol key.
            return (int) Convert(measCond, speechPoint);
        }

        public bool? IsOffset(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            return _symbolProvider.IsOffset(Convert(measCond, speechPoint));
        }

        public Symbols Convert(IMeasCond measCond, ISpeechPoint speechPoint)
        {
            // A null condition yields 0, with no flags set, before the point is read.
            if (measCond == null)
                return 0;
            bool binBoth = false;
            bool binLeft = false;
            bool binRight = false;
            // The nested assignments test binaural first, then left, then right, and stop at the
            // first match, so at most one of the three is true. Binaural later sets both the left
            // and the right flag.
            if (!(binBoth = MeasCondHelper.IsBinaural(measCond)))
                if (!(binLeft = MeasCondHelper.IsLeft(measCond)))
                    binRight = MeasCondHelper.IsRight(measCond);

            bool bone = MeasCondHelper.IsBone(measCond, speechPoint.Intensity1, speechPoint.Intensity2);
            bool freeField = MeasCondHelper.IsFreeField(measCond, speechPoint.Intensity1, speechPoint.Intensity2);
            bool masking = MeasCondHelper.IsMasking(measCond, speechPoint.Intensity1, speechPoint.Intensity2);

            // True unless the status is OnLimit, so SpeechOnLimit is added only for on-limit
            // points.
            bool pointNotOnLimit = speechPoint.Status != TPointStatus.OnLimit;
            bool pointNotClearable = speechPoint.Status == TPointStatus.NotClearableSpeech;
            bool pointDoEra2Suspected = speechPoint.Status == TPointStatus.DoERA2Suspected;

            // These four compare one field, so at most one measurement-type flag is set.
            bool weightedSpeech = measCond.SpeechMeasurementType == SpeechMeasurementType.WeightedSpeechTest;
            bool weightedMid = measCond.SpeechMeasurementType == SpeechMeasurementType.WeightedMidTone;
            bool speechReception80 = measCond.SpeechMeasurementType == SpeechMeasurementType.SpeechReception80;
            bool optionalText = measCond.SpeechMeasurementType == SpeechMeasurementType.OptionalText;

            Symbols thiSymbol = 0;
            if (measCond.Condition1 == THICondition.USS)
                thiSymbol = Symbols.THIS;
            else if (measCond.Condition1 == THICondition.USSSpin)
                thiSymbol = Symbols.THISpin;

            // For example, a left-ear, on-limit, weighted speech point with masking from its
            // intensities and no THI condition gives SpeechLeft | SpeechOnLimit | SpeechWeighted |
            // SpeechMasking. SpeechMaskingOn is added as well when the condition itself has
            // masking on.
            var q = (binLeft || binBoth ? Symbols.SpeechLeft : 0) |
                    (binRight || binBoth ? Symbols.SpeechRight : 0) |
                    (bone ? Symbols.SpeechBone : 0) |
                    (freeField ? Symbols.SpeechFreeField : 0) |

                    (pointNotOnLimit ? 0 : Symbols.SpeechOnLimit) |
                    (pointNotClearable ? Symbols.SpeechDoERA2NotClearable : 0) |
                    (pointDoEra2Suspected ? Symbols.SpeechDoERA2Suspected : 0) |

                    (weightedSpeech ? Symbols.SpeechWeighted : 0) |
                    (weightedMid ? Symbols.SpeechWeightedMid : 0) |
                    (speechReception80 ? Symbols.Speech80 : 0) |
                    (optionalText ? Symbols.SpeechMeasurementFollowsText : 0) |
                    (MeasCondHelper.IsMaskingOn(measCond) ? Symbols.SpeechMaskingOn : 0) |
                    (masking ? Symbols.SpeechMasking : 0) |
                    (thiSymbol != 0 ? (Symbols) thiSymbol : 0);
            return (Symbols)q;
        }
    }
}
