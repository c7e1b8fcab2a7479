/*
 * Shared state for the stream processors: sample rate, period length, probe calibration, accept
 * and reject counters, a stopwatch and the callback that receives each result of type T.
 * Subclasses fill the two stimulus slots with SetSignal or SetSignals in their constructors and
 * implement ProcessFrame. If no signal was set, the Signal1 and Signal2 getters create a
 * Period_n-long MemorySignal on first read and keep it. The Timer is created here but not started
 * here.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using NorsaVel.SignalProcessing;
using NorsaVel.SignalProcessing.Signals;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public abstract class ProcessorBase<T> : IStreamProcessor
    {
		private MemorySignal _signal1 = null;
		private MemorySignal _signal2 = null;

		public abstract void ProcessFrame(double[] now);

		public ProcessorBase(double samplerate, int period_n, ProbeCalibrator probecal, Action<T> handleData)
		{
			AcceptedCount = 0;
			RejectedCount = 0;
			Period_n = period_n;
			Samplerate = samplerate;
			Probecal = probecal;
            Timer = new Stopwatch();
			
			HandleData = handleData;
		}

		protected Action<T> HandleData { get; set; }
		public int AcceptedCount { get; protected set; }
		public int RejectedCount { get; protected set; }
		public int Period_n { get; private set; }
		public double Samplerate { get; private set; }
		public ProbeCalibrator Probecal { get; private set; }
        public Stopwatch Timer { get; private set; }

		/// <summary>
		/// Defaults to the speaker 1 slot; the other slot is left untouched.
		/// </summary>
		protected void SetSignal(MemorySignal memsignal, bool spk1 = true)
        {
			if (spk1)
				_signal1 = memsignal;
			else
				_signal2 = memsignal;
		}

		/// <summary>
		/// Wraps any signal into a MemorySignal of the given length before storing it.
		/// </summary>
		protected void SetSignal(ISignal signal, int length, bool spk1 = true)
		{
			SetSignal(new MemorySignal(signal, length), spk1);
		}

		protected void SetSignals(ISignal signal1, ISignal signal2, int length)
        {
			_signal1 = new MemorySignal(signal1, length);
			_signal2 = new MemorySignal(signal2, length);
		}

		public MemorySignal Signal1
		{
			get
			{
				// Lazily created on first read and reused after that.
				if (_signal1 == null)
					_signal1 = new MemorySignal(Period_n);
				return _signal1;
			}
		}

		public MemorySignal Signal2
		{
			get
			{
				if (_signal2 == null)
					_signal2 = new MemorySignal(Period_n);
				return _signal2;
			}
		}

		public double RejectLevel_dB { get; set; }
    }
}
