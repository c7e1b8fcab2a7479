/*
 * Event that carries a partial set of changed reflex decay settings, keyed by option id, under the
 * decay model id. Readers check UpdatedIds or call a getter, and a getter returns null when its
 * key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    public class ReflexDecayViewOptionUpdatedEvent : EventBase<SettingsModelId>
    {
        public ReflexDecayViewOptionUpdatedEvent(Dictionary<ReflexDecayViewOptionId, Object> newSettings)
            : base(ReflexDecayViewOptionModelId.UniqueId)
        {
            _newSettings = newSettings;
        }

        /// <summary>
        /// Returns null when the key is absent. Otherwise the stored value must be a boxed Double
        /// or null, because unboxing a boxed Int32 to Double? throws InvalidCastException.
        /// </summary>
        public Double? GetDeflectionScale()
        {
            Object obj;
            var returnValue = _newSettings.TryGetValue(ReflexDecayViewOptionId.DeflectionScale, out obj);
            if (!returnValue)
                return null;
            return (Double?)obj;
        }

        public Boolean[] GetAlwaysShowFreqencies()
        {
            Object obj;
            if (!_newSettings.TryGetValue(ReflexDecayViewOptionId.AlwaysShowDecayFrequency, out obj))
                return null;
            return (Boolean[])obj;
        }

        public List<ReflexDecayViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        private readonly Dictionary<ReflexDecayViewOptionId, Object> _newSettings;
    }
}
