/*
 * Presents the tone model that the base ModelController currently has selected as the current
 * audiogram. The lazy resolver, messenger, repository and logger pass to the base class unchanged.
 * The attribute registers the class as the ICurrentToneController implementation.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.TonePresentation
{
	/// <summary>
	/// Controller class for current audiogram data.
	/// </summary>
	[RegisterType(typeof(ICurrentToneController))]
    public class CurrentToneController : ModelController<ToneId, IToneReadModel>, ICurrentToneController, IGlobalSingletonDependency
	{
		public CurrentToneController(ILazyResolve lazyResolver, IMessenger messenger, IToneRepository repository, ILogger logger) :
			base(lazyResolver, messenger, repository, logger)
		{ }

		public IToneReadModel CurrentAudiogram
		{
			// Reads the base class's SelectedModel on every access, so the value tracks whatever
			// model the base controller last selected.
			get { return SelectedModel; }
		}

	    Guid ICurrentToneController.ControllerId
	    {
	        // The explicit implementation forwards the interface's ControllerId to the base
	        // class's ControllerId property.
	        get { return ControllerId; }
	    }
	}
}
