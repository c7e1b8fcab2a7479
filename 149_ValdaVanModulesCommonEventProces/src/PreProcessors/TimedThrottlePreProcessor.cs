using System;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public class TimedThrottlePreProcessor<TMessageType>
		: Interface.IMessagePreProcessor<TMessageType>
	{
		private readonly Action<TMessageType> _callback;
		private readonly int _minMillisecondsBetweenCalls;
		private readonly ITiming _timing;
		private readonly object _sync = new object();
		private bool _isThrottling;
		private bool _hasThrottledMessage;
		private TMessageType _mostRecentThrottledMessage;
		/// <summary>
		/// MinValue makes the first message always fire immediately.
		/// </summary>
		private DateTime _lastFired = DateTime.MinValue;
		public Action<TMessageType> Process { get; private set; }

		public TimedThrottlePreProcessor(Action<TMessageType> action, int minMillisecondsBetweenCalls, ITiming timing)
		{
			_callback = action;
			_minMillisecondsBetweenCalls = minMillisecondsBetweenCalls;
			_timing = timing;
			Process = ProcessInternal;
		}

		private void ProcessInternal(TMessageType msg)
		{
			lock (_sync)
			{
				// Only the latest message during the wait is delivered; earlier ones are lost.
				if (_isThrottling)
				{
					_mostRecentThrottledMessage = msg;
					_hasThrottledMessage = true;
					return;
				}

				// Example: interval 500, last fired 200 ms ago, delay is 300 ms.
				var msSinceLastTimeFired = _timing.UtcNow - _lastFired;
				if (msSinceLastTimeFired.TotalMilliseconds < _minMillisecondsBetweenCalls)
				{
					// Not enough time since the last time it fired, so wait the remainder of time and then do it.
					_mostRecentThrottledMessage = msg;
					_hasThrottledMessage = true;
					_isThrottling = true;
					// The cast truncates the fraction, so the delay may be slightly under the
					// remaining time.
					_timing.Delay(
						DelayedProcess,
						(int)(_minMillisecondsBetweenCalls - msSinceLastTimeFired.TotalMilliseconds)
					);
					return;
				}
			}
			// enough time has passed since the last time that it fired, so go ahead and go.
			RunCallback(msg);
		}

		private void RunCallback(TMessageType msg)
		{
			_callback(msg);
			// Stamped after the callback, so the interval counts from when the callback finishes.
			lock (_sync)
			{
				_lastFired = _timing.UtcNow;
			}
		}

		private void DelayedProcess()
		{
			TMessageType msg;
			lock (_sync)
			{
				msg = _mostRecentThrottledMessage;
				_mostRecentThrottledMessage = default(TMessageType);
				_hasThrottledMessage = false;
			}
			try
			{
				RunCallback(msg);
			}
			finally
			{
				// Messages arriving during the callback are stored, not run, and delivered after another interval.
				lock (_sync)
				{
					if (_hasThrottledMessage)
						_timing.Delay(DelayedProcess, _minMillisecondsBetweenCalls);
					else
						_isThrottling = false;
				}
			}
		}
	}
}
