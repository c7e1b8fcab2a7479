/*
 * Exposes the lip-read data set of the currently selected model to ICurrentLipReadController
 * users. It is built on the generic ModelController keyed by LipReadId, which supplies the
 * selected model and the controller id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.LipReadModel.Interface;
using IxbeVel.Audiometry.SentenceTestPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation
{
	[RegisterType(typeof(ICurrentLipReadController))]
	public class CurrentLipReadController
		: ModelController<LipReadId, ILipReadElementReadModel>
		, ICurrentLipReadController
	{
		public CurrentLipReadController(IMessenger messenger, ILipReadRepository repository, ILogger logger)
			: base(messenger, repository, logger)
		{
		}

		/// <summary>
		/// Null when no model is selected, because of the null-conditional access; otherwise it is
		/// the selected model's DataSet.
		/// </summary>
		public LipRead CurrentAudiogram => SelectedModel?.DataSet;

		/// <summary>
		/// Explicit interface member that forwards to the base class's ControllerId.
		/// </summary>
		System.Guid ICurrentLipReadController.ControllerId => base.ControllerId;
	}
}
