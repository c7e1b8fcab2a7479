using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataController.Reflex
{
    /// <summary>
    /// The single IReflexController: the shared controller base over the reflex id, record and
    /// test types, as the ETFP controller is for ETFP.
    /// </summary>
    [RegisterType(typeof(IReflexController))]
    public class ReflexController
        : ModelControllerBase<ReflexId, IReflexReadModel, ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>, DateTime, List<ReflexTest>, IReflexTest, ReflexTest>,
          IReflexController
    {
        private readonly ICurrentReflexAdaptor _currentReflexAdaptor;

        public ReflexController(IMessenger messenger, ILogger logger, IReflexRepository<ICmdModel<ReflexId, DateTime, IReflexReadModel, List<ReflexTest>, ReflexTest, IReflexTest>> reflexRepository, ICurrentReflexAdaptor currentReflexAdaptor)
            : base(messenger, reflexRepository, logger, currentReflexAdaptor)
        {
            _currentReflexAdaptor = currentReflexAdaptor;
            // Label the base controller uses for this test type.
            DebugString = "Reflex";
        }

        /// <summary>
        /// Curves that start from now on are marked as part of an automatic sequence or not.
        /// </summary>
        public void SetMeasurementInfo(bool isSequence)
        {
            _currentReflexAdaptor.SetMeasurementInfo(isSequence);
        }
    }
}
