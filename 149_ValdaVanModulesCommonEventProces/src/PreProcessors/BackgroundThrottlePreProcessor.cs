using System;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	/// <summary>
	/// While a dispatch is pending, further messages only replace the stored one; the callback
	/// receives the latest.
	/// </summary>
	public class BackgroundThrottlePreProcessor<TMessageType>
		: IMessagePreProcessor<TMessageType>
	{
		private readonly Action<TMessageType> _callback;
		private readonly IDispatcher _dispatcher;
		private bool _isThrottling;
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
			if (_isThrottling)
			{
				_mostRecentThrottledMessage = msg;
				return;
			}

			_mostRecentThrottledMessage = msg;
			_isThrottling = true;
			_dispatcher.BeginInvokeBackground(RunInBackground);
		}

		private void RunInBackground()
		{
			_callback(_mostRecentThrottledMessage);
			// Cleared after the callback, so messages raised during the callback are stored and
			// not dispatched again.
			_isThrottling = false;
		}
	}
}
