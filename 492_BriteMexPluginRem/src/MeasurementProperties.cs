/*
 * Holds the current measurement settings: three flags and the fitting mode, which defaults to
 * RealEar when no mode is passed. The flags start false, and nothing here links them to each other
 * or to the mode, so callers set each one on its own.
 */
using Types = BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Defines a class of current settings related to REM measurements
    /// </summary>
    public class MeasurementProperties
    {
        private Types.FittingMode fittingMode;

        /// <summary>
        /// An explicit mode argument replaces the RealEar default; FittingMode can still be changed
        /// later through its setter.
        /// </summary>
        public MeasurementProperties(Types.FittingMode fittingMode = Types.FittingMode.RealEar)
        {
            this.fittingMode = fittingMode;
        }

        bool repeatPlaying = false;
        public bool RepeatPlaying
        {
            get { return repeatPlaying; }
            set { repeatPlaying = value; }
        }
        bool sequenceActive = false;
        public bool SequenceActive
        {
            get { return sequenceActive; }
            set { sequenceActive = value; }
        }

        bool routeMeasurementToBothEars = false; 
        public bool RouteMeasurementToBothEars
        {
            get { return routeMeasurementToBothEars; }
            set { routeMeasurementToBothEars = value; }
        }

        public Types.FittingMode FittingMode
        {
            get { return fittingMode; }
            set { fittingMode = value; }
        }
    }
}
