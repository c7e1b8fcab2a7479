/*
 * Simulates a port with no hardware. Connect and Disconnect only flip the flag that Connected
 * reports, Dispose clears it, and the constructor's options are kept for reading.
 */
using System;

namespace BriteMex.Drivers {
    public class DemoPort : IPort<DemoPortOptions>, IDisposable {

        private DemoPortOptions options;
        private bool connected;

        public DemoPort (DemoPortOptions options)
        {
            this.options = options;
        }

        public void Disconnect ()
        {
            connected = false;

        }

        public bool Connected {
            get { return connected; }
        }

        public void Connect ()
        {
            connected = true;

        }

        /// <summary>
        /// The argument is ignored; the options given to the constructor stay in place.
        /// </summary>
        public void Connect (object portOptions)
        {
            Connect ();
        }

        public DemoPortOptions Options {
            get { return options; }
        }

        public virtual void Dispose ()
        {
            connected = false;
        }

    }

}
