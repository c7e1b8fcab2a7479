/*
 * Holds the current manual tympanometry settings as read-only properties and updates them from the
 * updated and reset events delivered to it. Both event kinds go through one SetSettings, so an
 * event carrying only some ids leaves the other properties as they were. TypedClone gives readers
 * a snapshot that later events do not change.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.ManualTymp
{
    public sealed class ManualTympMeasurementSettingsQueryModel : IManualTympMeasurementSettings,
        IQueryModel<IEvent<SettingsModelId>>, IQueryModel<ManualTympMeasurementSettingsUpdatedEvent>, IQueryModel<ManualTympMeasurementSettingsResetEvent>
    {
        private readonly IMessenger _messenger;

        public ManualTympMeasurementSettingsQueryModel(IMessenger messenger)
        {
            _messenger = messenger;
        }

        public bool ResetPressure { get; private set; }

        public int MinimumPressure { get; private set; }

        public int MaximumPressure { get; private set; }

        public int DesiredManualTympPressure { get; private set; }

        /// <summary>
        /// Only the typed overloads apply settings; an event arriving through the base interface
        /// throws NotSupportedException.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void Process(IEvent<SettingsModelId> ev)
        {
            throw new NotSupportedException();
        }

        public void Reset()
        {
            //Nothing to do here
        }

        public void Process(ManualTympMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings(ev.NewSettings);
        }

        public void Process(ManualTympMeasurementSettingsResetEvent ev)
        {
            SetSettings(ev.DefaultValues);
        }

        /// <summary>
        /// Values are unboxed by id, so a value of the wrong boxed type throws
        /// InvalidCastException, for example a long under MinimumPressure. None is skipped and any
        /// unlisted id throws ArgumentOutOfRangeException; entries applied before the failing one
        /// keep their new values.
        /// </summary>
        private void SetSettings(Dictionary<ManualTympMeasurementSettingId, object> newSettings)
        {
            foreach (var setting in newSettings)
            {
                switch (setting.Key)
                {
                    case ManualTympMeasurementSettingId.DesiredManualTympPressure:
                        DesiredManualTympPressure = (int)setting.Value;
                        break;
                    case ManualTympMeasurementSettingId.ResetPressure:
                        ResetPressure = (bool)setting.Value;
                        break;
                    case ManualTympMeasurementSettingId.MinimumPressure:
                        MinimumPressure = (int)setting.Value;
                        break;
                    case ManualTympMeasurementSettingId.MaximumPressure:
                        MaximumPressure = (int)setting.Value;
                        break;
                    case ManualTympMeasurementSettingId.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException($"SetSettings says: Unknown ManualTympMeasurementSettingId: {setting.Key}");
                }
            }
        }

        /// <summary>
        /// MemberwiseClone copies the four property values into a separate object; the messenger
        /// reference is shared with the clone.
        /// </summary>
        public IManualTympMeasurementSettings TypedClone()
        {
            return (IManualTympMeasurementSettings)this.MemberwiseClone();
        }
    }
}
