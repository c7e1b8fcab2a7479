using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataController.Tymp
{
    /// <summary>
    /// The single ITympController: the shared controller base over the tymp id, record and test
    /// types, as the ETFP controller is for ETFP.
    /// </summary>
    [RegisterType(typeof(ITympController))]
    public class TympController
        : ModelControllerBase<TympId, ITympReadModel, ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>, DateTime, List<TympTest>, ITympTest, TympTest>,
          ITympController
    {
        private readonly ICurrentTympAdaptor _currentTympAdaptor;

        public TympController(IMessenger messenger, ILogger logger, ITympRepository<ICmdModel<TympId, DateTime, ITympReadModel, List<TympTest>, TympTest, ITympTest>> tympRepository, ICurrentTympAdaptor currentTympAdaptor)
            : base(messenger, tympRepository, logger, currentTympAdaptor)
        {
            _currentTympAdaptor = currentTympAdaptor;
            // Label the base controller uses for this test type.
            DebugString = "Tymp";
        }

        /// <summary>
        /// Curves that start from now on are marked as part of an automatic sequence or not.
        /// </summary>
        public void SetMeasurementInfo(bool isSequence)
        {
            _currentTympAdaptor.SetMeasurementInfo(isSequence);
        }
    }
}
