namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The REM service interface (489 RemServiceInterface) as a whole; its callers use it through its other interfaces.
    /// </summary>
    public interface IService
    {
    }

    /// <summary>
    /// The device control of the REM service interface (489); its callers use the members of RemServiceInterface.
    /// </summary>
    public interface IDeviceControl
    {
    }
}
