/*
 * Holds the measurement settings for one 200_1 DP-gram curve on top of the common setup: frequency
 * range, levels, points per octave, sweep direction, pass criteria and stop rules. Most fields
 * start at -32767 or an Undefined enum member, and IsValid reports whether each of these has been
 * given a real value.
 */
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon200_1;
namespace BriteMex.Data.Oae.DpGram200_1
{
    public class TDpGramMeasurementSetup : TDpCommonMeasurementSetup
    {
        private short lowerFrequency = -32767;
        private short upperFrequency = -32767;
        private short l1 = -32767;
        private short l2 = -32767;
        private PointsPerOctave pointsPerOctave = PointsPerOctave.Undefined;
        /// <summary>
        /// This field has no initializer, so it starts at default(TBool), and IsValid does not
        /// check it.
        /// </summary>
        private TBool useAdvandedFrequencySelection;
        public const int NoOfAdvFrequencies = 48;
        /// <summary>
        /// The array starts with 48 zero entries. The setter accepts an array of any length, and
        /// IsValid does not inspect it.
        /// </summary>
        short[] advancedFrequencySelection = new short[NoOfAdvFrequencies];
        private SweepDirection sweepDirection = SweepDirection.Undefined;
        private short percentagePassedAllFrequencies = -32767;
        private short percentagePassedEachOctave = -32767;
        /// <summary>
        /// The -32767 value is cast into TBool so these flags can share the same unset value as the
        /// short fields.
        /// </summary>
        private TBool stopWhenPassed = (TBool)(-32767);
        private TBool stopWhenNoChanceToPass = (TBool)(-32767);

        public short LowerFrequency
        {
            get { return lowerFrequency; }
            set { lowerFrequency = value; }
        }

        public short UpperFrequency
        {
            get { return upperFrequency; }
            set { upperFrequency = value; }
        }

        public short L1
        {
            get { return l1; }
            set { l1 = value; }
        }

        public short L2
        {
            get { return l2; }
            set { l2 = value; }
        }

        public PointsPerOctave PointsPerOctave
        {
            get { return pointsPerOctave; }
            set { pointsPerOctave = value; }
        }

        public TBool UseAdvandedFrequencySelection
        {
            get { return useAdvandedFrequencySelection; }
            set { useAdvandedFrequencySelection = value; }
        }

        public short[] AdvancedFrequencySelection
        {
            get { return advancedFrequencySelection; }
            set { advancedFrequencySelection = value; }
        }

        public SweepDirection SweepDirection
        {
            get { return sweepDirection; }
            set { sweepDirection = value; }
        }

        public short PercentagePassedAllFrequencies
        {
            get { return percentagePassedAllFrequencies; }
            set { percentagePassedAllFrequencies = value; }
        }

        public short PercentagePassedEachOctave
        {
            get { return percentagePassedEachOctave; }
            set { percentagePassedEachOctave = value; }
        }

        public TBool StopWhenPassed
        {
            get { return stopWhenPassed; }
            set { stopWhenPassed = value; }
        }

        public TBool StopWhenNoChanceToPass
        {
            get { return stopWhenNoChanceToPass; }
            set { stopWhenNoChanceToPass = value; }
        }

        /// <summary>
        /// The result is true only when all ten fields differ from their unset values. Members of
        /// the common base setup, the advanced-selection flag and the frequency array are not
        /// checked. For example, a setup with everything set except L2 returns false.
        /// </summary>
        public bool IsValid()
        {
            return 
                lowerFrequency != -32767 &&
                upperFrequency != -32767 &&
                l1 != -32767 &&
                l2 != -32767 &&
                pointsPerOctave != PointsPerOctave.Undefined &&
                sweepDirection != SweepDirection.Undefined &&
                percentagePassedAllFrequencies != -32767 &&
                percentagePassedEachOctave != -32767 &&
                stopWhenPassed != (TBool)(-32767) &&
                stopWhenNoChanceToPass != (TBool)(-32767);     
        }
    }
}
