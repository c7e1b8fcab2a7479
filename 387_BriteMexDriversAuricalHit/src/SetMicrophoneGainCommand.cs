/*
 * Sets a microphone's gain step. The microphone only picks the keyword, and only the gain step's
 * integer is sent.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class SetMicrophoneGainCommand : HitCommand
    {
        #region Constructors

        public SetMicrophoneGainCommand(HitBoxMicrophone microphone, MicrophoneGainStep gainStep)
        {
            this.microphone = microphone;
            this.gainStep = gainStep;
        }
        #endregion


        #region Public Methods


        public override string GetCommandString()
        {
            // Only CouplerMic maps to GAINCOP; every other microphone value yields GAINREF.
            return $"{(microphone==HitBoxMicrophone.CouplerMic?"GAINCOP":"GAINREF")} {(int)gainStep}";
        }


        #endregion

        #region Fields

        private readonly HitBoxMicrophone microphone;
        private readonly MicrophoneGainStep gainStep;

        #endregion

    }
}
