namespace BriteMex.Plugin.Immittance2.Interface
{
    /// <summary>
    /// Handles the immittance events that need the platform's Windows Forms GUI (device selection,
    /// firmware upgrade, errors); made once the plug-in has its resolver.
    /// </summary>
    public interface IEventAdapter : Jalvetro.Framework.DI.Interface.Register.ISingletonInScopeDependency
    {
    }
}
