/*
 * Fills a result column view model with fixed texts. The open and close values match the first and
 * third marker pairs of the ETFP design graph.
 */
namespace IxbeVel.Immittance.UIElements.DesignData
{
	using System.Diagnostics.CodeAnalysis;
	using IxbeVel.Immittance.UIElements.ETFP;

	[ExcludeFromCodeCoverage]
	public class ETFPResultColumnDesignDataVM : ETFPResultColumnVM
	{
		public ETFPResultColumnDesignDataVM()
		{
			this.OpenHeaderText = "O1";
			this.CloseHeaderText = "C1";
			this.PositiveOpenText = "350";
			this.PositiveCloseText = "225";
			this.NegativeOpenText = "-600";
			this.NegativeCloseText = "-150";
		}
	}
}
