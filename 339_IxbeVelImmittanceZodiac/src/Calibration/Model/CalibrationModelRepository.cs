/*
 * Supplies the calibration command and read models to the generic repository base. The base is
 * given the storage type to use rather than a storage instance. Each repository calls
 * CreateNew("0") in its own constructor, before any caller can reach it.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using ILazyResolve = Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve;
using NorsaVel.DataModel;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Calibration.Model
{
    /// <summary>
    /// Marked for registration under both its own interface and the generic command-model
    /// repository interface.
    /// </summary>
    [RegisterType(typeof (ICalibrationModelRepository))]
    [RegisterType(typeof (ICommandModelRepository<CalibrationId>))]
    public class CalibrationModelRepository :
        ModelRepository<CalibrationId, string, ICalibrationCmdModel, ICalibrationReadModel, ICalibrationData>,
        ICalibrationModelRepository
    {
        public CalibrationModelRepository(ILazyResolve lazyResolver,
            IObjectFactory<IEventStream<CalibrationId>> eventStreamFactory,
            IMessenger messenger, ILogger logger)
            : base(lazyResolver, eventStreamFactory, typeof (ICalibrationDataStorage), messenger, logger)
        {
            CreateNew("0");
        }

        protected override ICalibrationCmdModel CreateCommandModel(CalibrationId id, IEventStream<CalibrationId> stream,
            IMessenger messenger, ILogger logger)
        {
            return new CalibrationCmdModel(id, stream, messenger, logger);
        }

        protected override ICalibrationReadModel CreateReadModel(CalibrationId id, ILogger logger)
        {
            // Builds a read model separate from the one CalibrationCmdModel creates in its own
            // constructor, though both use the same id.
            return new CalibrationReadModel(id, logger);
        }
    }
}
