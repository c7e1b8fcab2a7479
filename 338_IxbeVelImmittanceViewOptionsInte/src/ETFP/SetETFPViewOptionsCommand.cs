/*
 * Command that carries new ETFP setting values and a transaction id to the ETFP settings model.
 * The base name is written in full, so it names the immittance CommandBase.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    public class SetETFPViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetETFPViewOptionsCommand(TransactionId transactionId, Dictionary<ETFPViewOptionId, Object> newSettings) 
            : base(transactionId, ETFPViewOptionModelId.UniqueId)
        {
            NewSettings = newSettings;
        }

        public Dictionary<ETFPViewOptionId, Object> NewSettings { get; private set; }
    }
}
