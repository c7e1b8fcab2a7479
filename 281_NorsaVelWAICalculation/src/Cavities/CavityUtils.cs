/*
 * Turns a text label into a calibration cavity model. IsCalibrationCavity checks the label's
 * prefix, and CalibrationCavityFromString reads the numbers after the prefix and builds the
 * matching cavity, or returns null. Numbers parse with the invariant culture, so the decimal
 * separator is always '.'.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NorsaVel.WAICalculation.Cavities;

public static class CavityUtils
{

    #region Creating global cavities from string

    /// <summary>
    /// Separators for splitting the numeric part. Only '_' can occur, because the parsed token is
    /// taken before any space.
    /// </summary>
    static string[] _splits = new string[] { "_", " " };

    /// <summary>
    /// Case-insensitive prefix test over the prefixes that CalibrationCavityFromString handles. A
    /// true result does not mean parsing will succeed: "gnopipe_5" passes here but yields null
    /// there.
    /// </summary>
    public static bool IsCalibrationCavity(string text)
    {
        text = text.ToLowerInvariant();
        List<string> cavities = new List<string>();
        cavities.Add("gnocc_");
        cavities.Add("gnocca_");
        cavities.Add("gnoccaf_");
        cavities.Add("gnoohm_");
        cavities.Add("gnopipe_");
        cavities.Add("gnotube_");
        cavities.Add("gnommho_");
        cavities.Add("gnoadjmmho_");
        return cavities.Any(c => text.StartsWith(c));
    }

    public static ICalibrationCavity CalibrationCavityFromString(string text)
    {
        // Only the first space-separated token carries the numbers. An empty or all-space label
        // makes First throw.
        var fstelement = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).First();
        fstelement = fstelement.ToLowerInvariant();

        if (text.StartsWith("gnocc_", StringComparison.InvariantCultureIgnoreCase))
        {
            // Strips the prefix and the unit, so "gnocc_0.5ml" becomes "0.5" and gives a 0.5 ml
            // cavity.
            var stridx = fstelement.Replace("gnocc_", "").Replace("cc", "").Replace("ml", "");
            return new SimpleVolumeCavity(double.Parse(stridx, CultureInfo.InvariantCulture));
        }

        if (text.StartsWith("gnocca_", StringComparison.InvariantCultureIgnoreCase))
        {
            var xsplits = fstelement.Replace("gnocca_", "").Replace("cc", "").Replace("ml", "").Split(_splits, StringSplitOptions.RemoveEmptyEntries);
            // Only the first number is used, for example "gnocca_2cc" gives 2 ml. The volume can
            // be refitted later between 100 and 1000 Hz.
            return new SimpleVolumeCavityAdj(double.Parse(xsplits[0], CultureInfo.InvariantCulture), fitFrequency0: 100, fitFrequency1: 1000);
        }

        if (text.StartsWith("gnoccaf_", StringComparison.InvariantCultureIgnoreCase))
        {
            // The volume starts as NaN, and the cavity reports invalid until FitParametersTo has
            // set it.
            return new SimpleVolumeCavityAdj(double.NaN, fitFrequency0: 100, fitFrequency1: 1000) { OnlyValidIfFitted = true };
        }


        // Like the branches above, this test ignores case on the untouched label.
        if (text.StartsWith("gnommho_", StringComparison.InvariantCultureIgnoreCase))
        {
            var strsplits = fstelement.Replace("gnommho_", "").Replace("mmho", "");
            return new ConstantCavity(double.Parse(strsplits, CultureInfo.InvariantCulture));
        }

        if (text.StartsWith("gnoohm_", StringComparison.InvariantCultureIgnoreCase))
        {
            var strsplits = fstelement.Replace("gnoohm_", "").Replace("ohm", "");
            var val = double.Parse(strsplits, CultureInfo.InvariantCulture);
            // A resistance in ohm becomes a conductance in mmho, so "gnoohm_500ohm" gives 1000 /
            // 500 = 2 mmho.
            return new ConstantCavity(1000.0 / val);
        }

        if (text.StartsWith("gnopipe_", StringComparison.InvariantCultureIgnoreCase) || text.StartsWith("gnotube_", StringComparison.InvariantCultureIgnoreCase))
        {
            // This leaves a leading '_' that the split drops, so "gnopipe_20mm_8mm" gives ["20",
            // "8"]: 20 mm long and 8 mm across.
            var splits = fstelement.Replace("gnotube", "").Replace("gnopipe", "").Replace("mm", "").Split(_splits, StringSplitOptions.RemoveEmptyEntries);
            if (splits.Length > 1)
            {
                var lengMM = double.Parse(splits[0], CultureInfo.InvariantCulture);
                var diamMM = double.Parse(splits[1], CultureInfo.InvariantCulture);
                return new PipeCavity(lengMM, diamMM);
            }
        }

        if (text.StartsWith("gnoadjmmho_", StringComparison.InvariantCultureIgnoreCase))
        {
            var splits = fstelement.Replace("gnoadjmmho_", "").Split(_splits, StringSplitOptions.RemoveEmptyEntries);
            // Four '_'-separated numbers are needed, and extra ones are ignored.
            if (splits.Length >= 4)
            {
                var mmho10k = double.Parse(splits[0], CultureInfo.InvariantCulture);
                var mmho1k = double.Parse(splits[1], CultureInfo.InvariantCulture);
                var mmhoFstTerm = double.Parse(splits[2], CultureInfo.InvariantCulture);
                var mmhoSndTerm = double.Parse(splits[3], CultureInfo.InvariantCulture);
                return new AdjustedConstantCavity(mmho10k, mmho1k, mmhoFstTerm, mmhoSndTerm);
            }
        }

        // Reached for an unknown prefix, or for a pipe or adjusted label with too few numbers.
        return null;
    }

    #endregion
}
