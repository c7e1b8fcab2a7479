/*
 * Supplies sample data for the screening probe-tone graph at design time: it holds two screening
 * graphs.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    [ExcludeFromCodeCoverage]
    public class ReflexScreeningProbeToneGraphDesignDataVM
        : ReflexScreeningProbeToneGraphVM
    {
        public ReflexScreeningProbeToneGraphDesignDataVM()
        {
            // Each initializer sets DesignSize after the constructor has already set 460 by 93, so
            // the converters are rebuilt for 200 by 100.
            Graphs.Add(new ReflexScreeningGraphDesignDataVM
            {
                DesignSize = new System.Windows.Size(200,100),
            });
            Graphs.Add(new ReflexScreeningGraphDesignDataVM
            {
                DesignSize = new System.Windows.Size(200, 100),
            });
        }
    }
}
