/*
 * Holds one mutable bag of measurement parameters that several classes share, with defaults set in
 * field initializers: a Tone signal at level 650, the lreur curve type, the RefMic coupler, no
 * vocal effort, a duration of 0 and no button configuration. Each property reads or writes its
 * backing field directly, with no checks or locking, so a value written by one holder is what
 * every other holder of the same instance reads next.
 */
namespace BriteMex.Plugin.Rem.Logic.IMC
{
    using DataTypes;
    using System.Collections.Generic;

    using BriteMex.Plugin.Rem.Data.Configuration;

    /// <summary>
    /// Contains all the measurement settings + some internal class values
    /// that needs to be shared between several other classes
    /// </summary>
    public class MeasurementSettings
    {
        /// <summary>
        /// These initializers are what a caller gets for any property it never sets.
        /// </summary>
        private TIGSignalType signalType = TIGSignalType.Tone;
        private bool applyVocalEffort = false;
        /// <summary>
        /// Duration in digital mode, how long the measurement will last [seconds]
        /// </summary>
        private int durationTime;
        /// <summary>
        /// Stays null until a caller assigns ButtonConfig, so readers must allow for null.
        /// </summary>
        private IButtonConfig buttonConfig;

        public TIGCurveTypeCode TIGCurveTypeCode
        {
            get { return this.tIGCurveTypeCode; }
            set { this.tIGCurveTypeCode = value; }
        }

        private TIGCurveTypeCode tIGCurveTypeCode = TIGCurveTypeCode.lreur;

        public int CurveIndex { get; set; }
        public TIGSignalType SignalType
        {
            get { return signalType; }
            set { signalType = value; }
        }

        /// <summary>
        /// Default signal level when none is assigned; this class does no range check on later
        /// values.
        /// </summary>
        private double signalLevel = 650;

        public double SignalLevel
        {
            get { return signalLevel; }
            set { signalLevel = value; }
        }

        private TIGCouplerCode coupleCode = TIGCouplerCode.RefMic;

        public TIGCouplerCode CouplerCode
        {
            get { return coupleCode; }
            set { coupleCode = value; }
        }

        /// <summary>
        /// IguanaID must be set for RECD measurements.
        /// </summary>
        private Dictionary<DataTypes.Ear, string> recdSoundProviderId = new Dictionary<Ear, string>
        {
            { Ear.Left, "" },
            { Ear.Right, "" },
        };

        /// <summary>
        /// Read-only: callers get this same dictionary and change its entries in place. Both ears
        /// are preset to empty strings, so reading either ear before it is set returns "" instead
        /// of throwing KeyNotFoundException.
        /// </summary>
        public Dictionary<DataTypes.Ear, string> RecdSoundProviderId
        {
            get { return recdSoundProviderId; }
        }

        public bool ApplyVocalEffort
        {
            get { return applyVocalEffort; }
            set { applyVocalEffort = value; }
        }

        public int DurationTime
        {
            get { return durationTime; }
            set { durationTime = value; }
        }

        public IButtonConfig ButtonConfig
        { 
            get { return buttonConfig; }
            set { buttonConfig = value; }
        }
    }
}
