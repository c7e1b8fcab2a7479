/*
 * Exposes a SynchronizationContext through a global singleton dependency registered with the DI
 * framework.
 */
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.GuiSyncContext.Interface
{
	public interface ISyncObject : IGlobalSingletonDependency
	{
		SynchronizationContext SynchronizationContext { get; }
	}
}
