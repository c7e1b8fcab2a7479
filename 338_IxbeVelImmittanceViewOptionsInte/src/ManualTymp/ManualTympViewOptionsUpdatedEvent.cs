/*
 * Event carrying the changed manual tymp settings plus an optional selection argument. Consumers
 * read UpdatedIds for the changed keys and the typed getters for their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;

namespace IxbeVel.Immittance.ViewOptions.Interface.ManualTymp
{
    /// <summary>
    /// Raised by the manual tymp view options model, under the manual tymp model id.
    /// </summary>
    public sealed class ManualTympViewOptionsUpdatedEvent : EventBase<SettingsModelId>
    {
        /// <summary>
        /// selectionArgs defaults to null, so callers that change only settings can leave it out.
        /// newSettings must not be null, because every getter reads it.
        /// </summary>
        public ManualTympViewOptionsUpdatedEvent(Dictionary<ManualTympViewOptionId, Object> newSettings, TympSelectionArgs? selectionArgs = null) 
            : base(ManualTympViewOptionsModelId.UniqueId)
        {
            _newSettings = newSettings;
            TympSelectionArgs = selectionArgs;
        }

        /// <summary>
        /// A key that is present with a null value also returns null; only UpdatedIds can tell that
        /// case from a missing key.
        /// </summary>
        public Boolean? GetUseBinauralView()
        {
            Object obj;
            if (!_newSettings.TryGetValue(ManualTympViewOptionId.UseBinauralView, out obj))
                return null;
            return (Boolean?)obj;
        }

        public TympCurvePresentation? GetTympCurvePresentation()
        {
            Object obj;
            if (!_newSettings.TryGetValue(ManualTympViewOptionId.TympCurvePresentation, out obj))
                return null;
            return (TympCurvePresentation?) obj;
        }

        public List<ManualTympViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        public TympSelectionArgs? TympSelectionArgs { get; private set; }

        private readonly Dictionary<ManualTympViewOptionId, Object> _newSettings;
    }
}
