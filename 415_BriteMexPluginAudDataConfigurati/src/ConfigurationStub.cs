/*
 * Implements IConfiguration so that only speech measurement settings work: a caller stores
 * measurement conditions through SetValue, then reads them back through the
 * SpeechMeasurementSettings property. The settings live in one object created with the instance,
 * and SetValue replaces its condition list. Every other interface member throws
 * NotImplementedException, so code given this configuration may touch only SetValue and the speech
 * measurement settings.
 */
using System;
using System.Collections.Generic;

using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public sealed class ConfigurationStub : IConfiguration
    {
        public ConfigurationStub()
        {
        }

        /// <summary>
        /// Created with the instance and never reassigned. SetValue changes its condition list, and
        /// the SpeechMeasurementSettings property hands out this same object.
        /// </summary>
        readonly SpeechMeasurementSettings _speechMs = new SpeechMeasurementSettings();

        /// <summary>
        /// Copies the given conditions, in order, into a new list and assigns it as the condition
        /// list, replacing any list set earlier instead of appending to it. An empty input gives an
        /// empty condition list. After two calls only the second call's conditions remain. A null
        /// argument fails in the foreach before the assignment, so the earlier list stays in place.
        /// </summary>
        public void SetValue(List<PersistedMeasCond> persistedMeasConds)
        {
            // Because a fresh list is built on each call, the settings don't share the caller's
            // List, and items the caller later adds to or removes from persistedMeasConds don't
            // reach the settings.
            var listConds = new VarList<PersistedMeasCond>();
            foreach (var measCond in persistedMeasConds)
                listConds.Add(measCond);
            _speechMs.SpeechMeasConds.MeasConds = listConds;
        }

        #region IConfiguration Members

        /// <summary>
        /// Throws on every call, as every other member below does, except
        /// SpeechMeasurementSettings.
        /// </summary>
        public void InvalidatePropertyCache()
        {
            throw new NotImplementedException();
        }

        public IGeneralViewOptions GeneralViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public ISpeechViewOptions SpeechViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IToneViewOptions ToneViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public ILipReadViewOptions LipReadViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IAmtasViewOptions AmtasViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IBekesyViewOptions BekesyViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IPediatricViewOptions PediatricViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public ILoudnessScalingViewOptions LoudnessScalingViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IANLViewOptions ANLViewOptions
        {
            get { throw new NotImplementedException(); }
        }

        public IGeneralMeasurementSettings GeneralMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The only working member of the interface. Each call returns the same settings object,
        /// holding whatever conditions the last SetValue stored.
        /// </summary>
        public ISpeechMeasurementSettings SpeechMeasurementSettings
        {
            get { return _speechMs; }
        }

        public IToneMeasurementSettings ToneMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public ISISIMeasurementSettings SISIMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IABLBMeasurementSettings ABLBMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IMLDMeasurementSettings MLDMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IDLIMeasurementSettings DLIMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IQuickSINMeasurementSettings QuickSINMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public ILipReadMeasurementSettings LipReadMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IAmtasMeasurementSettings AmtasMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IBekesyMeasurementSettings BekesyMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public ITinnitusMeasurementSettings TinnitusMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IPediatricMeasurementSettings PediatricMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public ILoudnessScalingMeasurementSettings LoudnessScalingMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IANLMeasurementSettings ANLMeasurementSettings
        {
            get { throw new NotImplementedException(); }
        }

        public IPluginConfiguration PluginConfiguration
        {
            get { throw new NotImplementedException(); }
        }

        public IRuntimeState RuntimeState
        {
            get { throw new NotImplementedException(); }
        }

        public bool PlaceStimulusToLeft
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Throws for any transducer value, so no availability check can run against this
        /// configuration.
        /// </summary>
        public bool IsTransducerAvailable(Transducers transducer)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
