/*
 * Event carrying the changed reflex threshold settings under the threshold model id. Each getter
 * returns null for an absent key and casts the stored object otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    public class ReflexThresholdViewOptionUpdatedEvent : EventBase<SettingsModelId>
    {
        public ReflexThresholdViewOptionUpdatedEvent(Dictionary<ReflexThresholdViewOptionId, Object> newSettings) 
            : base(ReflexThresholdViewOptionModelId.UniqueId)
        {
            _newSettings = newSettings;
        }

        /// <summary>
        /// The stored value must be a Boolean array or null; any other object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public Boolean[] GetAlwaysShowFreqencies()
        {
            Object obj;
            if (!_newSettings.TryGetValue(ReflexThresholdViewOptionId.AlwaysShowThresholdFrequency, out obj))
                return null;
            return (Boolean[])obj;
        }

        public Double? GetDeflectionScale()
        {
            Object obj;
            var returnValue = _newSettings.TryGetValue(ReflexThresholdViewOptionId.DeflectionScale, out obj);
            if (!returnValue)
                return null;
            return (Double?)obj;
        }

        /// <summary>
        /// Builds a new list from the keys on each call, so changing that list leaves the event
        /// unchanged.
        /// </summary>
        public List<ReflexThresholdViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        private readonly Dictionary<ReflexThresholdViewOptionId, Object> _newSettings;
    }
}
