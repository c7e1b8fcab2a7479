/*
 * Asks whether a microphone is calibrated by sending EFREQSTATE with the microphone's enum
 * integer. It then reads a FREQSTATE reply whose third token becomes Calibrated.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class GetOffsetCalibrationStateCommand : HitCommand
    {
        #region Constructors

        public GetOffsetCalibrationStateCommand(HitBoxMicrophone microphone)
        {
            mic = microphone;
        }

        #endregion


        #region Public Methods

        public override string GetCommandString()
        {
            return $"EFREQSTATE {(int)mic}";
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(new[] { ' ' });
            InsureParamCount(paramReply, 3);
            InsureKeyword(paramReply[0], "FREQSTATE");
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            // bool.Parse accepts True or False in any letter case and throws FormatException on
            // anything else, such as 1 or 0.
            Calibrated = bool.Parse(paramReply[2]);
        }

        #endregion

        #region Public Properties

        public bool Calibrated { get; set; }

        #endregion

        #region Fields

        private readonly HitBoxMicrophone mic;

        #endregion

    }
}
