/*
 * Supplies one number from the current tone audiogram to a report data field. Initialize reads the
 * ear, transducer, level type and frequency from the element settings. Value then searches the
 * current audiogram on every read. ValueChanged tells the report to read again, either when the
 * selected tone data model changes or when the settings are updated.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Audiometry.TonePresentation.DataFields.MeasurementDataField
{
    /// <summary>
    /// The "Audiogram values" data field: one level of the current tone audiogram.
    /// </summary>
    public interface IMeasurementDataFieldValue : IDataFieldValue, IDependency
    {
    }

    /// <summary>
    /// The level of the current tone audiogram at the chosen frequency, for the chosen ear,
    /// transducer and measurement type (the settings MeasurementDataFieldDefinitionProvider
    /// registers). The masking level is the masking of the threshold point. Without an audiogram
    /// or a point at that frequency the field is empty.
    /// </summary>
    [RegisterType(typeof(IMeasurementDataFieldValue))]
    public class MeasurementDataFieldValue : IMeasurementDataFieldValue
    {
        /// <summary>
        /// The measurement types the level type editor offers (stored by name).
        /// </summary>
        public enum MeasurementLevelType
        {
            /// <summary>
            /// These members are parsed by name from the settings, so renaming one breaks settings
            /// already stored.
            /// </summary>
            Threshold,
            MCL,
            UCL,
            MaskingLevel
        }

        private readonly ICurrentToneController _controller;
        private readonly ViewModelUpdater _viewModelUpdater;
        private Ears _ear;
        private TransducerType _transducer;
        private MeasurementLevelType _levelType;
        /// <summary>
        /// NaN when the setting is absent; NaN never compares equal, so Value then always returns
        /// the empty string.
        /// </summary>
        private double _frequency;

        public event EventHandler ValueChanged;

        public MeasurementDataFieldValue(ICurrentToneController controller, IGUIMessenger messenger)
        {
            _controller = controller;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Any event on the selected ToneId data model raises ValueChanged. The event carries
            // no details, so the receiver has to read Value again.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<ToneId>(ev => ValueChanged?.Invoke(this, EventArgs.Empty), _controller);
        }

        /// <summary>
        /// Shows the enum member's name, for example MaskingLevel, not a localized text.
        /// </summary>
        public string DisplayName => _levelType.ToString();

        public object Value
        {
            get
            {
                var tone = _controller.CurrentAudiogram?.Audiogram;
                if (tone == null)
                {
                    return string.Empty;
                }

                LevelType levelType = _levelType == MeasurementLevelType.MCL ? LevelType.MCL
                    : _levelType == MeasurementLevelType.UCL ? LevelType.UCL
                    : LevelType.Threshold;

                // Frequencies are compared by exact double equality. When several tests fit, the
                // first matching point of the first matching test wins.
                var point = tone.Tests
                    .Where(t => t.Conditions != null
                                && t.Conditions.TargetEar == _ear
                                && t.Conditions.TransducerType == _transducer
                                && t.Conditions.LevelType == levelType)
                    .SelectMany(t => t.Points)
                    .FirstOrDefault(p => p.Frequency == _frequency);
                if (point == null)
                {
                    return string.Empty;
                }

                var intensity = _levelType == MeasurementLevelType.MaskingLevel ? point.Masking : point.Intensity;
                // A missing or NaN level gives an empty string rather than NaN, so the result is
                // always either a double or an empty string.
                if (intensity == null || double.IsNaN(intensity.Level))
                {
                    return string.Empty;
                }
                return intensity.Level;
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // When a value is missing or unrecognised, TryParse fails and leaves the field at its
            // enum's default, for example Threshold for the level type, with no error.
            Enum.TryParse(settings.GetStringSetting(MeasurementDataFieldDefinitionProvider.EARSTATE_SETTING_KEY), out _ear);
            Enum.TryParse(settings.GetStringSetting(MeasurementDataFieldDefinitionProvider.TRANSDUCERTYPE_SETTING_KEY), out _transducer);
            Enum.TryParse(settings.GetStringSetting(MeasurementDataFieldDefinitionProvider.LEVELTYPE_SETTING_KEY), out _levelType);
            _frequency = settings.GetDoubleSetting(MeasurementDataFieldDefinitionProvider.FREQUENCY_SETTING_KEY) ?? double.NaN;
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            Initialize(settings);
            // Raised only after the new settings are read, so listeners reading Value see the
            // updated result.
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
