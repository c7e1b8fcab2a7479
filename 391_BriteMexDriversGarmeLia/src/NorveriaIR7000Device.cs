/*
 * Drives an IR7000 target through a RedRat device by sending two named IR packets. Start first
 * requires a connection and calls Stop. It then looks up a function packet and a pattern/location
 * packet by name, and hands off to the sending thread. SendingLoop runs under the shared mutex and
 * sends the function packet once, except at Center. It then repeats the pattern packet until
 * RepeatSending is cleared. Any exception in the loop disconnects the device and reports it
 * through fireError.
 */
using System;
using System.Diagnostics;
using System.Threading;
using RedRat.IR;
using RedRat.RedRatDevice;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.GarmeLia {
	public class NorveriaIR7000Device : NorveriaDevice {

		private const int nextActionMinimumDelay_ms = 1000;
		private const int nextSignalMinimumDelay_ms = 151;

		/// <summary>
		/// Started at construction and restarted after every repeated packet, so it measures the
		/// time since the last send, across successive Start calls.
		/// </summary>
		private Stopwatch sendingStopwatch = Stopwatch.StartNew();

		private IRPacket _sigRepeatPattern;
		private IRPacket _sigFunction;
		private Function _function;
		private Pattern _pattern;
		private Location _location;

		private bool _workAroundForAnimatedDog;

		public NorveriaIR7000Device() : base("NorveriaIR7000") { }

		public override void Start(Function function, Pattern pattern, Location location) {
			OdsTrace.Instance.WriteVerbose("Start(" + function + ", " + pattern + ", " + location + ")");

			if (!IsConnected) {
				throw new Exception("Not Connected");
			}

			// Called before the cached fields are replaced.
			Stop();

			_sigRepeatPattern = getIRPacket(pattern, location);
			_sigFunction = getIRPacket(function);
			_function = function; 
			_pattern = pattern;
			_location = location;

			// The fields were already overwritten above, so they hold the new (possibly null)
			// values when this throws.
			if (_sigRepeatPattern == null || _sigFunction == null) {
				throw new Exception("Could not get IR signal for: " + function + ", " + pattern + ", " + location);
			}

			StartSendingThread();
		}

		public bool WorkAroundForAnimatedDog {
			get { return _workAroundForAnimatedDog; }
			set {_workAroundForAnimatedDog = value; }
		}

		protected override void SendingLoop() {
			OdsTrace.Instance.WriteVerbose("sendingLoop is Started");

			try {
				lock (mutex) {
					// If the last packet went out 300 ms ago, waitTime = 1000 - 300 = 700 and the
					// loop sleeps 700 ms. After 1000 ms or more, waitTime is zero or negative and
					// there is no sleep.
					int waitTime = nextActionMinimumDelay_ms - (int)sendingStopwatch.ElapsedMilliseconds;
					if (waitTime > 0) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is sleeping [ms] = " + waitTime);
						Thread.Sleep(waitTime);
					}

					if (!RepeatSending) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is Stopped (Before sending)");
						return;
					}

					// Center uses the single "Center" signal, so no function packet is sent first.
					if (_location != Location.Center) {

						// With the flag set and Action chosen, a Light packet is looked up and
						// sent before the Action packet. Each send in this prefix is followed by a
						// 151 ms gap.
						if (_workAroundForAnimatedDog && _function == Function.Action) {
							redRat3.OutputModulatedSignal(getIRPacket(Function.Light));
							Thread.Sleep(nextSignalMinimumDelay_ms);
						}

						redRat3.OutputModulatedSignal(_sigFunction);
						Thread.Sleep(nextSignalMinimumDelay_ms);
					}

					// Repeats back to back with no delay until RepeatSending turns false.
					while (RepeatSending) {
						redRat3.OutputModulatedSignal(_sigRepeatPattern);

						sendingStopwatch.Restart();
					};
				}
			}
			catch (Exception e) {
				Disconnect();
				fireError(e);
			}

			OdsTrace.Instance.WriteVerbose("sendingLoop is Stopped");
		}

		internal IRPacket getIRPacket(Pattern pattern, Location location) {
			if (location == Location.Center) {
				return avDevice.GetSignal("Center");
			}
			// Pattern is converted to a 1-based number, so pattern value 2 gives "<location>
			// Pattern 3".
			string name = location.ToString() + " Pattern " + ((int)pattern + 1).ToString();
			return avDevice.GetSignal(name);
		}

		private static string FunctionToString(Function function) {
			switch (function) {
				case Function.Light: return "Light Pattern";
				case Function.LightAction: return "Light Action Pattern";
				case Function.LightActionSound: return "Light Action Sound Pattern";
				case Function.LightSound: return "Light Pattern";
				case Function.Action: return "Action Pattern";
				case Function.ActionSound: return "Action Sound Pattern";
				// Every function not listed above maps to plain "Pattern".
				default: return "Pattern";
			}
		}

		internal IRPacket getIRPacket(Function function) {
			return avDevice.GetSignal(FunctionToString(function));
		}

	}//c;
}//ns
