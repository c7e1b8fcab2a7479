using System.Drawing;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ToneView
    {
        /// <summary>
        /// A tone curve of the tone view, drawn with the view's symbol provider, its symbols moved
        /// aside where symbols of the same place overlap (as the DLI and SISI views' copies do).
        /// </summary>
        internal class SymbolToneShape : ToneShape
        {
            private readonly OverlappingContentsCordinator _overlappingContents;

            internal SymbolToneShape(bool combined, OverlappingContentsCordinator overlappingContents)
            {
                _overlappingContents = overlappingContents;
                Combined = combined;
            }

            protected override Image GetImage(IMeasCond measCond, ITonePoint tonePoint)
            {
                return ToneView.SymbolProvider.GetImage(measCond, tonePoint);
            }

            protected override Image GetImage(IMeasCond measCond, ITonePoint tonePoint, Color color)
            {
                return ToneView.SymbolProvider.GetImage(measCond, tonePoint, color);
            }

            protected override int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint)
            {
                return ToneView.SymbolProvider.GetSymbolHash(measCond, tonePoint);
            }

            protected override Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
            {
                return ToneView.SymbolProvider.GetPen(measCond, tonePoint);
            }

            protected override bool SymbolVisibile
            {
                get { return true; }
            }

            protected override SizeF GetOffset(IMeasCond measCond, EarStates dispSide, ITonePoint tonePoint, short audidx, SizeF imageSize)
            {
                int otherCount, sameCount;
                _overlappingContents.GetContents(dispSide, tonePoint.Freq1, tonePoint.Intensity1, audidx, out otherCount, out sameCount);
                SpaceStatus status = SpaceStatus.Free;
                // A sameCount of 1 is the point itself.
                if (otherCount > 0)
                {
                    status = SpaceStatus.OccupiedByOther;
                }
                else if (sameCount > 1)
                {
                    status = SpaceStatus.OccupiedBySame;
                }
                SizeF factor = ToneView.SymbolProvider.GetOffsetFactor(measCond, tonePoint, status);
                return new SizeF(imageSize.Width * factor.Width, imageSize.Height * factor.Height);
            }
        }

        /// <summary>
        /// The unmasked thresholds stored beside masked ones (AudToShape's secondary points, whose
        /// copies carry no masking level, so the provider gives the unmasked symbol). They are
        /// single thresholds, not a curve: no line joins them.
        /// </summary>
        internal sealed class SymbolToneShapeUnmasked : SymbolToneShape
        {
            internal SymbolToneShapeUnmasked(bool combined, OverlappingContentsCordinator overlappingContents)
                : base(combined, overlappingContents)
            {
            }

            protected override Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
            {
                return null;
            }
        }
    }
}
