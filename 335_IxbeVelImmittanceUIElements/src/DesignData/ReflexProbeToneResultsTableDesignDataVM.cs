/*
 * Supplies sample data for the reflex probe-tone results table at design time, with one result
 * table per probe tone. The string constructor adds tables for the 226 and 1000 tone frequencies
 * when given "Threshold". It adds tables for 227 and 1000 when given "Decay", and adds nothing for
 * any other string.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    /// <summary>
    /// vm met resultaten
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReflexProbeToneResultsTableDesignDataVM 
        : ReflexProbeToneResultsTableVM
    {
        /// <summary>
        /// The chained "Threshold" constructor already adds the 226 and 1000 tables, so this body
        /// brings the total to four tables.
        /// </summary>
        public ReflexProbeToneResultsTableDesignDataVM()
            :this("Threshold")
        {
            ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM
            {
                ProbeToneFrequency = 226,
            });
            ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM
            {
                ProbeToneFrequency = 1000,
            });
        }

        public ReflexProbeToneResultsTableDesignDataVM(string dataType)
            : base("No debug string")
        {
            if (dataType == "Threshold")
            {
                ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM
                {
                    ProbeToneFrequency = 226,
                });
                ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM
                {
                    ProbeToneFrequency = 1000,
                });
            }
            else if (dataType == "Decay")
            {
                // Each table here is built in Decay mode. Its object initializer sets
                // ProbeToneFrequency after that constructor, which replaces the 812 the
                // constructor assigns.
                ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM("Decay")
                {
                    ProbeToneFrequency = 227,
                });
                ProbeSignalResults.Add(new ReflexThresholdResultTableDesignDataVM("Decay")
                {
                    ProbeToneFrequency = 1000,
                });
            }
        }
    }
}
