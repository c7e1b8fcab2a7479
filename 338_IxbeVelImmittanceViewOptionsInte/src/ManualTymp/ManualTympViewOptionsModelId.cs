/*
 * Names the manual tymp settings model with a fixed GUID. Because the constructor is private, the
 * Lazy field builds the only instance when UniqueId is first read.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.ManualTymp
{
    public sealed class ManualTympViewOptionsModelId : SettingsModelId
    {
        private ManualTympViewOptionsModelId()
            : base(new Guid("10C429DD-4D78-48AB-94E4-2F82F40653E8"))
        {
        }

        public static ManualTympViewOptionsModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<ManualTympViewOptionsModelId> TheId = new Lazy<ManualTympViewOptionsModelId>(() => new ManualTympViewOptionsModelId());
    }
}
