/*
 * Abstraction for running work: Invoke and BeginInvoke hand a message to an action, and
 * BeginInvokeBackground schedules a parameterless action.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	public interface IDispatcher : IGlobalSingletonDependency
	{
		void Invoke<TMessageType>(Action<TMessageType> action, TMessageType message);
		void BeginInvoke<TMessageType>(Action<TMessageType> action, TMessageType message);
		void BeginInvokeBackground(Action action);
	}
}
