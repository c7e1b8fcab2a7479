/*
 * Drives a VDS-1500 target through a RedRat device using one IR packet named from function and
 * location; pattern is not used. Start requires a connection and calls Stop. It then resolves that
 * packet and starts the sending thread. SendingLoop waits until 1000 ms have passed since the last
 * send, then repeats the packet until RepeatSending is cleared. Errors disconnect the device and
 * are reported through fireError.
 */
using System;
using System.Diagnostics;
using System.Threading;
using RedRat.IR;
using RedRat.RedRatDevice;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.GarmeLia {
	public class NorveriaVDS1500Device : NorveriaDevice {

		private const int nextActionMinimumDelay_ms = 1000;
		private const int nextSignalMinimumDelay_ms = 151;

		private IRPacket _sigRepeatPattern;
		private Stopwatch _sendingStopwatch = Stopwatch.StartNew();

		public NorveriaVDS1500Device() : base("VIDEO VRA VDS-1500") { }

		public override void Start(Function function, Pattern pattern, Location location) {
			OdsTrace.Instance.WriteVerbose("Start(" + function + ", " + location + ")");

			if (!IsConnected) {
				throw new Exception("Not Connected");
			}

			Stop();

			_sigRepeatPattern = getIRPacket(function, location);

			if (_sigRepeatPattern == null) {
				throw new Exception("could not get IR code for: " + GetSignalName(function, location));
			}

			StartSendingThread();
		}

		internal IRPacket getIRPacket(Function function, Location location) {
			return avDevice.GetSignal(GetSignalName(function, location));
		}

		/// <summary>
		/// Center always yields "Center", whatever the function. Otherwise Light gives
		/// "&lt;location&gt; Pattern", LightAction gives "&lt;location&gt; Action Pattern", and
		/// every other function gives "&lt;location&gt; Action".
		/// </summary>
		public string GetSignalName(Function function, Location location) {
			if (location == Location.Center) {
				return "Center";
			}
			string name = location.ToString();
			switch (function) {
				case Function.Light: name += " Pattern"; break;
				case Function.LightAction: name += " Action Pattern"; break;
				default: name += " Action"; break;
			}
			return name;
		}

		protected override void SendingLoop() {
			OdsTrace.Instance.WriteVerbose("sendingLoop is Started");

			try {
				lock (mutex) {
					// Counts from construction or from the last repeated send. Example: 400 ms
					// elapsed gives a 600 ms sleep.
					int waitTime = nextActionMinimumDelay_ms - (int)_sendingStopwatch.ElapsedMilliseconds;
					if (waitTime > 0) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is sleeping [ms] = " + waitTime);
						Thread.Sleep(waitTime);
					}

					if (!RepeatSending) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is Stopped (Before sending)");
						return;
					}
					// Sends continuously with no gap, restarting the stopwatch after each packet.
					while (RepeatSending) {
						redRat3.OutputModulatedSignal(_sigRepeatPattern);
						_sendingStopwatch.Restart();
					};
				}
			}
			catch (Exception e) {
				Disconnect();
				fireError(e);
			}

			OdsTrace.Instance.WriteVerbose("sendingLoop is Stopped");
		}
	
	}//c;
}//ns
