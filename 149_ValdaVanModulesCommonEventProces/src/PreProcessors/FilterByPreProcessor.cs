/*
 * Passes a message on to the callback only when the predicate returns true for it; rejected
 * messages are dropped, not stored. The predicate runs on whatever thread calls Process.
 */
using System;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public class FilterByPreProcessor<TMessageType>
		: Interface.IMessagePreProcessor<TMessageType>
	{
		public Action<TMessageType> Process { get; private set; }

		private Action<TMessageType> _callback;
		private Predicate<TMessageType> _predicate;

		public FilterByPreProcessor(Action<TMessageType> callbackAction, Predicate<TMessageType> predicate)
		{
			_callback = callbackAction;
			_predicate = predicate;
			Process = ProcessInternal;
		}

		private void ProcessInternal(TMessageType msg)
		{
			if (_predicate(msg))
			{
				_callback(msg);
			}
		}
	}
}
