using System;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Base of the HIT parameter groups shown as expandable entries of the settings grid. The
    /// range setters clamp a value to its limits (the grid offers free text, and a stored value
    /// outside the limits of this version is brought back into range on load).
    /// </summary>
    public abstract class HitExpandableOption<T> : ExpandableOption<T>
    {
        /// <summary>
        /// XML namespace of the HIT configuration classes.
        /// </summary>
        public const string Namespace = "BriteMex.Plugin.Hit.Logic.Configuration";

        /// <summary>
        /// Signal levels of the HIT box loudspeaker in dB SPL. Above the hearing-protector
        /// limits the operator must wear hearing protectors.
        /// </summary>
        protected const int MIN_SOUNDLEVEL = 40;
        protected const int MAX_SOUNDLEVEL = 100;
        protected const int MIN_SOUNDLEVEL_HEARING_PROTECTORS = 60;
        protected const int MAX_SOUNDLEVEL_HEARING_PROTECTORS = 90;
        protected const int MAX_SOUNDLEVEL_NO_HEARING_PROTECTORS = 90;

        /// <summary>
        /// Level step of an input/output sweep in dB.
        /// </summary>
        protected const int MIN_STEP_SIZE = 1;
        protected const int MAX_STEP_SIZE = 10;

        /// <summary>
        /// Frequencies in Hz.
        /// </summary>
        protected const int MIN_TONE_FREQUENCY = 100;
        protected const int MAX_TONE_FREQUENCY = 10000;
        protected const int MIN_SWEEP_FREQUENCY = 100;
        protected const int MAX_SWEEP_FREQUENCY = 10000;

        /// <summary>
        /// Averaging time of the EIN measurement in ms.
        /// </summary>
        protected const int MIN_EIN_AVERAGETIME = 100;
        protected const int MAX_EIN_AVERAGETIME = 5000;

        /// <summary>
        /// Duration of a free-style measurement in s.
        /// </summary>
        protected const double MIN_DURATION = 1.0;
        protected const double MAX_DURATION = 600.0;

        /// <summary>
        /// Magnetic field strength of the telecoil loop in mA/m.
        /// </summary>
        protected const double MAX_MAGNETIC_VALUE = 100.0;

        protected HitExpandableOption(T defaultNotification)
            : base(defaultNotification, "hit", Namespace)
        {
        }

        /// <summary>
        /// Stores the value clamped to minValue..maxValue and notifies with the default id.
        /// </summary>
        protected void SetAndNotify(ref int destination, int source, int minValue, int maxValue)
        {
            SetAndNotify(ref destination, Math.Max(minValue, Math.Min(maxValue, source)));
        }

        /// <summary>
        /// Stores the value clamped to minValue..maxValue and notifies with the default id.
        /// </summary>
        protected void SetAndNotify(ref double destination, double source, double minValue, double maxValue)
        {
            SetAndNotify(ref destination, Math.Max(minValue, Math.Min(maxValue, source)));
        }
    }
}
