/*
 * Builds the message preprocessors used to wrap handlers: GUI-thread dispatch, time-based
 * throttling, predicate filtering and latest-wins background throttling. Each kind has two
 * overloads, and the one taking a preprocessor wraps that preprocessor's Process, so calls nest
 * into a chain that runs from the outside in. For example, OnGUIThread(FilterBy(p, Throttle(100,
 * cb))) moves a message onto the GUI thread and drops it unless p holds. It then hands the message
 * to the 100 ms throttle in front of cb. The dispatcher and timing given to the constructor are
 * shared by every preprocessor built here.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors;

namespace ValdaVan.Modules.Common.EventProcessingPresentation
{
	/// <summary>
	/// Mockable factory that produces message pre-processors used to chain together complex event handling mechanisms.
	/// </summary>
	[RegisterType(typeof(IMessagePreProcessorFactory))]
	public class MessagePreProcessorFactory
		: IMessagePreProcessorFactory
	{
		private readonly IDispatcher _dispatcher;
		private readonly ITiming _timing;

		public MessagePreProcessorFactory(IDispatcher dispatcher, ITiming timing)
		{
			_dispatcher = dispatcher;
			_timing = timing;
		}

		/// <summary>
		/// The dispatcher preprocessor keeps the callback's target only weakly, so a handler whose
		/// target has been collected stops receiving messages.
		/// </summary>
		public IMessagePreProcessor<TMessageType> OnGUIThread<TMessageType>(Action<TMessageType> callback)
		{
			return new DispatcherPreProcessor<TMessageType>(callback, _dispatcher);
		}

		public IMessagePreProcessor<TMessageType> OnGUIThread<TMessageType>(IMessagePreProcessor<TMessageType> preprocessor)
		{
			return OnGUIThread(preprocessor.Process);
		}

		public IMessagePreProcessor<TMessageType> Throttle<TMessageType>(int milliseconds, Action<TMessageType> callback)
		{
			return new TimedThrottlePreProcessor<TMessageType>(callback, milliseconds, _timing);
		}

		public IMessagePreProcessor<TMessageType> Throttle<TMessageType>(
			int milliseconds, IMessagePreProcessor<TMessageType> preprocessor
		)
		{
			return Throttle(milliseconds, preprocessor.Process);
		}

		public IMessagePreProcessor<TMessageType> FilterBy<TMessageType>(
			Predicate<TMessageType> filterPredicate, Action<TMessageType> callback)
		{
			return new FilterByPreProcessor<TMessageType>(callback, filterPredicate);
		}

		public IMessagePreProcessor<TMessageType> FilterBy<TMessageType>(
			Predicate<TMessageType> filterPredicate, IMessagePreProcessor<TMessageType> preprocessor)
		{
			return FilterBy(filterPredicate, preprocessor.Process);
		}

		public IMessagePreProcessor<TMessageType> ThrottleToGUIBackground<TMessageType>(Action<TMessageType> callback)
		{
			return new BackgroundThrottlePreProcessor<TMessageType>(callback, _dispatcher);
		}

		public IMessagePreProcessor<TMessageType> ThrottleToGUIBackground<TMessageType>(
			IMessagePreProcessor<TMessageType> nextPreprocessor
		)
		{
			return ThrottleToGUIBackground(nextPreprocessor.Process);
		}
	}
}
