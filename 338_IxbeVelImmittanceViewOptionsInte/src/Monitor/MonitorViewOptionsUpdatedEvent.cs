/*
 * Event naming the monitor settings that changed. UpdatedIds returns a fresh list of the keys each
 * time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Monitor
{
    public sealed class MonitorViewOptionsUpdatedEvent : EventBase<SettingsModelId>
    {
        public MonitorViewOptionsUpdatedEvent(Dictionary<MonitorViewOptionId, Object> newSettings) 
            : base(MonitorViewOptionModelId.UniqueId)
        {
            _newSettings = newSettings;
        }

        public List<MonitorViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        /// <summary>
        /// Returns null for a missing key. A stored value must be a boxed Double, because unboxing
        /// a boxed Int32 to Double? throws.
        /// </summary>
        public Double? GetDeflectionScale()
        {
            Object obj;
            if (!_newSettings.TryGetValue(MonitorViewOptionId.DeflectionScale, out obj))
                return null;
            return (Double?)obj;
        }

        private readonly Dictionary<MonitorViewOptionId, Object> _newSettings;
    }
}
