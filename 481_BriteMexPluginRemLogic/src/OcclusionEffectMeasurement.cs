/*
 * Runs an occlusion-effect measurement by starting an FFT measurement on the opposite ear, then
 * classifying each firmware packet's VU level as silence, soft, loud or in-band. While the level
 * is in band, it compares the reference and probe spectra and keeps the largest low-frequency
 * difference. StartMeasurement resets the timers and subscribes OnFWEvent, which drives the state
 * machine. SendStateChanged raises StateChanged only when the state changes. Once the level stays
 * in band for more than 2000 ms, the state becomes Terminate, which reports the kept maximum, and
 * every later packet is ignored.
 */
namespace BriteMex.Plugin.Rem.Logic
{
	using System;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	using BriteMex.Plugin;
	using BriteMex.Plugin.Rem.DataTypes;
	using BriteMex.Plugin.Rem.Logic.DspLibrary;
	using BriteMex.Plugin.Rem.Logic.SoundControl;
	using static BriteMex.Plugin.Rem.Types;
	using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
	using BriteMex.Modules.FftCurve.Interface;

	class OcclusionEffectMeasurement : ProtocolHandler, IOcclusionEffectMeasurement
	{
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);

		EarStates currentEarSelection;
		OcclusionMeasurementState currentState;
		/// <summary>
		/// VU bands: below 450 is silence, 450 to 649 is soft, above 750 is loud, and 650 to 750
		/// inclusive is the measuring band.
		/// </summary>
		const int silenceThreshold = 450;
		const int softThreshold  = 650;
		const int loudThreshold = 750;

		internal OcclusionEffectMeasurement(DeviceControl dc) : base(dc)
		{
			QueryPerformanceFrequency(out tick_freq);
			this.objectState = ObjectState.Closed;
		}

		public ProbeStatus StartMeasurement(Ear side)
		{
			this.Open();

			// The FFT runs on the opposite side: Ear.Left selects EarStates.Right.
			currentEarSelection = side == Ear.Left ? EarStates.Right : EarStates.Left;

			this.dc.OnFWEvent += new FWEventHandler(this.OnFWEvent);

			FftParameters fft = new FftParameters(
					currentEarSelection,
					FftRate.Hz16,
					AveragingLevel.FullAveraging,
					Microphones.FrontOnly,
					Microphones.ReferenceOnly,
					500,
					100,
					10,
					MeasurementPacketStyle.Microphone_1X_Interleaved);
			fft.VuFilter = VuFilter.Smooth;

			QueryPerformanceCounter(out tick_start);
			// Both are reset per run: a zero tick_signal forces the first in-band packet to start
			// the hold timer, and the maximum restarts from 0, so negative differences are never
			// kept.
			tick_signal = 0;
			LF_diff_cB = 0;
			ProbeStatus status = this.dc.StartMeasurementFFT(fft, DeviceGainSetting.Soft);
			currentState = OcclusionMeasurementState.Measure;
			this.activity = Activity.Running;

			// Activity and state are set even on failure; only objectState depends on the status.
			if (status == ProbeStatus.ERROR_NONE)
			{
				this.objectState = ObjectState.Open;
			}
			return status;
		}

		public void StopMeasurement()
		{
			this.dc.OnFWEvent -= new FWEventHandler(this.OnFWEvent);
			Close();
		}

