/*
 * Switches the sound card mode by sending SOUNDCARD with the mode enum's integer, such as
 * SOUNDCARD 1 when the mode casts to 1; replies go to the base.
 */
namespace BriteMex.Drivers.AuricalHit
{
    #region Namespaces

    #endregion


    internal class SoundCardModeCommand : HitCommand
    {
        #region Constructors

        public SoundCardModeCommand(SoundCardMode soundCardMode)
        {
            this.soundCardMode = soundCardMode;
        }

        #endregion


        #region Public Methods

        public override string GetCommandString()
        {
            return $"{"SOUNDCARD"} {(int)soundCardMode}";
        }

        #endregion


        #region Fields

        private SoundCardMode soundCardMode;

        #endregion

    }
}
