/*
 * Requests the global Sync value through the base notification and exposes it as
 * ISynchronizeInvoke.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
    internal class GetSyncObject : GetGlobalValueNotification
    {
        public GetSyncObject()
            : base(GlobalValue.Sync, null)
        { }

        internal ISynchronizeInvoke SyncObject
        {
            get
            {
                return (ISynchronizeInvoke)Value;
            }
        }
    }
}
