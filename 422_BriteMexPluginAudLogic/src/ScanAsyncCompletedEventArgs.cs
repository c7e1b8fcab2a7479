using System;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// End of an asynchronous device scan: the device configurations found (null when none).
    /// </summary>
    public class ScanAsyncCompletedEventArgs : AsyncCompletedEventArgs {
        private readonly object[] configurations;

        public ScanAsyncCompletedEventArgs(object[] configurations, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState) {
            this.configurations = configurations;
        }

        public object[] GetConfigurations() {
            return configurations;
        }
    }
}
