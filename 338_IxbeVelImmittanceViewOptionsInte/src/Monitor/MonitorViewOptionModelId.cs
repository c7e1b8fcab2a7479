/*
 * Fixed-GUID id of the monitor settings model, created once through Lazy when UniqueId is first
 * read. The private constructor stops any other instance from being made.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Monitor
{
    public sealed class MonitorViewOptionModelId : SettingsModelId
    {
        private MonitorViewOptionModelId()
            : base(new Guid("B81829F0-4EB2-40F8-9E10-AB53904D9BF8"))
        {
            
        }

        public static MonitorViewOptionModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<MonitorViewOptionModelId> TheId = new Lazy<MonitorViewOptionModelId>(() => new MonitorViewOptionModelId());
    }
}
