/*
 * Asks for the offset calibration value of one microphone, sent as the enum's integer. After the
 * keyword and the echoed microphone number are checked, the reply's third token is parsed into
 * Offset.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class GetOffsetCalibrationData : HitCommand
    {
        #region Constructors
        
        public GetOffsetCalibrationData(HitBoxMicrophone microphone)
        {
            mic = microphone;
        }

        #endregion


        #region Public Methods
        
        public override string GetCommandString()
        {
            return $"EOFFSETDATA {(int)mic}";
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(new[] { ' ' });
            InsureParamCount(paramReply, 3);
            InsureKeyword(paramReply[0], "OFFSETDATA");
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            // int.Parse throws on a non-numeric token; OFFSETDATA 0 12 gives Offset 12.
            Offset = int.Parse(paramReply[2]);
        }

        #endregion

        #region Public Properties
        
        public int Offset { get; private set; }

        #endregion

        #region Fields

        private readonly HitBoxMicrophone mic;

        #endregion

    }
}
