/*
 * Adds GUI-thread delivery on top of a plain messenger. Each handler registered here is wrapped by
 * the preprocessor factory, so its messages reach it through the dispatcher. The plain messenger
 * knows only the wrapper, not the caller's recipient. A weak table maps each recipient to its
 * wrappers so that Unregister can remove them all later. Sending passes straight through, and the
 * thread switch happens only on the receiving side.
 */
using System;
using System.Runtime.CompilerServices;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using System.Collections.Generic;

namespace ValdaVan.Modules.Common.EventProcessingPresentation
{
	/// <summary>
	/// It wraps the macro-messenger to get GUI-specific details handled. It's
	/// the kind of thing we'd create many more of (such as some to handle an animated movie frame-by-frame
	/// action queue).
	/// </summary>
	[RegisterType(typeof(IGUIMessenger))]
	public class GUIMessenger
		: IGUIMessenger
	{
		private readonly IMessenger _basicMessenger;
		private readonly IMessagePreProcessorFactory _msgPreprocessorFactory;

		/// <summary>
		/// Keyed weakly on the recipient, so an entry does not keep the recipient alive, while the
		/// wrappers in its list live as long as the recipient does.
		/// </summary>
		private readonly ConditionalWeakTable<object, System.Collections.Generic.List<object>>
			_dispatcherWrappers = new ConditionalWeakTable<object, List<object>>();

		public GUIMessenger(IMessenger basicMessenger, IMessagePreProcessorFactory msgPreprocessorFactory)
		{
			_basicMessenger = basicMessenger;
			_msgPreprocessorFactory = msgPreprocessorFactory;
		}

		public void Register<TMessage>(object recipient, Action<TMessage> action)
		{
			var wrapper = _msgPreprocessorFactory.OnGUIThread(action);
			_basicMessenger.Register(wrapper, wrapper.Process);

			_dispatcherWrappers
				.GetOrCreateValue(recipient)
				.Add(wrapper);
		}

		public void RegisterSpecificType<TMessage>(object recipient, Action<TMessage> action)
		{
			var wrapper = _msgPreprocessorFactory.OnGUIThread(action);
			_basicMessenger.RegisterSpecificType(wrapper, wrapper.Process);

			_dispatcherWrappers
				.GetOrCreateValue(recipient)
				.Add(wrapper);
		}

		public void Send<TMessage>(TMessage message)
		{
			_basicMessenger.Send(message);
		}

		public void SendLocal<TMessage>(TMessage message)
		{
			_basicMessenger.SendLocal(message);
		}

		public void Unregister(object recipient)
		{
			List<object> dispatcherWrapper;
			// The wrappers, not the recipient, were registered with the plain messenger, so each
			// wrapper must be unregistered. A recipient never registered here does nothing.
			if (_dispatcherWrappers.TryGetValue(recipient, out dispatcherWrapper)
				&& dispatcherWrapper != null	)
			{
				foreach (var innerRecipient in dispatcherWrapper)
				{
					_basicMessenger.Unregister(innerRecipient);
				}

				_dispatcherWrappers.Remove(recipient);	// purge table of dead references
			}
		}

	}
}
