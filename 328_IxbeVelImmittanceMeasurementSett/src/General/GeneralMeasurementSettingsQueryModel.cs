/*
 * Holds the current general measurement settings as read-only properties and updates them from the
 * stream's events. Reset and updated events both go through SetSettings, which applies each
 * dictionary entry by id. An event therefore changes only the settings it contains and leaves the
 * rest as they were. Other events on the stream are accepted and ignored.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;

namespace IxbeVel.Immittance.MeasurementSettings.General
{
    public sealed class GeneralMeasurementSettingsQueryModel :
      IQueryModel<GeneralMeasurementSettingsUpdatedEvent>,
      IQueryModel<GeneralMeasurementSettingsResetEvent>,
      IQueryModel<IEvent<SettingsModelId>>,
      IGeneralMeasurementSettings,
      ISettings
    {
        /// <summary>
        /// Fixed at seven entries; it is filled in place and never reallocated.
        /// </summary>
        private readonly ReflexSignalType[] _stimulusPresentationOrder = new ReflexSignalType[7];

        public GeneralMeasurementSettingsQueryModel()
        {
            // Ear starts as Both before any event is processed, and the other properties start at
            // their type defaults.
            Ear = Ear.Both; //initialvalue
        }

        // IQueryModel<GeneralMeasurementSettingsUpdatedEvent>

        public void Process(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings(ev.NewSettings);
        }

        private void SetSettings(Dictionary<GeneralMeasurementSettingId, object> newSettings)
        {
            foreach (var item in newSettings)
            {
                var id = item.Key;
                // Each value is cast directly, so a value of the wrong type throws
                // InvalidCastException; ids with no case are skipped.
                switch (id)
                {
                    case GeneralMeasurementSettingId.NoSetting:
                        // The validator returns null for NoSetting, which keeps it out of updated
                        // events built from validated settings.
                        throw new InvalidOperationException("I can't handle this Id: " + item.Key);
                    case GeneralMeasurementSettingId.Ear: Ear = (Ear)item.Value; break;
                    case GeneralMeasurementSettingId.ProbeToneFrequency: ProbeToneFrequency = (int)item.Value; break;
                    case GeneralMeasurementSettingId.PressureOffset: PressureOffset = (double)item.Value; break;
                    case GeneralMeasurementSettingId.StimulusPresentationOrder: SetStimulusPresentationOrder((ReflexSignalType[])item.Value); break;
                    case GeneralMeasurementSettingId.AutoSequence:
                        {
                            var val = (IGeneralAutoSequence)item.Value;
                            IncludeTympInAutoSequence = val.IncludeTymp;
                            IncludeThresholdInAutoSequence = val.IncludeThreshold;
                            IncludeDecayInAutoSequence = val.IncludeDecay;
                        }
                        break;
                    case GeneralMeasurementSettingId.StartSequenceFromShoulderBox:
                        StartSequenceFromShoulderBox = (bool)item.Value;
                        break;
                }
            }
        }

        // IGeneralMeasurementSettings

        public Ear Ear { get; private set; }

        public int ProbeToneFrequency { get; private set; }

        public bool IncludeTympInAutoSequence { get; private set; }

        public bool IncludeThresholdInAutoSequence { get; private set; }

        public bool IncludeDecayInAutoSequence { get; private set; }

        public double PressureOffset { get; private set; }

        public ReflexSignalType[] StimulusPresentationOrder
        {
            get
            {
                // A clone is returned so callers cannot alter the stored order through the array
                // they receive.
                return (ReflexSignalType[])_stimulusPresentationOrder.Clone();
            }
        }

        public bool StartSequenceFromShoulderBox
        {
            get;
            set;
        }

        private void SetStimulusPresentationOrder(ReflexSignalType[] newOrder)
        {
            // Copies exactly indexes 0 to 6, so newOrder needs at least seven entries or the loop
            // throws IndexOutOfRangeException; extra entries are ignored.
            for (int index = 0; index <= 6; index++)
            {
                _stimulusPresentationOrder[index] = newOrder[index];
            }
        }

        // IQueryModel<IEvent<SettingsModelId>>

        public void Process(IEvent<SettingsModelId> ev) {}

        public void Process(GeneralMeasurementSettingsResetEvent ev)
        {
            SetSettings(ev.DefaultValues);
        }

        public void Reset()
        {
            throw new System.NotImplementedException("GeneralMeasurementSettingsQueryModel.Reset()");
        }
    }
}
