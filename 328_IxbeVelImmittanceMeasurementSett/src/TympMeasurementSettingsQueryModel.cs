/*
 * Read side of the tymp settings. It applies reset and update events to two TympProbeSettings
 * objects, one for screening and one for diagnostics. It also tracks UseTymp and UseScreening and
 * derives MeasurementType from them through EnumUtil. A reset applies the defaults and forces
 * UseTymp true and UseScreening false. An update applies only the keys it carries, and it
 * recomputes the measurement type only when at least one of the two flags is present. The generic
 * event overload and Reset do nothing.
 */
using System;
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.MeasurementSettings
{
    public sealed class TympMeasurementSettingsQueryModel :
        ITympMeasurementSettings,
        ISettings,
        IExpectsSettingsProvider,
        IQueryModel<IEvent<SettingsModelId>>,
        IQueryModel<TympMeasurementSettingsUpdatedEvent>,
        IQueryModel<TympMeasurementSettingsResetEvent>
    {
        private readonly IMessenger _messenger;
        private TympProbeSettings _diagnosticProbeSettings;
        private TympProbeSettings _screenerProbeSettings;
        private bool _useTymp;
        private bool _useScreening;

        /// <summary>
        /// Probe values keep their type defaults until a reset event fills them. MeasurementType
        /// keeps its default until the first reset or flag update.
        /// </summary>
        public TympMeasurementSettingsQueryModel(IMessenger messenger)
        {
            _messenger = messenger;
            _diagnosticProbeSettings = new TympProbeSettings();
            _screenerProbeSettings = new TympProbeSettings();
        }

        public void Process(IEvent<SettingsModelId> ev)
        {
        }

        /// <summary>
        /// Sends each key to the field it sets and casts its value to that field's type, so a value
        /// of the wrong type throws InvalidCastException. UseTymp and UseScreening are skipped here
        /// because the event handlers read them separately. An unlisted id throws
        /// ArgumentOutOfRangeException. Keys absent from the dictionary leave earlier values
        /// unchanged.
        /// </summary>
        private void SetSettings(Dictionary<TympMeasurementSettingId, object> newSettings)
        {
            foreach (var keyValuePair in newSettings)
            {
                switch (keyValuePair.Key)
                {
                    case TympMeasurementSettingId.SweepSpeedScreener:
                        _screenerProbeSettings.PumpSpeed = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.SweepDirectionScreener:
                        _screenerProbeSettings.SweepDirection = (SweepDirection)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.MinimumPressureScreener:
                        _screenerProbeSettings.MinimumPressure = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.MaximumPressureScreener:
                        _screenerProbeSettings.MaximumPressure = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.SweepSpeedDiagnostic:
                        _diagnosticProbeSettings.PumpSpeed = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.SweepDirectionDiagnostic:
                        _diagnosticProbeSettings.SweepDirection = (SweepDirection)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.MinimumPressureDiagnostic:
                        _diagnosticProbeSettings.MinimumPressure = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.MaximumPressureDiagnostic:
                        _diagnosticProbeSettings.MaximumPressure = (int)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.StopCriteriumDiagnostic:
                        _diagnosticProbeSettings.StopCriterium = (TympMeasurementStopCriteria)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.StopCriteriumScreener:
                        _screenerProbeSettings.StopCriterium = (TympMeasurementStopCriteria)keyValuePair.Value;
                        break;
                    // TympTypeCalculationTymp feeds the screener probe settings, and
                    // TympTypeCalculationDiagnostic feeds the diagnostic ones.
                    case TympMeasurementSettingId.TympTypeCalculationTymp:
                        _screenerProbeSettings.TympTypeCalculationEnabled = (bool)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.TympTypeCalculationDiagnostic:
                        _diagnosticProbeSettings.TympTypeCalculationEnabled = (bool)keyValuePair.Value;
                        break;
                    // SettingsInitialized is not a probe value. It only sets
                    // InitializedFromProvider, which the defaults seed as false.
                    case TympMeasurementSettingId.SettingsInitialized:
                        InitializedFromProvider = (bool)keyValuePair.Value;
                        break;
                    case TympMeasurementSettingId.None:
                        break;
                    case TympMeasurementSettingId.UseTymp:
                        break;
                    case TympMeasurementSettingId.UseScreening:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("SetSettings says: Unknown TympMeasurementSettingId: " + keyValuePair.Key);
                }
            }
        }

        /// <summary>
        /// Example: an event holding only UseScreening = true keeps _useTymp as it was, sets
        /// _useScreening and recomputes MeasurementType. An event holding only pressures leaves
        /// MeasurementType unchanged.
        /// </summary>
        public void Process(TympMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings(ev.NewSettings);
            bool? newUseTymp = ev.GetUseTymp();
            bool modifiedUseTymp = false;
            if (newUseTymp != null)
            {
                _useTymp = newUseTymp.Value;
                modifiedUseTymp = true;
            }
            bool? newUseScreening = ev.GetUseScreening();
            bool modifiedUseScreening = false;
            if (newUseScreening != null)
            {
                _useScreening = newUseScreening.Value;
                modifiedUseScreening = true;
            }

            if (modifiedUseTymp || modifiedUseScreening)
            {
                UpdateMeasurementType();
            }
        }

        /// <summary>
        /// Returns the live object rather than a copy, so anyone holding it sees later events'
        /// changes.
        /// </summary>
        public ITympProbeSettings ScreeningProbeSettings
        {
            get { return _screenerProbeSettings; }
        }

        public ITympProbeSettings DiagnosticProbeSettings
        {
            get { return _diagnosticProbeSettings; }
        }

        /// <summary>
        /// The flags are fixed here rather than read from the event, so a reset ignores any UseTymp
        /// or UseScreening in DefaultValues.
        /// </summary>
        public void Process(TympMeasurementSettingsResetEvent ev)
        {
            SetSettings(ev.DefaultValues);
            _useTymp = true;
            _useScreening = false;
            UpdateMeasurementType();
        }

        public void Reset()
        {
        }

        private void UpdateMeasurementType()
        {
            MeasurementType = EnumUtil.GetMeasurementType(_useTymp, _useScreening);
        }

        public MeasurementType MeasurementType
        {
            get;
            private set;
        }

        public bool InitializedFromProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// MemberwiseClone copies field references, so the clone shares both probe settings objects
        /// and the messenger with this instance. Later events therefore change the probe values
        /// seen through the clone. The flags, MeasurementType and InitializedFromProvider are
        /// copied as they stand.
        /// </summary>
        public ITympMeasurementSettings TypedClone()
        {
            return (ITympMeasurementSettings)MemberwiseClone();
        }
    }
}
