/*
 * Event that carries an IFwUpgradeableDevice from a sending aggregate to whichever code handles
 * it.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public class FwUpgradeRequest : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        public FwUpgradeRequest(AggregateId senderId, IFwUpgradeableDevice device) 
            :base(senderId, default(Guid))
        {
            Device = device;
        }
        public IFwUpgradeableDevice Device { get; private set; }
    }
}
