namespace BriteMex.Plugin.Aud
{
    /// <summary>Commands raised by the speech player and word list controls.</summary>
    public enum SpeechPlayerCommandID
    {
        /// <summary>Word list index changed</summary>
        WordListIndexChange,

        /// <summary>Word list button pressed</summary>
        WordListButton,

        /// <summary>Player index changed</summary>
        PlayerIndexChange,

        /// <summary>Player button pressed</summary>
        PlayerButton,

        /// <summary>Player opened file changed</summary>
        PlayerOpenFileChange,
        // names 432 dispatches on (the player button and open-file commands)
        PlayerCommand = PlayerButton, OpenFile = PlayerOpenFileChange,
        // name 433's speech player uses (other version): no counterpart
        SetMaterial = 22736
    }
}
