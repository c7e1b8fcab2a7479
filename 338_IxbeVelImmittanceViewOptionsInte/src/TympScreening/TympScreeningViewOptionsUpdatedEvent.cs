/*
 * Event carrying the changed tymp screening settings, keyed by option id, plus an optional
 * selection argument. Consumers call UpdatedIds to see which keys were sent, then the matching
 * getter for each value. Every getter returns null when its key is absent. The nullable getters
 * also return null for a stored null, so UpdatedIds is the only way to tell those two cases apart.
 * The Tymp alias shortens names from the tymp interface namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Tymp = IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    /// <summary>
    /// The base name is written in full, so it resolves to the immittance EventBase whatever else
    /// is imported.
    /// </summary>
    public sealed class TympScreeningViewOptionsUpdatedEvent : IxbeVel.Immittance.Interface.EventBase<SettingsModelId>
    {
        /// <summary>
        /// The dictionary is stored by reference and must not be null, since every getter reads it.
        /// selectionArgs may be left out.
        /// </summary>
        public TympScreeningViewOptionsUpdatedEvent(Dictionary<TympScreeningViewOptionId, Object> newSettings, TympSelectionArgs? selectionArgs = null ) 
            : base(TympScreeningViewOptionsModelId.UniqueId)
        {
            _newSettings = newSettings;
            TympSelectionArgs = selectionArgs;
        }

        /// <summary>
        /// Each nullable getter unboxes the stored object, so that object must hold exactly the
        /// expected type or null. For example, a boxed Int32 stored in place of a Boolean throws
        /// InvalidCastException.
        /// </summary>
        public Boolean? GetShowNormArea()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.ShowNormArea, out obj))
                return null;
            return (Boolean?) obj;
        }

        public BaselineCompensation? GetBaselineCompensation()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.BaselineCompensation, out obj))
                return null;
            return (BaselineCompensation?) obj;
        }

        public BaselineReference? GetBaselineReference()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.BaselineReference, out obj))
                return null;
            return (BaselineReference?) obj;
        }

        public Tymp.TympCurvePresentation? GetTympCurvePresentation()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.TympCurvePresentation, out obj))
                return null;
            return (Tymp.TympCurvePresentation?) obj;
        }

        public Tymp.VerticalTympScale? GetVerticalTympScaleBaselined()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.VerticalTympScaleBaselined, out obj))
                return null;
            return (Tymp.VerticalTympScale?) obj;
        }

        public Tymp.VerticalTympScale? GetVerticalTympScaleNotBaselined()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.VerticalTympScaleNotBaselined, out obj))
                return null;
            return (Tymp.VerticalTympScale?) obj;
        }

        public Boolean? GetUseAutoScale()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.AutoScale, out obj))
                return null;
            return (Boolean?)obj;
        }

        /// <summary>
        /// Reads the entry stored under the PressureScale key and returns it as a Boolean.
        /// </summary>
        public Boolean? GetUseDefaultPressureScale()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.PressureScale, out obj))
                return null;
            return (Boolean?)obj;
        }

        /// <summary>
        /// Reads the entry stored under the Gradient key.
        /// </summary>
        public Boolean? GetUseTympanicWidth()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.Gradient, out obj))
                return null;
            return (Boolean?)obj;
        }


        public Boolean? GetUseBinauralView()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.UseBinauralView, out obj))
                return null;
            return (Boolean?)obj;
        }


        /// <summary>
        /// The overlay type is returned without Nullable, so the cast is a reference conversion. A
        /// null passes through unchanged, and an object of another type throws.
        /// </summary>
        public Tymp.TympNormDataOverlay GetNormArea226()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.NormArea226, out obj))
                return null;
            return (Tymp.TympNormDataOverlay)obj;
        }

        public Tymp.TympNormDataOverlay GetNormArea678()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.NormArea678, out obj))
                return null;
            return (Tymp.TympNormDataOverlay)obj;
        }

        public Tymp.TympNormDataOverlay GetNormArea800()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.NormArea800, out obj))
                return null;
            return (Tymp.TympNormDataOverlay)obj;
        }

        public Tymp.TympNormDataOverlay GetNormArea1000()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.NormArea1000, out obj))
                return null;
            return (Tymp.TympNormDataOverlay)obj;
        }

        /// <summary>
        /// The stored object must be a Boolean array or null, since the cast does not convert other
        /// collections.
        /// </summary>
        public Boolean[] GetAlwaysShowFreqencies()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.AlwaysShowScreeningFrequency, out obj))
                return null;
            return (Boolean[]) obj;
        }

        /// <summary>
        /// Unboxes the value to the selection state struct; a stored null also yields null.
        /// </summary>
        public TympMeasurementSelectionState? GetTympMeasurementSelectionState()
        {
            Object obj;
            if (!_newSettings.TryGetValue(TympScreeningViewOptionId.TympMeasurementSelectionState, out obj))
                return null;
            return (TympMeasurementSelectionState?) obj;
        }

        /// <summary>
        /// Returns a new list of the keys on each call. Its order follows the dictionary's
        /// enumeration, not a sorted key order.
        /// </summary>
        public List<TympScreeningViewOptionId> UpdatedIds
        {
            get { return _newSettings.Keys.ToList(); }
        }

        /// <summary>
        /// Null when the constructor received no selection argument.
        /// </summary>
        public TympSelectionArgs? TympSelectionArgs { get; private set; }

        private readonly Dictionary<TympScreeningViewOptionId, Object> _newSettings;
    }
}
