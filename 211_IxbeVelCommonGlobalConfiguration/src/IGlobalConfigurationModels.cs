namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    /// <summary>
    /// Hands out the current global configuration through one read-only property.
    /// </summary>
    public interface IGlobalConfigurationModels
    {
        IGlobalConfiguration GlobalConfiguration { get; }
    }
}
