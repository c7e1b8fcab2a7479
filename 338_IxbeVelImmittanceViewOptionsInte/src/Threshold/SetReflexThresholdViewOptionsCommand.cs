/*
 * Command carrying new reflex threshold settings, keyed by ReflexThresholdViewOptionId, to the
 * threshold settings model within the given transaction. The base class is named in full, and the
 * dictionary is held by reference.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    public class SetReflexThresholdViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexThresholdViewOptionsCommand(TransactionId transactionId, Dictionary<ReflexThresholdViewOptionId, Object> newSettings) 
            : base(transactionId, ReflexThresholdViewOptionModelId.UniqueId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<ReflexThresholdViewOptionId, Object> NewSettings { get; private set; }
    }
}
