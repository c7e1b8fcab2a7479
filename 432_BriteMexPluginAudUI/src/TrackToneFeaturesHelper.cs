using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Reports to the feature tracking (TrackingAnalyst) which tone view options the user changes
    /// (ToneProcess): the options are noted when tracking starts, and each later change is tracked
    /// as "AudToneView.Option.Value".
    /// </summary>
    internal sealed class TrackToneFeaturesHelper
    {
        private static readonly KeyValuePair<string, Func<IToneViewOptions, object>>[] Features =
        {
            Feature("Legend", o => o.Legend),
            Feature("MaskingAssistant", o => o.MaskingAssistant),
            Feature("InterOctaveAssistant", o => o.InterOctaveAssistant),
            Feature("SplitView", o => o.SplitView),
            Feature("ShowMaskingLevel", o => o.ShowMaskingLevel),
            Feature("ShowOverlays", o => o.ShowOverlays),
            Feature("ShowReliability", o => o.ShowReliability),
            Feature("ShowCptAma", o => o.ShowCptAma),
            Feature("ShowTimer", o => o.ShowTimer),
            Feature("ShowAudMethod", o => o.ShowAudMethod),
            Feature("ShowCompare", o => o.ShowCompare),
            Feature("FrequencyRange", o => o.FrequencyRange),
            Feature("ShowPTA_SII", o => o.ShowPTA_SII),
            Feature("MaskingTablePlacement", o => o.MaskingTablePlacement),
        };

        /// <summary>
        /// The option values last seen; null until tracking has started in this session.
        /// </summary>
        private Dictionary<string, object> _lastValues;

        private static KeyValuePair<string, Func<IToneViewOptions, object>> Feature(string name, Func<IToneViewOptions, object> read)
        {
            return new KeyValuePair<string, Func<IToneViewOptions, object>>(name, read);
        }

        /// <summary>
        /// A new session tracks from its own start.
        /// </summary>
        public void NewSession()
        {
            _lastValues = null;
        }

        /// <summary>
        /// Notes the options as they are, before the user changes anything.
        /// </summary>
        public void StartTracking(IToneViewOptions options)
        {
            _lastValues = new Dictionary<string, object>();
            foreach (var feature in Features)
            {
                _lastValues[feature.Key] = feature.Value(options);
            }
        }

        /// <summary>
        /// Tracks each option that has changed since it was last noted.
        /// </summary>
        public void Track(IToneViewOptions options)
        {
            if (_lastValues == null)
            {
                return;
            }
            foreach (var feature in Features)
            {
                object value = feature.Value(options);
                if (!Equals(value, _lastValues[feature.Key]))
                {
                    TrackingAnalyst.Instance.TrackFeature(string.Format("AudToneView.{0}.{1}", feature.Key, value));
                    _lastValues[feature.Key] = value;
                }
            }
        }
    }
}
