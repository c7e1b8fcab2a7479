/*
 * Real timing, built from the system UTC clock and one-shot System.Timers.Timer delays.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	[ExcludeFromCodeCoverage] // Not actually testable
	[RegisterType(typeof(ITiming))]
	public class TimingWrapper
		: ITiming
	{
		public DateTime UtcNow => DateTime.UtcNow;

		public void Delay(System.Action action, int milliseconds)
		{
			// The timer constructor rejects an interval of zero or less, so milliseconds must be
			// positive.
			var timer = new Timer(milliseconds);
			timer.AutoReset = false;
			// Elapsed fires on a thread-pool thread, so the action runs off the caller's thread,
			// and the timer is disposed once it returns.
			timer.Elapsed += (sender, e) =>
			{
				timer.Stop();
				action();
				timer.Dispose();
			};
			timer.Start();
		}
	}
}
