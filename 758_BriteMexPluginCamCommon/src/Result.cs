namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Outcome of storing a picture: stored, or cancelled because the data may not be edited.
    /// </summary>
    public enum Result
    {
        Ok,
        Cancel,
    }
}
