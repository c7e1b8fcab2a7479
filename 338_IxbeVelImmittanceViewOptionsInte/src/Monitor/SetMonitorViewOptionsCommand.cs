/*
 * Sealed command asking the monitor settings model to apply the given values within a transaction.
 * NewSettings holds the caller's own dictionary, so edits made after construction stay visible.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.Monitor
{
    public sealed class SetMonitorViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetMonitorViewOptionsCommand(TransactionId transactionId, Dictionary<MonitorViewOptionId, Object> newSettings) 
            : base(transactionId, MonitorViewOptionModelId.UniqueId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<MonitorViewOptionId, Object> NewSettings { get; private set; }
    }
}