		protected override void OnFWEvent(object garbage, DevicePacketEventArgs packetArg)
		{
			if (currentState == OcclusionMeasurementState.Terminate) return;

			DevicePacket packet = packetArg.Packet;

			// ReadPacketInfo advances this offset past the header so the two ReadFft calls below
			// continue from it, reference first, then probe.
			int startFromByte = 3;
			int vuLeft = 0;
			int vuRight = 0;

			FWEarStates earState = FWEarStates.None;
			Microphones activeMics = Microphones.Off;
			ReadPacketInfo(ref startFromByte, packet, out vuLeft, out vuRight, out earState, out activeMics);

			// sanity checks
			if ((currentEarSelection == EarStates.Left && earState !=  FWEarStates.LeftBuds) ||
				(currentEarSelection == EarStates.Right && earState !=  FWEarStates.RightBuds))
			{
				throw new Exception("OcclusionEffect: unexpected Ear settings");
			}

			if (activeMics != Microphones.FrontOnly)
			{
				throw new Exception("OcclusionEffect: unexpected Mic settings");
			}

			long now = 0;
			QueryPerformanceCounter(out now);

			double elapsed = GetTimePeriod_ms(tick_start, now);

			// Packets from the first 500 ms after start are dropped without any state change.
			if (elapsed < 500)  // give probe a chance to insert tone
			{
				return;
			}

			Int32 vu = currentEarSelection == EarStates.Left ? vuLeft : vuRight;

			Trace.WriteLine("vu: " + vu);

			OcclusionMeasurementState newState = currentState;

			if (vu < silenceThreshold)
			{
				// Silence from an active state pauses; from any other state except Paused it
				// becomes Ambient, and Paused stays Paused.
				if (currentState == OcclusionMeasurementState.Measure ||
					currentState == OcclusionMeasurementState.Soft ||
					currentState == OcclusionMeasurementState.Loud)
				{
					newState = OcclusionMeasurementState.Paused;
				}
				else if (currentState != OcclusionMeasurementState.Paused)
				{
					newState = OcclusionMeasurementState.Ambient;
				}
			}
			else if (vu < softThreshold)
			{
				newState = OcclusionMeasurementState.Soft;
			}
			else if (vu > loudThreshold)
			{
				newState = OcclusionMeasurementState.Loud;
			}
			else
			{
				// Entering the band restarts the hold timer; staying in band for over 2000 ms ends
				// the run, and that final packet adds no new difference.
				if (currentState != OcclusionMeasurementState.Measure || tick_signal == 0)
				{
					newState = OcclusionMeasurementState.Measure;
					QueryPerformanceCounter(out tick_signal);
				}
				else
				{
					if (GetTimePeriod_ms(tick_signal, now) > 2000)
					{
						newState = OcclusionMeasurementState.Terminate;
					}
				}
			}

			// ref level values
			FftCurve refFft;
			FftCurve probeFft;			

			// calc diff
			if (newState == OcclusionMeasurementState.Measure)
			{
				refFft = ReadFft(ref startFromByte, packet);
				probeFft = ReadFft(ref startFromByte, packet);

				Int32[] fft161Ref = new int[21];
				Int32[] fft161Probe = new int[21];

				ProtocolHandler.Convert161To21Resolution(refFft.FftPoints, fft161Ref);
				ProtocolHandler.Convert161To21Resolution(probeFft.FftPoints, fft161Probe);

				Int32 diff_cB = CalcLF_Diff_cB(fft161Ref, fft161Probe);

				if (diff_cB > LF_diff_cB)
				{
					LF_diff_cB = diff_cB;
				}
			}

			// Non-final states carry -32767 as their value.
			Int32 result = newState == OcclusionMeasurementState.Terminate ? LF_diff_cB: Int16.MinValue + 1;

			SendStateChanged(newState, result);
		}

		/// <summary>
		/// Sums the linear power ratios of bins 1 to 9 and returns 100·log10 of the sum in cB.
		/// Example: nine equal bins give sum 9 and result 95; nine bins each 100 cB higher give sum
		/// 90 and result 195.
		/// </summary>
		private  Int32 CalcLF_Diff_cB(Int32[] valuesRef, Int32[] valuesProbe)
		{
			double sum = 0;

			for (int i = 1; i <= 9; ++i)
			{
				sum += Math.Pow(10, (valuesRef[i] - valuesProbe[i])/100d);
			}
		
			return (int)(100*Math.Log10(sum));	

		}

		/// <summary>
		/// Converts a tick difference to milliseconds, for example 3,000,000 ticks at 10 MHz gives
		/// 300 ms. It returns 0 when the frequency is zero.
		/// </summary>
		private double	GetTimePeriod_ms(long tick_start, long tick_stop)
		{
			double	ticks_passed;
			double	ms_period;

			ticks_passed = (double)(tick_stop - tick_start);
			if (tick_freq != 0)
			{
				ms_period = (double)(ticks_passed / tick_freq) * 1000.0;
				return ms_period;
			}
			else
				return 0.0;
		}

		long tick_freq;
		long tick_start;
		long tick_signal;

		private void SendStateChanged(OcclusionMeasurementState newState, Int32 occlusionValue)
		{
			// currentState is updated before the event fires, so handlers see the new state.
			if (currentState != newState)
			{
				Trace.WriteLine("Occlusion state: " + currentState + " -> " + newState + " : " + occlusionValue );

				currentState = newState;

				if (StateChanged != null)
				{
					StateChanged(newState, occlusionValue);
				}
			}
		}

		Int32 LF_diff_cB;
		public event OcclusionMeasurementChangedEventHandler StateChanged;
	}
}
