namespace IxbeVel.Immittance.Interface
{
    /// <summary>
    /// Marker of one settings read model (measurement settings, view options), as handed out by
    /// ISettingsRepository.GetSettings; callers cast it to the concrete settings interface.
    /// </summary>
    public interface ISettings
    {
    }
}
