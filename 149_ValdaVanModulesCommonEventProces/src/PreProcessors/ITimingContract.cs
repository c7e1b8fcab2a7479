/*
 * Abstract timing stub: UtcNow returns default(DateTime), which is DateTime.MinValue, and Delay
 * never runs the action.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	abstract class ITimingContract : ITiming
	{
		DateTime ITiming.UtcNow => new DateTime();

		void ITiming.Delay(System.Action action, int milliseconds)
		{
		}
	}
}
