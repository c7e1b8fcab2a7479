/*
 * Renders measurement points, or a curve's points, as log text with one "index: value" line per
 * element. A null argument gives "NULL" and an empty collection gives an empty string.
 */
using System.Text;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    internal static class LogUtil
    {
        internal static string ToString(IArray<TFreqMeasPoint> points)
        {
            if (points == null)
            {
                return "NULL";
            }

            var sb = new StringBuilder();
            for (var i = 0; i < points.Count; i++)
            {
                // Each point is written through its own ToString by string.Format.
                var log = string.Format("{0}: {1}", i, points[i]);
                sb.AppendLine(log);
            }

            return sb.ToString();
        }

        internal static string ToString(Curve curve)
        {
            if (curve == null)
            {
                return "NULL";
            }

            var sb = new StringBuilder();
            // Lines follow curve.cB, numbered from 0.
            for (var i = 0; i < curve.cB.Length; i++)
            {
                var log = string.Format("{0}: {1}", i, curve.cB[i]);
                sb.AppendLine(log);
            }

            return sb.ToString();
        }
    }
}
