/*
 * Command carrying new manual tymp settings to the manual tymp settings model within a
 * transaction. It can optionally carry a selection argument, which the matching event also
 * accepts.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.ManualTymp
{
    public sealed class SetManualTympViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        /// <summary>
        /// The dictionary is stored as given; no copy or validation happens here.
        /// </summary>
        public SetManualTympViewOptionsCommand(TransactionId transactionId, Dictionary<ManualTympViewOptionId, Object> newSettings, TympSelectionArgs? selectionArgs = null) 
            : base(transactionId, ManualTympViewOptionsModelId.UniqueId)
        {
            NewSettings = newSettings;
            TympSelectionArgs = selectionArgs;
        }

        public Dictionary<ManualTympViewOptionId, Object> NewSettings { get; private set; }

        /// <summary>
        /// Null when the constructor was called without selectionArgs.
        /// </summary>
        public TympSelectionArgs? TympSelectionArgs { get; private set; }
    }
}
