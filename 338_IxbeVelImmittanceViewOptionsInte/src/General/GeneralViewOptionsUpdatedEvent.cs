/*
 * Event reporting which general settings changed; it is read through UpdatedIds or through the
 * typed getters. The dictionary is held by reference and must not be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    public sealed class GeneralViewOptionsUpdatedEvent : EventBase<SettingsModelId>
    {
        public GeneralViewOptionsUpdatedEvent(Dictionary<GeneralViewOptionId, Object> newSettings) 
            : base(GeneralViewOptionModelId.UniqueId)
        {
            _newSettings = newSettings;
        }

        public List<GeneralViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        /// <summary>
        /// Returns null when the unit key is absent or is stored as null. A value of any other
        /// boxed type makes the cast throw InvalidCastException.
        /// </summary>
        public AdmittanceUnit? GetUnit()
        {
            Object obj;
            if (!_newSettings.TryGetValue(GeneralViewOptionId.Unit, out obj))
                return null;
            return (AdmittanceUnit?) obj;
        }

        private readonly Dictionary<GeneralViewOptionId, Object> _newSettings;
    }
}
