using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.RemoteMessageConfiguration.Interface
{
    ///<summary>Where a proxy messenger sends its messages: the processes holding the real messenger.</summary>
    public interface IRemoteMessageConfiguration : IGlobalSingletonDependency
    {
        IEnumerable<IRemoteTarget> RemoteTargets { get; }
    }

    public interface IRemoteTarget
    {
        string QueueName { get; }
    }
}
