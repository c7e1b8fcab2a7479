/*
 * Read side of the reflex latency settings, changed only by applying reset and update events whose
 * dictionaries are written key by key into its properties. Only ManualSignalType,
 * ManualStimulusOutput, ManualStimulusLevel and MaximumAllowedStimulusLevel are set from events;
 * None is skipped and any other key throws. PreTime, StimTime, PostTime, PauseTime and
 * StimulusIncrementLevel are never assigned in this class and keep their default values.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Latency
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    [ExcludeFromCodeCoverage]
    public class ReflexLatencyMeasurementSettingsQueryModel 
        : IReflexLatencyMeasurementSettings,
        IQueryModel<IEvent<SettingsModelId>>,
        IQueryModel<ReflexLatencyMeasurementSettingsUpdatedEvent>,
        IQueryModel<ReflexLatencyMeasurementSettingsResetEvent>
    {
        public ReflexLatencyMeasurementSettingsQueryModel() 
        {
        }

        /// <summary>
        /// Does nothing; state changes only through the Process overloads.
        /// </summary>
        public void Reset()
        {
        }

        public double PreTime { get; private set; }
        public double StimTime { get; private set; }
        public double PostTime { get; private set; }
        public double PauseTime { get; private set; }      
        /// <summary>
        /// Unlike the other properties its setter is public, so it can also change outside the
        /// event flow.
        /// </summary>
        public ReflexSignalType ManualSignalType { get; set; }
        public int MaxAllowedStimulusLevel { get; private set; }
        public StimulusOutput ManualStimulusOutput { get; private set; }
        [ExcludeFromCodeCoverage]
        public void Process(IEvent<SettingsModelId> ev)
        {
            throw new NotImplementedException();
        }

        public void Process(ReflexLatencyMeasurementSettingsUpdatedEvent ev)
        {
            this.SetSettings(ev.NewSettings);
        }

        public void Process(ReflexLatencyMeasurementSettingsResetEvent ev)
        {
            this.SetSettings(ev.DefaultValues);
        }

        /// <summary>
        /// Values are unboxed to the exact property type, so ManualStimulusLevel must arrive as a
        /// boxed double and MaximumAllowedStimulusLevel as a boxed int. Keys are applied in
        /// enumeration order, so an unknown key throws only after the keys before it have already
        /// been applied.
        /// </summary>
        private void SetSettings(Dictionary<ReflexLatencyMeasurementSettingId, object> newSettings)
        {
            foreach (var item in newSettings)
            {
                switch (item.Key)
                {
                    case ReflexLatencyMeasurementSettingId.None:
                        break;
                    case ReflexLatencyMeasurementSettingId.ManualSignalType:
                        ManualSignalType = (ReflexSignalType)item.Value;
                        break;
                    case ReflexLatencyMeasurementSettingId.ManualStimulusOutput:
                        ManualStimulusOutput = (StimulusOutput)item.Value;
                        break;
                    case ReflexLatencyMeasurementSettingId.ManualStimulusLevel:
                        ManualStimulusLevel = (double)item.Value;
                        break;
                    case ReflexLatencyMeasurementSettingId.MaximumAllowedStimulusLevel:
                        MaxAllowedStimulusLevel = (int)item.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Unexpected Measuremement Setting Id: " + item.Key);
                }
            }
        }

        public DbStepSize StimulusIncrementLevel { get; private set; }
        public double ManualStimulusLevel { get; private set; }
    }
}
