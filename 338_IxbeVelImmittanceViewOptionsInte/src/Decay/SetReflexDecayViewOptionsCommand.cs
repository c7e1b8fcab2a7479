/*
 * Command asking the reflex decay settings model to apply the given option values within a
 * transaction. The dictionary is kept by reference, so edits the sender makes later show through
 * NewSettings.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    public class SetReflexDecayViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetReflexDecayViewOptionsCommand(TransactionId transactionId, Dictionary<ReflexDecayViewOptionId, Object> newSettings) 
            : base(transactionId, ReflexDecayViewOptionModelId.UniqueId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<ReflexDecayViewOptionId, Object> NewSettings { get; private set; }
    }
}
