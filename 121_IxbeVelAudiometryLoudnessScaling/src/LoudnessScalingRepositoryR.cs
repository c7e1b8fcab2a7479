/*
 * Closes the generic repository over the LoudnessScalingRId key, so every command and read model
 * it builds uses that id type. The only thing it adds is the storage interface type handed to the
 * base class.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using IxbeVel.Audiometry.VelvoVia.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingModel
{
	/// <summary>
	/// Repository for building ILoudnessScalingCmdModel instances, dependents on a right-ear specific data store
	/// </summary>
	[RegisterType(typeof(ILoudnessScalingRepository<LoudnessScalingRId>))]
	[RegisterType(typeof(ICommandModelRepository<LoudnessScalingRId>))]
	public class LoudnessScalingRepositoryR : LoudnessScalingRepository<LoudnessScalingRId>
	{
		/// <summary>
		/// The storage interface is passed as a Type closed over the same id, so the storage type
		/// it names differs from the one named by the LoudnessScalingLId repository.
		/// </summary>
		public LoudnessScalingRepositoryR(ILazyResolve lazyResolver, IObjectFactory<IEventStream<LoudnessScalingRId>> eventStreamFactory, IMessenger messenger, ILogger logger) :
			base(lazyResolver, eventStreamFactory, typeof(ILoudnessScalingDataStorage<LoudnessScalingRId>), messenger, logger)
		{
		}
	}
}
