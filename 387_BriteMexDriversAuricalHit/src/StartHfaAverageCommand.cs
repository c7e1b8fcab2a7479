/*
 * Starts an HFA average measurement for the front speaker or tele coil, with the level sent in
 * tenths, and passes the averaged result to the callback.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class StartHfaAverageCommand : HitCommand
    {
        #region Constructors

        public StartHfaAverageCommand(double level, HitBoxTransducer transducer, System.Action<double> newSweepAvgValue)
        {
            this.level = (int)(level * 10);
            this.transducer = transducer;
            this.newSweepAvgValue = newSweepAvgValue;
        }

        #endregion


        #region Public Methods
        
        public override string GetCommandString()
        {
            // Only FrontSpeaker and TeleCoil are handled; BackSpeaker or any other value throws
            // NotImplementedException when the text is built.
            if (transducer == HitBoxTransducer.FrontSpeaker)
            {
                return $"HFASPL {level}";
            }
            else if (transducer == HitBoxTransducer.TeleCoil)
            {
                return $"HFATELE {level}";
            }
            else 
                throw new System.NotImplementedException();
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(new[] { ' ' });
            // Either reply keyword is accepted whatever the transducer. A reply with the right
            // keyword but another token count falls through to the base Interpret.
            if (paramReply[0] == "REPLYHFASPL" || paramReply[0] == "REPLYHFATELE")
            {
                if (paramReply.Length == 2)
                {
                    // HfaAverage keeps the raw tenths while the callback gets the scaled value, so
                    // REPLYHFASPL 905 stores 905 and passes 90.5.
                    HfaAverage = int.Parse(paramReply[1]);
                    newSweepAvgValue.Invoke(HfaAverage / 10d);
                    return;
                }
            }
            base.Interpret(reply);
        }

        #endregion

        #region Public Properties

        public int HfaAverage { get; set; }

        #endregion

        #region Fields

        private readonly int level;
        private readonly HitBoxTransducer transducer;
        private readonly System.Action<double> newSweepAvgValue;

        #endregion

    }
}
