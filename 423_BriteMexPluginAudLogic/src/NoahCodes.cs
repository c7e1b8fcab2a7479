namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Noah format codes of the audio session record (the Format of its action data).
    /// </summary>
    public enum EAudioSession : short
    {
        audf200 = 200
    }

    /// <summary>
    /// Noah module ids of the suite's plug-ins (the ModuleId of their action data).
    /// </summary>
    public enum CommonNoahModuleId
    {
        AudioPlugIn = 9651
    }
}
