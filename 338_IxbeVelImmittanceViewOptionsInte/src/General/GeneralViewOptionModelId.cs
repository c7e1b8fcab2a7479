/*
 * Sealed singleton id of the general settings model: a fixed GUID built once by Lazy on the first
 * UniqueId read, with no other way to construct it.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.General
{
    public sealed class GeneralViewOptionModelId : SettingsModelId
    {
        private GeneralViewOptionModelId()
            : base(new Guid("789691B3-B829-4B73-8374-E2E84B8B0947"))
        {
        }
        public static GeneralViewOptionModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<GeneralViewOptionModelId> TheId = new Lazy<GeneralViewOptionModelId>(() => new GeneralViewOptionModelId());
    }
}
