using System;
using BriteMex.Data.Audiogram.Aud200_5;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The tone measurement options. Those available to a user to change.
    /// </summary>
    public interface IToneMeasurementSettings : IBaseMeasurementOptions, ICloneable
    {
        /// <summary>
        /// Updates the options enabled according to the license for the tone audiometry plugin
        /// </summary>
        void UpdateLicense();

        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>
        /// <value>
        /// The type of the measurement.
        /// </value>
        ToneMeasurementType MeasurementType { get; set; }
        /// <summary>
        /// Gets the frequency shift.
        /// </summary>
        /// <value>
        /// The frequency shift.
        /// </value>
        IFrequencyShift FrequencyShift { get; }
        /// <summary>
        /// Gets or sets a value indicating whether [pulsed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [pulsed]; otherwise, <c>false</c>.
        /// </value>
        bool Pulsed { get; set; }
        /// <summary>
        /// Gets or sets the duration of the stimulus.
        /// </summary>
        /// <value>
        /// The duration of the stimulus.
        /// </value>
        StimulusDurationEnum StimulusDuration { get; set; }
        /// <summary>
        /// Gets or sets the aided condition.
        /// </summary>
        /// <value>
        /// The aided condition.
        /// </value>
        AidedCondition AidedCondition { get; set; }
        /// <summary>
        /// Gets or sets the type of the masking noise.
        /// </summary>
        /// <value>
        /// The type of the masking noise.
        /// </value>
        MaskingNoiseType MaskingNoiseType { get; set; }
        /// <summary>
        /// Gets the channel 1.
        /// </summary>
        /// <value>
        /// The channel1.
        /// </value>
        ITMChannel Channel1 { get; }
        /// <summary>
        /// Gets the channel 2.
        /// </summary>
        /// <value>
        /// The channel2.
        /// </value>
        ITMChannel Channel2 { get; }

        /// <summary>
        /// When true, a masked threshold is kept apart from the unmasked one at the same point
        /// instead of replacing it; code reading stored results must then expect both.
        /// </summary>
        bool StoreSeparateMaskedAndUnmaskedThresholds { get; set; }


        /// <summary>
        /// Selects which conversion is applied to ERA results; the enum's own values define the
        /// choices.
        /// </summary>
        ERAConversionSelection ERAConversionSelection { get; set; }

        /// <summary>
        /// Read when the tested ear changes; when true, the tone is reset to 1000 Hz at 20 dB
        /// rather than keeping the previous ear's frequency and level.
        /// </summary>
        bool GoTo1000Hz20dBonEarChange { get; set; }
        /// <summary>
        /// When true, storing a threshold switches masking off, so the next point starts unmasked.
        /// </summary>
        bool TurnMaskingOffOnStore { get; set; }
        /// <summary>
        /// Selects the five-up, ten-down level stepping instead of the default step rule.
        /// </summary>
        bool FiveUpTenDown { get; set; }
    }
}
