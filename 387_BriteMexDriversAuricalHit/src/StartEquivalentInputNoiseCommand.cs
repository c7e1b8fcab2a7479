/*
 * Starts an equivalent input noise measurement over the given averaging time, which is sent
 * unscaled. The noise and L0 values from REPLYEIN are reported through the callback.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class StartEquivalentInputNoiseCommand : HitCommand
    {
        #region Constructors

        public StartEquivalentInputNoiseCommand(int averagingTime, System.Action<double, double> newEINValue)
        {
            this.averagingTime = averagingTime;
            this.newEINValue = newEINValue;
        }

        #endregion

        #region Public Methods


        public override string GetCommandString()
        {
            return $"{"EIN"} {averagingTime}";
        }


        public override void Interpret(string reply)
        {
            string[] paramReply = reply.Split(new[] { ' ' });
            if (paramReply[0] == "REPLYEIN" && paramReply.Length == 3)
            {
                L0 = int.Parse(paramReply[1]);
                HfaG50 = int.Parse(paramReply[2]);
                // Both values arrive in tenths and Ein is L0 minus HfaG50, so REPLYEIN 600 350
                // stores 600 and 350 and calls back with 25.0 and 60.0.
                newEINValue.Invoke(Ein / 10d, L0 / 10d);
            }
            else
                base.Interpret(reply);
        }

        #endregion

        #region Public Properties

        public int L0 { get; set; }
        public int HfaG50 { get; set; }

        /// <summary>
        /// Computed on each read from the two stored raw values, so it stays in tenths.
        /// </summary>
        public int Ein
        {
            get
            {
                return L0 - HfaG50;
            }
        }
        #endregion

        #region Fields

        private int averagingTime;
        private System.Action<double, double> newEINValue;

        #endregion

    }
}
