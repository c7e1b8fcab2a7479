/*
 * Supplies sample data for one reflex result table at design time. "Threshold" gives three
 * frequency rows, each filled on only one side, either ipsi or contra. "Decay" gives two rows with
 * contra times in seconds, and any other string gives no rows.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    /// <summary>
    /// vm met resultaten
    /// </summary>
    [ExcludeFromCodeCoverage]
    public sealed class ReflexThresholdResultTableDesignDataVM 
        : ReflexResultTableVM
    {
        public ReflexThresholdResultTableDesignDataVM()
            :this("Threshold")
        {
        }

        /// <summary>
        /// ProbeToneFrequency is set to 812 after the rows for any dataType. Callers that use
        /// object initializers, such as the probe-tone results table, replace that value after this
        /// constructor has run.
        /// </summary>
        public ReflexThresholdResultTableDesignDataVM(string dataType)
        {
            if (dataType == "Threshold")
            {
                AddToResults(new ReflexResultVM()
                {
                    Frequency = "0.5k",
                    IpsiText = "90",
                    ContraText = "",
                });
                AddToResults(new ReflexResultVM()
                {
                    Frequency = "1k",
                    IpsiText = "",
                    ContraText = "91",
                });
                AddToResults(new ReflexResultVM()
                {
                    Frequency = "2k",
                    IpsiText = "90",
                    ContraText = "",
                });
            }
            else if (dataType == "Decay")
            {
                // The decay rows leave IpsiText empty and show times such as "7.0s" on the contra
                // side only.
                AddToResults(new ReflexResultVM()
                {
                    Frequency = "0.5k",
                    IpsiText = "",
                    ContraText = "7.0s",
                });
                AddToResults(new ReflexResultVM()
                {
                    Frequency = "1k",
                    IpsiText = "",
                    ContraText = "8.5s",
                });
            }
            ProbeToneFrequency = 812;
        }
    }
}
