/*
 * Divides a nullable double by ten and rounds halves away from zero: 25 gives 3, -25 gives -3, and
 * null stays null.
 */
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public static class CalculationUtil
    {
        public static int? GetPrettyPta(this double? exactPta)
        {
            return exactPta.HasValue
                ? (int) Math.Round(exactPta.Value/10.0, MidpointRounding.AwayFromZero)
                : (int?) null;
        }
    }
}
