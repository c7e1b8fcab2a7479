using System;
using System.Threading;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// Access to the device shared by every process and instance that uses it: a named semaphore of
    /// one is held while an instance has access. Whoever wants access while another holds it sets a
    /// named request event; the holder then asks its giveAwayAccess callback and frees access if
    /// that agrees.
    /// </summary>
    public class InterProcessAccess : IDisposable
    {
        private readonly Semaphore _semaphore;
        private readonly EventWaitHandle _request;
        private readonly Func<bool> _giveAwayAccess;
        private readonly object _mutex = new object();
        private RegisteredWaitHandle _requestWait;

        public InterProcessAccess(string name, Func<bool> giveAwayAccess)
        {
            _semaphore = new Semaphore(1, 1, name);
            _request = new EventWaitHandle(false, EventResetMode.AutoReset, name + ".Request");
            _giveAwayAccess = giveAwayAccess;
        }

        public bool Access { get; private set; }

        /// <summary>
        /// Takes access when nobody holds it, without asking the holder.
        /// </summary>
        public bool GetAccessIfFree()
        {
            return Take(0);
        }

        /// <summary>
        /// Takes access, asking the holder to give it away; waits up to timeout ms (-1: no limit).
        /// </summary>
        public bool RequestAccess(int timeout = -1)
        {
            if (Take(0))
            {
                return true;
            }
            _request.Set();
            return Take(timeout);
        }

        public void FreeAccess()
        {
            lock (_mutex)
            {
                if (!Access)
                {
                    return;
                }
                Access = false;
                _requestWait.Unregister(null);
                _semaphore.Release();
            }
        }

        private bool Take(int timeout)
        {
            if (Access)
            {
                return true;
            }
            if (!_semaphore.WaitOne(timeout))
            {
                return false;
            }
            lock (_mutex)
            {
                Access = true;
                // Only the holder listens for requests, so a request is never lost to a waiter.
                _requestWait = ThreadPool.RegisterWaitForSingleObject(_request, (s, t) => OnRequest(), null, -1, false);
            }
            return true;
        }

        private void OnRequest()
        {
            if (Access && _giveAwayAccess())
            {
                FreeAccess();
            }
        }

        public void Dispose()
        {
            FreeAccess();
            _semaphore.Dispose();
            _request.Dispose();
        }
    }
}
