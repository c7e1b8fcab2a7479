/*
 * Declares a global singleton contract for running delegates against a SynchronizationContext that
 * is supplied through a write-only property, split into incoming and outgoing paths, and reports
 * failures through an event.
 */
using System;
using System.Threading;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.GuiSyncContext.Interface
{
	public interface ISynchronizer : IGlobalSingletonDependency
	{
		/// <summary>
		/// Write-only here, so callers supply the context but cannot read it back through this
		/// interface.
		/// </summary>
		SynchronizationContext SynchronizationContext { set; }

		void Post(Action<object> action, object state);

		void Send(Action<object> action, object state);

		/// <summary>
		/// Its arguments pair the exception with a RefHandled flag that handlers can only set to
		/// true.
		/// </summary>
		event EventHandler<SynchronizerExceptionEventArgs> UnhandledException;

		/// <summary>
		/// Overloads cover up to three typed arguments, each with an asyncOperation flag defaulting
		/// to false.
		/// </summary>
		void ExecuteIncomingAction(Action action, bool asyncOperation = false);
		void ExecuteIncomingAction<T1>(Action<T1> action, T1 arg1, bool asyncOperation = false);
		void ExecuteIncomingAction<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, bool asyncOperation = false);
		void ExecuteIncomingAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, bool asyncOperation = false);


		void ExecuteOutgoingAction(Action action, bool asyncOperation = false);
		void ExecuteOutgoingAction<T1>(Action<T1> action, T1 arg1, bool asyncOperation = false);
		void ExecuteOutgoingAction<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, bool asyncOperation = false);
		void ExecuteOutgoingAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, bool asyncOperation = false);

		/// <summary>
		/// These return TResult and, unlike the action overloads, take no asyncOperation flag.
		/// </summary>
		TResult ExecuteOutgoingFunc<TResult>(Func<TResult> func);
		TResult ExecuteOutgoingFunc<T1, TResult>(Func<T1, TResult> func, T1 arg1);
		TResult ExecuteOutgoingFunc<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2);
		TResult ExecuteOutgoingFunc<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3);
	}
}
