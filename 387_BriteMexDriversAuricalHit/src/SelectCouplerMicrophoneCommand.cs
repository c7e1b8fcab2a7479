/*
 * Selects a coupler microphone by sending SELECTCOP followed by the enum's integer value.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class SelectCouplerMicrophoneCommand : HitCommand
    {
        #region Constructors

        public SelectCouplerMicrophoneCommand(CouplerMicrophone couplerMicrophone)
        {
            this.couplerMicrophone = couplerMicrophone;
        }

        #endregion


        #region Public Methods
        
        public override string GetCommandString()
        {
            // The braced literal interpolates as plain text, so this gives SELECTCOP 2 when the
            // enum casts to 2.
            return $"{"SELECTCOP"} {(int) couplerMicrophone}";
        }

        #endregion

        #region Fields

        private CouplerMicrophone couplerMicrophone;

        #endregion

    }
}
