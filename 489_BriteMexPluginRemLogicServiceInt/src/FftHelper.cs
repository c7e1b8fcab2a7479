using System;
using BriteMex.Plugin.Rem.Data;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// The live-FFT helper bound to the REM storage (the VSM service's FftHelper, 523, does the peak
    /// and averaging there); the service interface only creates and disposes it.
    /// </summary>
    internal class FftHelper : IDisposable
    {
        private Storage storage;

        internal FftHelper(Storage storage)
        {
            this.storage = storage;
        }

        public void Dispose()
        {
            storage = null;
        }
    }
}
