namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>What the selected speech sound comes from: a word list of a speech material, or a plain sound file.</summary>
    public enum SoundFileType
    {
        // new codes (22900-22949)
        WordList = 22900,
        File = 22901
    }
}
