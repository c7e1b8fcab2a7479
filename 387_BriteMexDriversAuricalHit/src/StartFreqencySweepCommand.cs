/*
 * Starts a frequency sweep on one transducer and turns each sweep reply into a FrequencyPoint for
 * the callback. The transducer picks the command keyword. The sound level is sent in tenths, while
 * the frequencies and points per octave go out unscaled. Reply values are read back in tenths.
 */
namespace BriteMex.Drivers.AuricalHit
{
    internal class StartFreqencySweepCommand : HitCommand
    {
        #region Constructors

        public StartFreqencySweepCommand(double soundLevel, HitBoxTransducer transducer, int startFreq, int endFreq, int pointsPerOctave, System.Action<FrequencyPoint> newFrequencyPoint)
        {
            this.soundLevel = (int)(soundLevel * 10);
            this.startFreq = startFreq;
            this.endFreq = endFreq;
            this.pointsPerOctave = pointsPerOctave;
            this.newFrequencyPoint = newFrequencyPoint;
            this.transducer = transducer;
        }
        #endregion

        #region Public Methods


        public override string GetCommandString()
        {
            string prefix = "";
            switch (transducer)
            {
                case HitBoxTransducer.FrontSpeaker:
                    prefix = "FREQSWEEP";
                    break;
                case HitBoxTransducer.BackSpeaker:
                    prefix = "REARSWEEP";
                    break;
                case HitBoxTransducer.TeleCoil:
                    prefix = "TELESWEEP";
                    break;
                default:
                    // The transducer is checked when the command text is built, not at
                    // construction, so an unsupported transducer only throws here.
                    throw new System.ArgumentOutOfRangeException();
            }
            return $"{prefix} {soundLevel} {startFreq} {endFreq} {pointsPerOctave}";
        }

        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            // FS and TS are accepted whatever the transducer. A three-token reply uses the
            // configured level, so FS 1000 853 at level 65 gives FrequencyPoint(1000, 65.0, 85.3).
            if ((paramReply[0] == "FS" && paramReply.Length == 3) || (paramReply[0] == "TS" && paramReply.Length == 3))
            {
                newFrequencyPoint.Invoke(new FrequencyPoint(int.Parse(paramReply[1]), soundLevel / 10d, int.Parse(paramReply[2]) / 10d));
            }
            else if ((paramReply[0] == "FS" && paramReply.Length == 4) || (paramReply[0] == "TS" && paramReply.Length == 4))
            {
                // A four-token reply takes the level from its last token instead, so TS 1000 853
                // 600 gives FrequencyPoint(1000, 60.0, 85.3).
                newFrequencyPoint.Invoke(new FrequencyPoint(int.Parse(paramReply[1]), int.Parse(paramReply[3]) / 10d, int.Parse(paramReply[2]) / 10d));
            }
            else
                base.Interpret(reply);
        }
        #endregion

        #region Fields

        private readonly int soundLevel;
        private readonly HitBoxTransducer transducer;
        private readonly int startFreq;
        private readonly int endFreq;
        private readonly int pointsPerOctave;
        private readonly System.Action<FrequencyPoint> newFrequencyPoint;

        #endregion

    }
}
