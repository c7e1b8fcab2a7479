/*
 * Implements the dispatcher by forwarding to the GUI synchronizer. Invoke and BeginInvoke differ
 * only in the false or true passed as the last argument. BeginInvokeBackground uses the overload
 * without a message and passes true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace ValdaVan.Modules.Common.EventProcessingPresentation.PreProcessors
{
	[ExcludeFromCodeCoverage] // Not Testable
	[RegisterType(typeof(IDispatcher))]
	public class DispatcherWrapper
		: IDispatcher
	{
		private ISynchronizer _synchronizer;

		public DispatcherWrapper(ISynchronizer synchronizer)
		{
			_synchronizer = synchronizer;
		}

		public void Invoke<TMessageType>(Action<TMessageType> action, TMessageType message)
		{
			_synchronizer.ExecuteIncomingAction(action, message, false);
		}

		public void BeginInvoke<TMessageType>(Action<TMessageType> action, TMessageType message)
		{
			_synchronizer.ExecuteIncomingAction(action, message, true);
		}

		public void BeginInvokeBackground(Action action)
		{
			_synchronizer.ExecuteIncomingAction(action, true);
		}
	}
}
