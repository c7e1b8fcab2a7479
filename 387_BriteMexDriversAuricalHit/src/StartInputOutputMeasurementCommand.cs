/*
 * Starts an input/output characteristic measurement at one frequency, stepping the level from
 * start to end, and reports each REPLYIO pair through the callback as an InputOutputPoint.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class StartInputOutputMeasurementCommand : HitCommand
    {
        #region Constructors

        public StartInputOutputMeasurementCommand(int frequency, double startLevel, double endLevel, double step, System.Action<InputOutputPoint> newInputOutputPoint)
        {
            this.frequency = frequency;
            // Levels and step are sent in tenths and truncated, so 50, 90 and 2.5 go out as 500,
            // 900 and 25.
            this.startLevel = (int)(startLevel * 10);
            this.endLevel = (int)(endLevel * 10);
            this.step = (int)(step * 10);
            this.newInputOutputPoint = newInputOutputPoint;
        }

        #endregion


        #region Public Methods
        public override string GetCommandString()
        {
            return $"{"IOCHAR"} {frequency} {startLevel} {endLevel} {step}";
        }

        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            // Other replies, or a REPLYIO with another token count, go to the base Interpret.
            if (paramReply[0] == "REPLYIO" && paramReply.Length == 3)
            {
                // Each matching reply line calls the callback once; REPLYIO 600 1050 gives
                // InputOutputPoint(60.0, 105.0).
                newInputOutputPoint.Invoke(new InputOutputPoint(int.Parse(paramReply[1]) / 10d, int.Parse(paramReply[2]) / 10d));
            }
            else
                base.Interpret(reply);
        }
        #endregion

        #region Fields

        private readonly int frequency;
        private readonly int startLevel;
        private readonly int endLevel;
        private readonly int step;
        private readonly System.Action<InputOutputPoint> newInputOutputPoint;

        #endregion

    }
}
