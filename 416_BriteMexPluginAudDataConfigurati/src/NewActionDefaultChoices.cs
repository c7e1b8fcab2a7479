namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The <c>New Action Default Choices</c> enumeration.
    /// </summary>
    public enum NewActionDefaultChoices
    {
        /// <summary>
        /// Create a new audiogram based on the current context, might include an existing client.
        /// </summary>
        CreateNewAudiogramBasedOnCurrent = 0,
        /// <summary>
        /// Create a new audiogram, might require a new client to be created.
        /// </summary>
        CreateNewAudiogram,
        /// <summary>
        /// Cancel the creation of a new audiogram.
        /// </summary>
        CancelCreationOfNewAudiogram,
        // name the configuration uses
        NEW = CreateNewAudiogram
    }
}
