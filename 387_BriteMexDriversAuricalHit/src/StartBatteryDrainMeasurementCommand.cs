/*
 * Starts a battery drain measurement at a frequency and level, sending the level in tenths. Each
 * REPLYBATMEAS value is reported through BatteryDrain and the callback.
 */
namespace BriteMex.Drivers.AuricalHit
{
    internal class StartBatteryDrainMeasurementCommand : HitCommand
    {
        #region Constructors

        public StartBatteryDrainMeasurementCommand(int frequency, double level, System.Action<double> newBatteryDrainValue)
        {
            this.frequency = frequency;
            this.level = (int)(level * 10);
            this.newBatteryDrainValue = newBatteryDrainValue;
        }

        #endregion

        #region Public Methods


        public override string GetCommandString()
        {
            return $"{"BATMEAS"} {frequency} {level}";
        }



        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            // Only a two-token REPLYBATMEAS is handled here; other replies go to the base
            // Interpret.
            if (paramReply[0] == "REPLYBATMEAS" && paramReply.Length == 2)
            {
                // The reply is in thousandths, so REPLYBATMEAS 1234 gives 1.234. BatteryDrain is
                // set before the callback runs, so the callback may read it.
                BatteryDrain = int.Parse(paramReply[1]) / 1000d;
                newBatteryDrainValue.Invoke(BatteryDrain);
            }
            else
                base.Interpret(reply);
        }

        #endregion


        #region Public Properties
        public double BatteryDrain { get; private set; }
        #endregion


        #region Fields

        private readonly int frequency;
        private readonly int level;
        private System.Action<double> newBatteryDrainValue;

        #endregion
    }
}
