/*
 * Provides the repositories that create tube calibration command and read models, one for each
 * ear-side id type. The abstract generic class supplies the two factory methods the base model
 * repository calls to build models for an id. Each of the two concrete classes fixes the id type,
 * names the data storage interface for it and registers itself with the container under two
 * interfaces.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using Jalvetro.Framework.DI.Interface;

namespace IxbeVel.Pmm.TubeCalibrationModel
{
    public abstract class TubeCalibrationRepository<TModelId> : ModelRepository<TModelId, System.DateTime,
         ITubeCalibrationCmdModel<TModelId>, ITubeCalibrationReadModel<TModelId>, TubeCalibrationTest>, ITubeCalibrationRepository<TModelId> where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// The storage is passed as an interface type rather than an instance, so each subclass
        /// chooses the storage whose id type matches its own.
        /// </summary>
        public TubeCalibrationRepository( ILazyResolve lazyResolver,
                                     IObjectFactory<IEventStream<TModelId>> streamFactory,
                                     System.Type dataStorageIfType,
                                     IMessenger messenger,
                                     ILogger log )
            : base( lazyResolver,
                    streamFactory,
                    dataStorageIfType,
                    messenger,
                    log ) { }

        protected override ITubeCalibrationCmdModel<TModelId> CreateCommandModel( TModelId id,
                                                                             IEventStream<TModelId> stream,
                                                                             IMessenger messenger,
                                                                             ILogger logger )
        {
            // A new command model is returned on each call, and it builds its own read model,
            // separate from any read model returned by CreateReadModel.
            return new TubeCalibrationCmdModel<TModelId>( id, stream, logger );
        }

        protected override ITubeCalibrationReadModel<TModelId> CreateReadModel( TModelId id, ILogger logger )
        {
            // Returns a new, separate read model on every call, built from the id alone.
            return new TubeCalibrationReadModel<TModelId>( id );
        }
    }

    /// <summary>
    /// The two registrations let the container resolve this class either as the tube calibration
    /// repository or as the general command model repository for TubeCalibrationLId.
    /// </summary>
    [RegisterType( typeof( ITubeCalibrationRepository<TubeCalibrationLId> ) )]
    [RegisterType( typeof( ICommandModelRepository<TubeCalibrationLId> ) )]
    public class TubeCalibrationRepositoryL : TubeCalibrationRepository<TubeCalibrationLId>
    {
        public TubeCalibrationRepositoryL( ILazyResolve lazyResolver,
                                             IObjectFactory<IEventStream<TubeCalibrationLId>> streamFactory,
                                             IMessenger messenger,
                                             ILogger log )
            : base( lazyResolver,
                    streamFactory,
                    typeof( ITubeCalibrationDataStorage<TubeCalibrationLId> ),
                    messenger,
                    log ) { }
    }

    /// <summary>
    /// Works the same as TubeCalibrationRepositoryL but for TubeCalibrationRId, so the R id type
    /// resolves to its own repository and storage interface.
    /// </summary>
    [RegisterType( typeof( ITubeCalibrationRepository<TubeCalibrationRId> ) )]
    [RegisterType( typeof( ICommandModelRepository<TubeCalibrationRId> ) )]
    public class TubeCalibrationRepositoryR : TubeCalibrationRepository<TubeCalibrationRId>
    {
        public TubeCalibrationRepositoryR( ILazyResolve lazyResolver,
                                      IObjectFactory<IEventStream<TubeCalibrationRId>> streamFactory,
                                      IMessenger messenger,
                                      ILogger log )
            : base( lazyResolver,
                    streamFactory,
                    typeof( ITubeCalibrationDataStorage<TubeCalibrationRId> ),
                    messenger,
                    log )
        { }
    }

}
