/*
 * Command tied to a transaction and a model id, with one flag telling whether the model should be
 * open for editing.
 */
namespace NorsaVel.DataModel.Interface
{
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling; 

	public sealed class OpenForEditCommand<TModelId>
		: CommandBase<TModelId>
		where TModelId : AggregateId
	{
		public bool OpenForEdit { get; private set; }

		public OpenForEditCommand(TransactionId transactionId
			, TModelId modelId
			, bool openForEdit
			) : base(transactionId, modelId)
		{
			OpenForEdit = openForEdit;
		}
	}
}
