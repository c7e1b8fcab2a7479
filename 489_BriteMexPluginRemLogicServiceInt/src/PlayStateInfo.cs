/*
 * Carries one play-state change as an immutable value: the constructor sets everything and all
 * setters are private. The derived properties read through the button configuration and the
 * measurement properties. When either of these is null, the properties fall back to fixed values,
 * so readers never need a null check on them.
 */
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.SoundUtility;
using static BriteMex.Plugin.Rem.Types;
using SignalType = IxbeVel.MediaConfiguration.SignalType;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// A play-state change of the player control with the button, ear and settings it was played with
    /// (the PlayStateChanged event's data; the service interface measures and saves from it).
    /// </summary>
    public class PlayStateInfo
    {
        /// <summary>
        /// May be null. It is read only through RouteMeasurementToBothEars and FittingMode.
        /// </summary>
        private readonly MeasurementProperties measurementProperties;

        /// <summary>
        /// No argument is checked. A null button configuration or null measurement properties is
        /// accepted and handled by the fallbacks below.
        /// </summary>
        public PlayStateInfo(PlayState playState, bool saveMeasurement, bool lastInSequence, IButtonConfig buttonConfig, EarStates earStates,
            AppliedReurType appliedOeg, AppliedRecdType appliedRecd, MeasurementProperties measurementProperties)
        {
            PlayState = playState;
            SaveMeasurement = saveMeasurement;
            LastInSequence = lastInSequence;
            ButtonConfig = buttonConfig;
            EarStates = earStates;
            AppliedOeg = appliedOeg;
            AppliedRecd = appliedRecd;
            this.measurementProperties = measurementProperties;
        }

        public PlayState PlayState { get; private set; }
        public bool SaveMeasurement { get; private set; }
        public bool LastInSequence { get; private set; }
        public IButtonConfig ButtonConfig { get; private set; }
        public EarStates EarStates { get; private set; }
        public AppliedReurType AppliedOeg { get; private set; }
        public AppliedRecdType AppliedRecd { get; private set; }

        /// <summary>The button's index, -1 without a button.</summary>
        public int Index { get { return ButtonConfig == null ? -1 : ButtonConfig.ButtonIndex; } }
        /// <summary>
        /// Null without a button, as McfId is.
        /// </summary>
        public string Title { get { return ButtonConfig == null ? null : ButtonConfig.Title; } }
        /// <summary>
        /// 0 without a button.
        /// </summary>
        public int SoundLevel { get { return ButtonConfig == null ? 0 : ButtonConfig.SoundLevel; } }
        public string McfId { get { return ButtonConfig == null ? null : ButtonConfig.McfId; } }
        /// <summary>
        /// LTASS without a button.
        /// </summary>
        public SpectrumType SpectrumType { get { return ButtonConfig == null ? SpectrumType.LTASS : ButtonConfig.SpectrumType; } }
        /// <summary>
        /// Undefined without a button, and also for a button whose Sound is null.
        /// </summary>
        public SignalType SignalType { get { return ButtonConfig == null || ButtonConfig.Sound == null ? SignalType.Undefined : ButtonConfig.Sound.SignalType; } }
        /// <summary>Percentiles are shown for a sound that has percentile curves.</summary>
        public bool ShowPercentiles { get { return ButtonConfig != null && ButtonConfig.Sound != null && ButtonConfig.Sound.CurvePercentile161_01 != null; } }
        /// <summary>
        /// False without measurement properties.
        /// </summary>
        public bool RouteMeasurementToBothEars { get { return measurementProperties != null && measurementProperties.RouteMeasurementToBothEars; } }
        /// <summary>
        /// RealEar without measurement properties.
        /// </summary>
        public FittingMode FittingMode { get { return measurementProperties == null ? FittingMode.RealEar : measurementProperties.FittingMode; } }
    }
}
