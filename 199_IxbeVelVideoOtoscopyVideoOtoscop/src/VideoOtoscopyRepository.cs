/*
 * Repositories that create the command and read models for video otoscopy tests, one repository
 * for each ear side. The abstract generic class supplies the two factory methods that its base
 * repository calls. Two concrete subclasses fix the id type to the left or right id. Each also
 * names the data storage interface that it passes to the base. Attributes register both subclasses
 * with the dependency injection container.
 */
using System;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using IxbeVel.VideoOtoscopy.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using IxbeVel.VideoOtoscopy.PrineDex.Interface;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel
{
  /// <summary>
  /// Id types must derive from ModelIdWithEarSide and have a parameterless constructor.
  /// VideoOtoscopyLId and VideoOtoscopyRId both have to meet these constraints.
  /// </summary>
  public abstract class VideoOtoscopyRepository<TModelId>
  : ModelRepository<TModelId, DateTime, IVideoOtoscopyCmdModel<TModelId>, IVideoOtoscopyReadModel<TModelId>, VideoOtoscopyTest>
  , IVideoOtoscopyRepository<TModelId>
  , IGlobalSingletonDependency
  where TModelId : ModelIdWithEarSide, new()
  {
    protected VideoOtoscopyRepository(ILazyResolve lazyResolver
      , IObjectFactory<IEventStream<TModelId>> streamFactory
      , Type dataStorageIfType
      , IMessenger messenger
      , ILogger logger)
      : base(lazyResolver, streamFactory, dataStorageIfType, messenger, logger)
    { }

    /// <summary>
    /// Builds the command model from the id, event stream and logger. That command model makes its
    /// own read model, which is a separate object from any read model built by CreateReadModel.
    /// </summary>
    protected override IVideoOtoscopyCmdModel<TModelId> CreateCommandModel(TModelId id, IEventStream<TModelId> eventStream, IMessenger messenger, ILogger logger)
    {
      return new VideoOtoscopyCmdModel<TModelId>(id, eventStream, logger);
    }

    /// <summary>
    /// Returns a new, empty read model for the id, and only the id is used.
    /// </summary>
    protected override IVideoOtoscopyReadModel<TModelId> CreateReadModel(TModelId id, ILogger logger)
    {
      return new VideoOtoscopyReadModel<TModelId>(id);
    }
  }

  /// <summary>
  /// Registered under both the typed repository interface and the general command model repository
  /// interface, so a lookup of either one for the left id returns this class.
  /// </summary>
  [RegisterType(typeof(VideoOtoscopy.VideoOtoscopyModel.Interface.IVideoOtoscopyRepository<VideoOtoscopyLId>))]
  [RegisterType(typeof(ICommandModelRepository<VideoOtoscopyLId>))]
  public class VideoOtoscopyRepositoryL : VideoOtoscopyRepository<VideoOtoscopyLId>
  {
    /// <summary>
    /// The storage is named by its interface type for the left id, and the base class receives it
    /// as a Type value rather than an instance.
    /// </summary>
    public VideoOtoscopyRepositoryL(ILazyResolve lazyResolver
      , IObjectFactory<IEventStream<VideoOtoscopyLId>> streamFactory
      , IMessenger messenger
      , ILogger logger)
      : base(lazyResolver, streamFactory, typeof(IVideoOtoscopyDataStorage<VideoOtoscopyLId>), messenger, logger)
    { }
  }

  /// <summary>
  /// Mirrors the left-side repository for the right id, so changes to one should be made to both.
  /// </summary>
  [RegisterType(typeof(Interface.IVideoOtoscopyRepository<VideoOtoscopyRId>))]
  [RegisterType(typeof(ICommandModelRepository<VideoOtoscopyRId>))]
  public class VideoOtoscopyRepositoryR : VideoOtoscopyRepository<VideoOtoscopyRId>
  {
    public VideoOtoscopyRepositoryR(ILazyResolve lazyResolver
      , IObjectFactory<IEventStream<VideoOtoscopyRId>> streamFactory
      , IMessenger messenger
      , ILogger logger)
      : base(lazyResolver, streamFactory, typeof(IVideoOtoscopyDataStorage<VideoOtoscopyRId>), messenger, logger)
    { }
  }
}
