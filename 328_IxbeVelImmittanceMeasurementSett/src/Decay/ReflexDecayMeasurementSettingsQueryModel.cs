/*
 * Holds the current reflex decay settings as properties that only event processing can change.
 * Update and reset events both go through SetSettings, which applies only the keys present in the
 * event's dictionary. The automatic sequence's signal types are kept sorted against a two-element
 * presentation order, and they are sorted again whenever either one changes. The generic IEvent
 * overload throws, and Reset does nothing.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.MeasurementSettings.Decay
{
    public class ReflexDecayMeasurementSettingsQueryModel : IReflexDecayMeasurementSettings,
        IQueryModel<IEvent<SettingsModelId>>, 
        IQueryModel<ReflexDecayMeasurementSettingsUpdatedEvent>,
        IQueryModel<ReflexDecayMeasurementSettingsResetEvent>
    {
        readonly IMessenger _messenger;

        #region members

        public double PreTime { get; private set; }
        public double StimTime { get; private set; }
        public double ManualStimulusLevel { get; private set; }
        public DbStepSize StimulusIncrementLevel { get; private set; }
        public double PostTime { get; private set; }
        public double PauseTime { get; private set; }
        public StimulusOutput ManualStimulusOutput { get; private set; }
        public ReflexSignalType ManualSignalType { get; private set; }
        public int MaxAllowedStimulusLevel { get; private set; }
        public bool PumpDuringStimulus { get; private set; }
        public double DecayLevelRoof { get; private set; }

        /// <summary>
        /// Manual mode yields a new one-element array holding ManualSignalType. Sequence mode
        /// returns the stored array itself, which stays null until a SequenceSignalTypes setting
        /// has been applied.
        /// </summary>
        public ReflexSignalType[] GetSignalTypesRd(bool isSequence)
        {
            if (!isSequence)
            {
                return new ReflexSignalType[1] {ManualSignalType};
            }
            return _sequenceSignalTypes;
        }

        void SetSequence(IEnumerable<ReflexSignalType> unsortedSignalTypes)
        {
            var presentationOrder = _sequencePresentationOrder;
            // The signal types are ordered by LinqUtil.Sort against the current presentation
            // order.
            _sequenceSignalTypes = LinqUtil.Sort(unsortedSignalTypes, presentationOrder);
        }

        void SetSequence(ReflexDecayAutoStimulus rdAutoStimulus)
        {
            SetSequence(rdAutoStimulus.SignalTypes);
        }

        void SetSequencePresentationOrder(ReflexSignalType[] newOrder)
        {
            _sequencePresentationOrder[0] = newOrder[0];
            _sequencePresentationOrder[1] = newOrder[1];
            // The existing signal types are sorted again so the new order takes effect at once.
            SetSequence(_sequenceSignalTypes);
        }

        ReflexSignalType[] _sequenceSignalTypes;
        /// <summary>
        /// A fixed two-slot array whose elements are overwritten in place, never replaced.
        /// </summary>
        readonly ReflexSignalType[] _sequencePresentationOrder = new ReflexSignalType[2];

        public ReflexSignalType[] DecayOrderInAutoSequence
        {
            // A clone is returned, so callers cannot change the stored order.
            get { return (ReflexSignalType[]) _sequencePresentationOrder.Clone(); }
        }
        public bool IncludeIpsiDecayInAutoSequence { get; private set; }
        public bool IncludeContraDecayInAutoSequence { get; private set; }
        public bool InitializedFromProvider { get; private set; }


        #endregion

        public ReflexDecayMeasurementSettingsQueryModel(IMessenger messenger)
        {
            _messenger = messenger;
        }

        #region IQueryModel
        public void Process(IEvent<SettingsModelId> ev)
        {
            throw new NotImplementedException();
        }

        public void Reset()
        {
        }

        public void Process(ReflexDecayMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings(ev.NewSettings);
        }

        public void Process(ReflexDecayMeasurementSettingsResetEvent ev)
        {
            SetSettings(ev.DefaultValues);
        }

        /// <summary>
        /// Each value is unboxed with an exact cast, so it must be boxed as that exact type. For
        /// example, an int under PreTime throws InvalidCastException. The order of
        /// SequenceSignalTypes and SequencePresentationOrder within one dictionary does not change
        /// the result, because setting either one sorts again against the current order.
        /// </summary>
        void SetSettings(Dictionary<ReflexDecayMeasurementSettingId, object> newSettings)
        {
            foreach (var item in newSettings)
            {
                switch (item.Key)
                {
                    case ReflexDecayMeasurementSettingId.PreTime:
                        PreTime = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.StimTime:
                        StimTime = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.PostTime:
                        PostTime = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.PauseTime:
                        PauseTime = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.ManualSignalType:
                        ManualSignalType = (ReflexSignalType) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.ManualStimulusLevel:
                        ManualStimulusLevel = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.StimulusIncrementLevel:
                        StimulusIncrementLevel = (DbStepSize) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.ManualStimulusOutput:
                        ManualStimulusOutput = (StimulusOutput) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.DecayLevelRoof:
                        DecayLevelRoof = (double) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.SequenceSignalTypes:
                        // Only the SignalTypes of the ReflexDecayAutoStimulus are kept.
                        SetSequence((ReflexDecayAutoStimulus) item.Value);
                        break;
                    case ReflexDecayMeasurementSettingId.SequencePresentationOrder:
                        SetSequencePresentationOrder((ReflexSignalType[]) item.Value);
                        break;
                    case ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence:
                        IncludeIpsiDecayInAutoSequence = (bool) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence:
                        IncludeContraDecayInAutoSequence = (bool) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.MaxAllowedStimulusLevel:
                        // Unboxed as int, matching the int value the settings model adds.
                        MaxAllowedStimulusLevel = (int) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.PumpDuringStimulus:
                        PumpDuringStimulus = (bool) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.InitializedFromProvider:
                        InitializedFromProvider = (bool) item.Value;
                        break;
                    case ReflexDecayMeasurementSettingId.NotAssigned:
                    default:
                        // NotAssigned or an unknown id throws after any earlier keys in the same
                        // dictionary have already been applied.
                        throw new ArgumentOutOfRangeException("Unexpected Measuremement Setting Id: " + item.Key);
                }
            }
        }
        #endregion
    }
}
