/*
 * Command naming one ETFP curve by its ETFPId and carrying its list of ETFPTubeOpening values,
 * with the transaction id going to the base.
 */
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public class CompleteETFPCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
	{
		public CompleteETFPCurveCommand(
			TransactionId transactionId, ETFPId etfpId, List<ETFPTubeOpening> tubeOpenings) : base(transactionId, etfpId)
		{
			// Stored as given, so a null list or later edits by the caller pass through unchanged.
			TubeOpenings = tubeOpenings;
		}

		public List<ETFPTubeOpening> TubeOpenings { get; private set; }
	}
}
