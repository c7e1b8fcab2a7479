/*
 * Supplies sample data for the ETFP result table at design time. The constructor adds four columns
 * to the inherited Results collection in order. The first two columns carry open and close texts
 * for both the positive and the negative side.
 */
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.UIElements.ETFP;

namespace IxbeVel.Immittance.UIElements.DesignData
{
    /// <summary>
    /// vm met resultaten
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ETFPResultTableVMDesignData : ETFPResultTableVM
    {
        public ETFPResultTableVMDesignData()
        {
            Results.Add(new ETFPResultColumnVM
            {
                OpenHeaderText = "O1",
                CloseHeaderText = "C1",
                PositiveOpenText = "350",
                PositiveCloseText = "225",
                NegativeOpenText = "-600",
                NegativeCloseText = "-150"
            });
            Results.Add(new ETFPResultColumnVM
            {
                OpenHeaderText = "O2",
                CloseHeaderText = "C2",
                PositiveOpenText = "225",
                PositiveCloseText = "50",
                NegativeOpenText = "-145",
                NegativeCloseText = "-100"
            });
            // The third and fourth columns set only their header texts and leave the four value
            // texts at their defaults, so the view shows filled and empty columns side by side.
            Results.Add(new ETFPResultColumnVM
            {
                OpenHeaderText = "O3",
                CloseHeaderText = "C3"
            });
            Results.Add(new ETFPResultColumnVM
            {
                OpenHeaderText = "O4",
                CloseHeaderText = "C4"
            });
        }
    }
}
