/*
 * Delivers each message to a callback through the dispatcher's Invoke, holding the callback's
 * target only through a weak reference. Once the target is collected, messages are dropped. A
 * delegate with a null target is never called, since IsAlive is then false.
 */
using System;
using System.Reflection;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public class DispatcherPreProcessor<TMessageType>
		: Interface.IMessagePreProcessor<TMessageType>
	{
		private readonly MethodInfo _method;
		private readonly WeakReference _target;
		private readonly IDispatcher _dispatcher;

		public Action<TMessageType> Process { get; private set; }

		public DispatcherPreProcessor(Action<TMessageType> action, IDispatcher dispatcher)
		{
			_dispatcher = dispatcher;
			_method = action.Method;
			_target = new WeakReference(action.Target);
			Process = ProcessInternal;
		}

		private void ProcessInternal(TMessageType msg)
		{
			if (_target.IsAlive)
			{
				_dispatcher.Invoke<TMessageType>(
					delegate(TMessageType innerMsg)
					{
						// Reading Target into a local first holds a strong reference, so the
						// target cannot be collected between the check and the call.
						var target = _target.Target;
						if (_target.IsAlive)
							_method.Invoke(target, new object[] { innerMsg });
					}
				,
				msg
				);
			}
		}
	}
}
