/*
 * Binds the generic model controller base to the ETFP types and exposes it as IETFPController,
 * with all behavior inherited from the base, which receives the messenger, repository, logger and
 * current-ETFP adaptor.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataController.ETFP
{
    /// <summary>
    /// Registers this class as the implementation resolved for IETFPController.
    /// </summary>
    [RegisterType(typeof(IETFPController))]
    public class ETFPController
        : ModelControllerBase<ETFPId, IETFPReadModel, ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>, DateTime, List<ETFPTest>, IETFPTest, ETFPTest>,
          IETFPController
    {
        /// <summary>
        /// The base takes the repository before the logger, so the arguments are passed in a
        /// different order than they are declared here.
        /// </summary>
        public ETFPController(IMessenger messenger, ILogger logger, IETFPRepository<ICmdModel<ETFPId, DateTime, IETFPReadModel, List<ETFPTest>, ETFPTest, IETFPTest>> etfpRepository, ICurrentETFPAdaptor currentEtfpAdapter)
            : base(messenger, etfpRepository, logger, currentEtfpAdapter)
        {
            // Set only after the base constructor has finished, so the base constructor never sees
            // "ETFP".
            DebugString = "ETFP";
        }
    }
}
