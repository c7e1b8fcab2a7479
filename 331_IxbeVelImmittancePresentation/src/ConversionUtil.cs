/*
 * Maps a tymp result row to its ear: red rows mean the right ear, all others the left.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.UIElements.Tymp;

namespace IxbeVel.Immittance.Presentation
{
    internal static class ConversionUtil
    {
        internal static Ear GetEar(TympResultRowEntry tympResultRowEntry)
        {
            return tympResultRowEntry.IsRed ? Ear.Right : Ear.Left;
        }
    }
}
