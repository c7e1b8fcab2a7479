/*
 * Abstract dispatcher in which every member has an empty body, so calls through it do nothing.
 * Invoke and BeginInvokeBackground are explicit implementations, reachable only through
 * IDispatcher.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	abstract class IDispatcherContract : IDispatcher
	{
		void IDispatcher.Invoke<TMessageType>(System.Action<TMessageType> action, TMessageType message)
		{
		}

		public void BeginInvoke<TMessageType>(System.Action<TMessageType> action, TMessageType message)
		{
		}

		void IDispatcher.BeginInvokeBackground(System.Action action)
		{
		}
	}
}
