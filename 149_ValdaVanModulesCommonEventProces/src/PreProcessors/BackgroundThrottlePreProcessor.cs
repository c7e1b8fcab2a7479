/*
 * Coalesces a burst of messages into runs of the callback on a background thread, keeping only the
 * newest message. Only one background run is active at a time. The first message starts it, and
 * later ones only overwrite the stored message. The run loops until no new message arrived during
 * its last callback.
 */
using System;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public class BackgroundThrottlePreProcessor<TMessageType>
		: IMessagePreProcessor<TMessageType>
	{
		private readonly Action<TMessageType> _callback;
		private readonly IDispatcher _dispatcher;
		private readonly object _lock = new object();
		private bool _isThrottling;
		private bool _hasNewMessage;
		private TMessageType _mostRecentThrottledMessage;
		public Action<TMessageType> Process { get; private set; }

		public BackgroundThrottlePreProcessor(Action<TMessageType> callback, IDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
			_callback = callback;
			Process = ProcessInternal;
		}

		private void ProcessInternal(TMessageType msg)
		{
			lock (_lock)
			{
				_mostRecentThrottledMessage = msg;
				_hasNewMessage = true;
				if (_isThrottling)
				{
					return;
				}

				_isThrottling = true;
			}
			_dispatcher.BeginInvokeBackground(RunInBackground);
		}

		private void RunInBackground()
		{
			while (true)
			{
				TMessageType msg;
				lock (_lock)
				{
					msg = _mostRecentThrottledMessage;
					_hasNewMessage = false;
				}
				// The callback runs outside the lock so senders are not blocked. For example, A
				// runs while B and then C arrive; C runs next and B is never delivered.
				_callback(msg);
				// Cleared after the callback only if no message arrived during it; otherwise the
				// latest stored message is dispatched next.
				lock (_lock)
				{
					if (!_hasNewMessage)
					{
						_isThrottling = false;
						return;
					}
				}
			}
		}
	}
}
