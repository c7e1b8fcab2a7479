/*
 * Drives an XM5000 target through a RedRat device by repeating one IR packet whose name is built
 * from function, pattern and location. Start requires a connection and calls Stop. It then
 * resolves the packet, throwing if none exists, and starts the sending thread. SendingLoop waits
 * out the rest of 1000 ms since the last send, then repeats the packet until RepeatSending is
 * cleared. Exceptions disconnect the device and are passed to fireError.
 */
using System;
using System.Diagnostics;
using System.Threading;
using RedRat.IR;
using RedRat.RedRatDevice;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers.GarmeLia {
	public class NorveriaXM5000Device : NorveriaDevice {

		private const int nextActionMinimumDelay_ms = 1000;
		private const int nextSignalMinimumDelay_ms = 151;

		private IRPacket _sigRepeatPattern;
		private Stopwatch _sendingStopwatch = Stopwatch.StartNew();

		public NorveriaXM5000Device() : base("NorveriaXM5000") { }

		public override void Start(Function function, Pattern pattern, Location location) {
			OdsTrace.Instance.WriteVerbose("Start(" + function + ", " + pattern + ", " + location + ")");

			if (!IsConnected) {
				throw new Exception("Not Connected");
			}

			Stop();

			_sigRepeatPattern = getIRPacket(function, pattern, location);

			if (_sigRepeatPattern == null) {
				throw new Exception("Could not get IR signal for: " + function + ", " + pattern + ", " + location);
			}

			StartSendingThread();
		}

		/// <summary>
		/// Center always resolves to "Center", ignoring function and pattern.
		/// </summary>
		internal IRPacket getIRPacket(Function function, Pattern pattern, Location location) {
			if (location == Location.Center) {
				return avDevice.GetSignal("Center");
			}
			string signame = location.ToString();
			// Only Light and LightAction add a function word; other functions go straight to the
			// pattern suffix.
			switch (function) {
				case Function.Light: signame += " Light"; break;
				case Function.LightAction: signame += " Light Action 1"; break;
			}
			// Pattern becomes 1-based, so Light with pattern value 0 yields "<location> Light
			// Pattern 1".
			signame += " Pattern " + ((int)pattern + 1).ToString();
			return avDevice.GetSignal(signame);
		}

		protected override void SendingLoop() {
			OdsTrace.Instance.WriteVerbose("sendingLoop is Started");

			try {
				lock (mutex) {
					// Example: 250 ms since the last send gives 750 ms of sleep before anything is
					// sent.
					int waitTime = nextActionMinimumDelay_ms - (int)_sendingStopwatch.ElapsedMilliseconds;
					if (waitTime > 0) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is sleeping [ms] = " + waitTime);
						Thread.Sleep(waitTime);
					}

					if (!RepeatSending) {
						OdsTrace.Instance.WriteVerbose("sendingLoop is Stopped (Before sending)");
						return;
					}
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
	}//c
}//ns
