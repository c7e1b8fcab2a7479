/*
 * Clock and delayed-call source; the timed throttle reads UtcNow and schedules deferred runs with
 * Delay.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public interface ITiming : IGlobalSingletonDependency
	{
		DateTime UtcNow { get; }
		void Delay(Action action, int milliseconds);
	}
}
