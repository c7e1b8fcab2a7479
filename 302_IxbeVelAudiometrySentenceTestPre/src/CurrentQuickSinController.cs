/*
 * Exposes the QuickSIN data set of the currently selected model to ICurrentQuickSinController
 * users. It is built on the generic ModelController keyed by QuickSinId, which supplies the
 * selected model and the controller id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using IxbeVel.Audiometry.SentenceTestPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation
{
	[RegisterType(typeof(ICurrentQuickSinController))]
	public class CurrentQuickSinController
		: ModelController<QuickSinId, IQuickSinReadModel>
		, ICurrentQuickSinController
	{
		public CurrentQuickSinController(IMessenger messenger, IQuickSinRepository repository, ILogger logger)
			: base(messenger, repository, logger)
		{
		}

		/// <summary>
		/// Null when no model is selected, because of the null-conditional access; otherwise it is
		/// the selected model's DataSet.
		/// </summary>
		public QuickSin CurrentAudiogram => SelectedModel?.DataSet;

		/// <summary>
		/// Explicit interface member that forwards to the base class's ControllerId.
		/// </summary>
		System.Guid ICurrentQuickSinController.ControllerId => base.ControllerId;
	}
}
