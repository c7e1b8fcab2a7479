/*
 * Read-only access to the monitor deflection scale.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Monitor
{
    public interface IMonitorViewOptions : ISettings
    {
        Double DeflectionScale { get; }
    }
}
