using System;
using NorsaVel.Devices.ZodiacRaw.Commands;
using System.Threading;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// Collects the BINDATA records that follow DOWNLOADDDR. Each record is
    /// "BINDATA address count $base64;", address being where its bytes lie in DDR.
    /// </summary>
    internal class DdrDownloader
    {
        private readonly int _ddrAddress;
        private readonly Action<string[]> _log;
        private readonly AutoResetEvent _received = new AutoResetEvent(false);
        private int _count;

        public DdrDownloader(string ddrAddress, int length, Action<string[]> log)
        {
            _ddrAddress = ddrAddress.ToInt();
            _log = log;
            Data = new byte[length];
        }

        public byte[] Data { get; private set; }

        public void SetBinData(string[] argv)
        {
            byte[] bytes = Convert.FromBase64String(argv[2].TrimStart('$'));
            if (bytes.Length != argv[1].ToInt())
            {
                throw new Exception("Wrong BINDATA (length)");
            }
            Array.Copy(bytes, 0, Data, argv[0].ToInt() - _ddrAddress, bytes.Length);
            Interlocked.Add(ref _count, bytes.Length);
            _received.Set();
        }

        /// <summary>
        /// Waits until all bytes have come; throws when none came for 2 s.
        /// </summary>
        public void WaitForBinData(string answer)
        {
            _log(new[] { "DDRDownload ", answer });
            while (_count < Data.Length)
            {
                if (!_received.WaitOne(2000))
                {
                    throw new TimeoutException("DDRDownload got " + _count + " of " + Data.Length + " bytes");
                }
            }
        }
    }
}
