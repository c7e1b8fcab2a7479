namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// delegate for deserialisation with version check.
    /// </summary>
    /// <param name="fileName">
    /// The file name.
    /// </param>
    /// <param name="version">
    /// The found version.
    /// </param>
    /// <returns>
    /// The deserialised objects.
    /// </returns>
    public delegate object DeserialiseWithVersion(string fileName, out string version);
}
