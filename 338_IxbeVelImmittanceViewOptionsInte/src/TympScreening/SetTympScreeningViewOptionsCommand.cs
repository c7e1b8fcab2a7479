/*
 * Sealed command that asks the tymp screening settings model to apply new settings within a
 * transaction, optionally with a selection argument. Both values are stored exactly as passed.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public sealed class SetTympScreeningViewOptionsCommand : IxbeVel.Immittance.Interface.CommandBase<SettingsModelId>
    {
        public SetTympScreeningViewOptionsCommand(TransactionId transactionId, Dictionary<TympScreeningViewOptionId, Object> newSettings, TympSelectionArgs? selectionArgs = null) 
            : base(transactionId, TympScreeningViewOptionsModelId.UniqueId)
        {
            NewSettings = newSettings;
            TympSelectionArgs = selectionArgs;
        }

        public Dictionary<TympScreeningViewOptionId, Object> NewSettings { get; private set; }

        /// <summary>
        /// Null unless the caller passed selectionArgs to the constructor.
        /// </summary>
        public TympSelectionArgs? TympSelectionArgs { get; private set; }
    }
}
