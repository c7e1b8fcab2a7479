using System.Collections.Generic;
using BriteMex.Kernel.RequiredMeasurements.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.RequiredMeasurements.Interface
{
    /// <summary>
    /// The required-measurement configurations (*.rmconfig) of the installation, keyed by file path;
    /// the configuration type is the kernel's (258), which reads the same files.
    /// </summary>
    public interface IRequiredMeasurementsLoader : ISingletonInScopeDependency
    {
        Dictionary<string, ZalrivioRequiredMeasurements> GetRequiredMeasurements();
    }
}
