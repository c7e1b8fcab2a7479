using System.Text;

namespace IxbeVel.Immittance.Utility
{
    /// <summary>
    /// Tracking helper methods.
    /// </summary>
    public static class Tracking
    {
        /// <summary>
        /// Prefix for tracking identifiers. Will help with organizing tracking groups in AppInsights
        /// </summary>
        public const string Prefix = "Imm2_";

        /// <summary>
        /// Gets formatted feature text for app insights tracking.
        /// Format: prefix followed by the features separated by dots.
        /// </summary>
        /// <param name="features">
        /// Array of features or a single features.
        /// Array of features will be appended with a dot between them. Example {"DIAG", "App", "Features"} will
        /// result in "Imm2_DIAG.App.Features".
        /// Single feature will be appended twice with a dot between. Example "G1" will result in "Imm2_G1.G1".
        /// </param>
        /// <returns>Formatted feature text for BI logging.</returns>
        public static string FeatureText(params string[] features)
        {
            var stringBuilder = new StringBuilder(Prefix);
            // Features are joined by dots with no trailing dot.
            for (int i = 0; i < features.Length; ++i)
            {
                stringBuilder.Append(features[i]);

                if (i + 1 < features.Length)
                {
                    stringBuilder.Append(".");
                }
            }

            // A single feature is repeated so every label has at least two dot-separated parts. No
            // features gives just the prefix.
            if (features.Length == 1)
            {
                stringBuilder.Append(".");
                stringBuilder.Append(features[0]);
            }

            return stringBuilder.ToString();
        }
    }
}
