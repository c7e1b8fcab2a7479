/*
 * Queries the ADC calibration offset for one microphone at one gain step. Both enums are sent as
 * their integer values, and the reply must echo both before its last token is parsed into Offset.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class GetAdcCalibrationData : HitCommand
    {
        #region Constructors
        
        public GetAdcCalibrationData(HitBoxMicrophone microphone, MicrophoneGainStep gainStep)
        {
            mic = microphone;
            gain = gainStep;
        }

        #endregion


        #region Public Methods

        public override string GetCommandString()
        {
            // If mic casts to 1 and gain to 2, this gives EADCDATA 1 2, and a reply of ADCDATA 1 2
            // -37 then sets Offset to -37.
            return $"EADCDATA {(int)mic} {(int)gain}";
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(new[] { ' ' });
            InsureParamCount(paramReply, 4);
            InsureKeyword(paramReply[0], "ADCDATA");
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            InsureKeyword(paramReply[2], ((int)gain).ToString());
            Offset = int.Parse(paramReply[3]);
        }

        #endregion

        #region Public Properties
        
        public int Offset { get; private set; }

        #endregion

        #region Fields
        
        private readonly MicrophoneGainStep gain;
        private readonly HitBoxMicrophone mic;

        #endregion

    }
}
