/*
 * Supplies one fixed default color for the Reor curve: the indexer throws for any other curve,
 * while TryGetValue returns false and Transparent instead of throwing.
 */
using System;
using System.Windows.Media;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.ReorConfigurationModel
{
    internal class CurveColorsHelperDefaultColors : ICurveColors
    {
        public Color this[Curves curveId]
        {
            get
            {
                if (curveId == Curves.Reor)
                {
                    return Color.FromRgb(0xd4, 0x3a, 0x8e);
                }
                throw new IndexOutOfRangeException("Only REOR Curve is valid");
            }
        }

        public bool TryGetValue(Curves curveId, out Color color)
        {
            if (curveId == Curves.Reor)
            {
                // Delegates to the indexer so the color is defined once; the check above ensures
                // it cannot throw here.
                color = this[curveId];
                return true;
            }
            color = Colors.Transparent;
            return false;
        }
    }
}
