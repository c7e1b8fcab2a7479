/*
 * Sealed command that sends new general settings values, keyed by GeneralViewOptionId, to the
 * general settings model under a transaction id. The dictionary is held as passed, with no copy.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    public sealed class SetGeneralViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetGeneralViewOptionsCommand(TransactionId transactionId, Dictionary<GeneralViewOptionId, Object> newSettings) 
            : base(transactionId, GeneralViewOptionModelId.UniqueId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<GeneralViewOptionId, Object> NewSettings { get; private set; }
    }
}
