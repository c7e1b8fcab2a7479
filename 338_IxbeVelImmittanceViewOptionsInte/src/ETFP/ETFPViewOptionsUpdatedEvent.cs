/*
 * Event listing the changed ETFP settings under the ETFP model id. UpdatedIds copies the keys into
 * a new list on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    public class ETFPViewOptionsUpdatedEvent : EventBase<SettingsModelId>
    {
        public ETFPViewOptionsUpdatedEvent(Dictionary<ETFPViewOptionId, Object> newSettings) 
            : base(ETFPViewOptionModelId.UniqueId)
        {
            _newSettings = newSettings;
        }

        public List<ETFPViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        /// <summary>
        /// Yields Positive when the key is absent, so check UpdatedIds to tell a missing entry from
        /// a stored Positive.
        /// </summary>
        public ETFPPressureScale GetPressureScale()
        {
            Object obj;
            if (!_newSettings.TryGetValue(ETFPViewOptionId.PressureScale, out obj))
                return ETFPPressureScale.Positive;
            return (ETFPPressureScale)obj;
        }

        private readonly Dictionary<ETFPViewOptionId, Object> _newSettings;
    }
}
