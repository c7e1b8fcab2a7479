using System.Collections.Generic;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The probe types attached per ear, as the service interface's player control (489) reads them.
    /// </summary>
    public interface IProbeTypeProvider
    {
        Dictionary<EarStates, ProbeType> AttachedProbeType { get; }
    }
}
