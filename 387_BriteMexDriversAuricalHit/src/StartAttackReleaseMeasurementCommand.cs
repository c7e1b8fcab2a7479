/*
 * Starts an attack/release measurement at one frequency between two levels and passes each result
 * back through two callbacks. Levels go out in tenths, and the reply values come back in tenths.
 */
namespace BriteMex.Drivers.AuricalHit
{
    internal class StartAttackReleaseMeasurementCommand : HitCommand
    {
        #region Constructors

        public StartAttackReleaseMeasurementCommand(int frequency, double lowLevel, double highLevel, System.Action<double> newAttackValue, System.Action<double> newReleaseValue)
        {
            this.frequency = frequency;
            // Multiplying by 10 and then casting truncates, so 65.55 becomes 655, the same as
            // 65.5.
            this.lowLevel = (int)(lowLevel * 10);
            this.highLevel = (int)(highLevel * 10);
            this.newAttackValue = newAttackValue;
            this.newReleaseValue = newReleaseValue;
        }

        #endregion

        #region Public Methods

        public override string GetCommandString()
        {
            return $"{"ATTREL"} {frequency} {lowLevel} {highLevel}";
        }


        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            // Both the REPLYATTREL and ATTREL keywords are accepted, but only with exactly two
            // values; anything else goes to the base Interpret.
            if ((paramReply[0] == "REPLYATTREL" || paramReply[0] == "ATTREL")&& paramReply.Length == 3)
            {
                // Attack is reported before release, so a bad release token throws after the
                // attack callback has already run. REPLYATTREL 125 430 gives 12.5 and then 43.
                newAttackValue.Invoke(int.Parse(paramReply[1]) / 10d);
                newReleaseValue.Invoke(int.Parse(paramReply[2]) / 10d);
            }
            else
                base.Interpret(reply);
        }
        #endregion

        #region Fields

        private readonly int frequency;
        private readonly int highLevel;
        private readonly int lowLevel;
        private readonly System.Action<double> newAttackValue;
        private readonly System.Action<double> newReleaseValue;

        #endregion


    }
}
