using BriteMex.Drivers;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>ISetUncorrelatedNoiseCommand value exposed to uController driver AcpConvActivity</summary>
    public interface ISetUncorrelatedNoiseCommand : IDeviceCommand
    {
        /// <summary>UncorrelatedNoise</summary>
        bool UncorrelatedNoise { get; set; }
    }
}
