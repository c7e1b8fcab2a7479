/*
 * Maps a pure-tone measurement condition and point to a Symbols flag key. That key is used to
 * fetch cached images, pens, offsets and colored EMF symbol view models from a
 * SymbolProviderGeneric. Like the speech provider, it keeps one static instance that Create or
 * Instance builds on first use and Dispose drops. The key comes from the static Convert overloads,
 * which differ only in where the masking flag comes from. ConvertHelper then applies the BSA
 * rules, which can override the masking, on-limit and no-response flags.
 */
using System.Collections.Generic;
using System.Drawing;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    #region ToneSymbolProvider
    public class ToneSymbolProvider : IToneSymbolProvider
    {
        private readonly SymbolProviderGeneric _symbolProvider;
        private readonly IEmfSymbolProvider _emfSymbolProvider;
        /// <summary>
        /// Null until the first Create or Instance call, and null again after Dispose.
        /// </summary>
        private static ToneSymbolProvider _toneSymbolProvider;

        private ToneSymbolProvider(IDictionary<Symbols, SymbolAppearance> symbolDictionary,
                                   IEmfSymbolProvider emfSymbolProvider)
        {
            _symbolProvider = SymbolProviderGeneric.Create(symbolDictionary);
            _emfSymbolProvider = emfSymbolProvider;
        }

        /// <summary>
        /// Only the first call uses the dictionary; later calls return the existing instance
        /// whatever is passed.
        /// </summary>
        public static ToneSymbolProvider Create(IDictionary<Symbols, SymbolAppearance> symbolDictionary)
        {
            if (_toneSymbolProvider == null)
            {
                IEmfSymbolProvider emfSymbolProvider = DiContainerClass.Instance.Resolve<IEmfSymbolProvider>();
                _toneSymbolProvider = new ToneSymbolProvider(symbolDictionary, emfSymbolProvider);
            }

            return _toneSymbolProvider;
        }

        public static ToneSymbolProvider Instance
        {
            get
            {
                if (_toneSymbolProvider == null)
                    return Create(PluginConfiguration.Instance.SymbolSelection);

                return _toneSymbolProvider;
            }
        }

        public static void Dispose()
        {
            if (_toneSymbolProvider != null)
            {
                // Only the static reference is cleared; holders of the old instance keep using it.
                _toneSymbolProvider = null;
            }
        }

        public Image GetImage(IMeasCond measCond, ITonePoint tonePoint)
        {
            Symbols key = Convert(measCond, tonePoint);
            return _symbolProvider.GetCachedImage(key);
        }

        public IEmfSymbolVM GetEmfSymbolVm(IMeasCond measCond, ITonePoint tonePoint)
        {
            Symbols key = Convert(measCond, tonePoint);
            return GetEmfSymbolVm(key);
        }

        private IEmfSymbolVM GetEmfSymbolVm(Symbols symbol)
        {
            var appearance = _symbolProvider.GetSymbolAppearance(symbol);

            // The color is derived from the symbol key and applied before the view model is sized
            // to 10 by 10.
            var color = ConfigurationTypesEnumUtil.SymbolsToMediaColor(symbol);

            IEmfSymbolVM emfSymbol = _emfSymbolProvider.GetEmfSymbolVM(appearance.ImageFile);
            emfSymbol.SetSymbolColor(color);
            emfSymbol.Height = 10;
            emfSymbol.Width = 10;

            return emfSymbol;
        }


        public Image GetImage(IMeasurementSettings measurementSettings, ITonePoint tonePoint)
        {
            Symbols key = Convert(measurementSettings, tonePoint);
            return _symbolProvider.GetCachedImage(key);
        }

        public IEmfSymbolVM GetEmfSymbolVm(IMeasurementSettings measurementSettings, ITonePoint tonePoint)
        {
            Symbols key = Convert(measurementSettings, tonePoint);
            return GetEmfSymbolVm(key);
        }

        public Image GetImage(IMeasCond measCond, ITonePoint tonePoint, Color color)
        {
            Symbols key = Convert(measCond, tonePoint);
            return _symbolProvider.GetCachedImage(key, color);
        }

        public int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint)
        {
            return (int)Convert(measCond, tonePoint);
        }

        public Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
        {
            Symbols key = Convert(measCond, tonePoint);
            return _symbolProvider.GetCachedPen(key);
        }

        public SizeF GetOffsetFactor(IMeasCond measCond, ITonePoint tonePoint, SpaceStatus spaceStatus)
        {
            return _symbolProvider.GetOffsetFactor(Convert(measCond, tonePoint), spaceStatus);
        }

        public bool? IsOffset(IMeasCond measCond, ITonePoint tonePoint)
        {
            return _symbolProvider.IsOffset(Convert(measCond, tonePoint));
        }


        #region static methods

        public static Symbols Convert(IMeasurementSettings measurementSettings, ITonePoint tonePoint)
        {
            // Masking here follows the settings as a whole, not the intensities of the point.
            bool masked = MeasCondHelper.IsMaskingOn(measurementSettings);

            return ConvertHelper(measurementSettings.MeasCond, tonePoint, masked);
        }

        public static Symbols Convert(IMeasCond measCond, ITonePoint tonePoint)
        {
            // Masking here depends on the point as well as on the condition.
            bool masked = MeasCondHelper.IsMasking(measCond, tonePoint);

            return ConvertHelper(measCond, tonePoint, masked);
        }

        private static Symbols ConvertHelper(IMeasCond measCond, ITonePoint tonePoint, bool masked)
        {
            bool binBoth = false;
            bool binLeft = false;
            bool binRight = false;
            // Tested in the order binaural, left, right, stopping at the first match; binaural
            // later sets both ear flags.
            if (!(binBoth = MeasCondHelper.IsBinaural(measCond)))
                if (!(binLeft = MeasCondHelper.IsLeft(measCond)))
                    binRight = MeasCondHelper.IsRight(measCond);
            bool bone = MeasCondHelper.IsBone(measCond, tonePoint.Intensity1, tonePoint.Intensity2);
            bool freefield = MeasCondHelper.IsFreeField(measCond, tonePoint.Intensity1, tonePoint.Intensity2);
            
            // True when the status is not OnLimit, so ToneOnLimit is added only for on-limit
            // points.
            bool pointOnLimit = tonePoint.Status != TPointStatus.OnLimit;
            bool pointNoResponse = tonePoint.Status == TPointStatus.NoResponse;
            bool pointManualResponse = tonePoint.Status == TPointStatus.ManualResponse;
            bool pointNotCalculated = tonePoint.Status == TPointStatus.NotCalculated;

            bool csmSisi = measCond.ToneMeasurementType == ToneMeasurementType.CSM;
            bool csmUcl = measCond.ToneMeasurementType == ToneMeasurementType.CSMwithUCL;
            bool t327 = measCond.Condition1 == THICondition.USS;
            bool t328 = measCond.Condition1 == THICondition.USSSpin;

            // A point qualifies for BSA only in BSA mode, and only when the condition is not CSM,
            // not CSMwithUCL, not bone and not binaural. Each of the next two flags narrows the
            // one before it: first by requiring a bSISI secondary status, then by requiring
            // Intensity1 to equal IntensitySecondary.
            bool bsaPrompt = measCond.BSAMode && !csmSisi && !csmUcl && !bone && !binBoth;
            bool bsaSnhlPuretoneTest = bsaPrompt && tonePoint.StatusSecondary == TPointStatus.bSISI;
            bool bsaClosedLoop = bsaPrompt && bsaSnhlPuretoneTest && (tonePoint.Intensity1 == tonePoint.IntensitySecondary);

            // This runs before bsaPrompt is narrowed, so any BSA-qualified point loses the masking
            // flag, even one that later gets no BSA flag at all.
            if (bsaPrompt)
            {
                masked = false;
            }

            bool isPointOnLimit = pointOnLimit;
            // A bSISI point never shows ToneOnLimit or ToneNoResponse, whatever its main status.
            if (bsaSnhlPuretoneTest)
            {
                isPointOnLimit = true;
                pointNoResponse = false;
            }

            // After this step the three BSA flags nest: BSAClosedLoop implies BSASNHLPuretoneTest,
            // which implies SNQBSAPrompt.
            if (!bsaSnhlPuretoneTest)
            {
                bsaPrompt = false;
            }

            // For example, a left-ear point in BSA mode with OnLimit status, bSISI secondary
            // status and Intensity1 equal to IntensitySecondary gives ToneLeft | SNQBSAPrompt |
            // BSASNHLPuretoneTest | BSAClosedLoop. The same point without BSA mode but with
            // masking gives ToneLeft | ToneMaskingOn | ToneOnLimit.
            var q = (binLeft || binBoth ? Symbols.ToneLeft : 0) |
                (binRight || binBoth ? Symbols.ToneRight : 0) |
                (bone ? Symbols.ToneHearingBoneConduction : 0) |
                (freefield ? Symbols.ToneHearingFreefield : 0) |
                (masked ? Symbols.ToneMaskingOn : 0) |
                (isPointOnLimit ? 0 : Symbols.ToneOnLimit) |
                (csmSisi ? Symbols.ToneSISI : 0) |
                (csmUcl ? Symbols.ToneCSM : 0) |
                (t327 ? Symbols.THIDet : 0) |
                (t328 ? Symbols.THISpin : 0) |
                (pointNoResponse ? Symbols.ToneNoResponse : 0) |
                (pointManualResponse ? Symbols.ToneManualResponse : 0) |
                (pointNotCalculated ? Symbols.ToneNotCalculated : 0) |
                (bsaPrompt ? Symbols.SNQBSAPrompt : 0) |
                (bsaSnhlPuretoneTest ? Symbols.BSASNHLPuretoneTest : 0) |
                (bsaClosedLoop ? Symbols.BSAClosedLoop : 0);

            return (Symbols)q;
        }

        #endregion
    }
    #endregion
}
