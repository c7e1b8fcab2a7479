/*
 * Pairs a ManualResetEvent with a readable Flag, so callers can both poll and wait. The generic
 * form also carries a value that is set together with the flag.
 */
using System.Linq;
using System.Threading;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public class SignalFlag
	{
		public const int WaitTimeout = 258;

		public bool Flag { get; private set; }

		private ManualResetEvent _event;

		public SignalFlag(bool initial = false)
		{
			_event = new ManualResetEvent(initial);
			Flag = initial;
		}

		public void Set()
		{
			Flag = true;
			_event.Set();
		}

		public virtual void Reset()
		{
			Flag = false;
			_event.Reset();
		}

		public static bool WaitAll(int millisecondsTimeout, params SignalFlag[] signals)
		{
			// True only if every flag is set within the timeout.
			return WaitHandle.WaitAll(signals.Select(s => s._event).ToArray(), millisecondsTimeout);
		}

		public static int WaitAny(int millisecondsTimeout, params SignalFlag[] signals)
		{
			// Returns the index, in argument order, of a set flag.
			return WaitHandle.WaitAny(signals.Select(s => s._event).ToArray(), millisecondsTimeout);
		}

		public bool WaitOne(int millisecondsTimeout)
		{
			return _event.WaitOne(millisecondsTimeout);
		}
	}

	public class SignalFlag<T> : SignalFlag
	{
		public T Data { get; private set; }

		public SignalFlag(T initialData = default(T), bool initialFlag = false) : base(initialFlag)
		{
			Data = initialData;
		}

		public void Set(T data)
		{
			// Data is stored before signalling, so a released waiter finds it.
			Data = data;
			Set();
		}
	}
}
