using System.ComponentModel;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// Requests the global Sync value, which is exposed as the object used to marshal calls
    /// (the REM copy of the VSM service interface's request).
    /// </summary>
    internal class GetSyncObject : GetGlobalValueNotification
    {
        public GetSyncObject()
            : base(GlobalValue.Sync, null)
        { }

        internal ISynchronizeInvoke SyncObject
        {
            get { return (ISynchronizeInvoke)Value; }
        }
    }
}
