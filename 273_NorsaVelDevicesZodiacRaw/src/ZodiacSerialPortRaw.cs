using System;
using System.IO.Ports;

namespace NorsaVel.Devices.ZodiacRaw
{
    /// <summary>
    /// The Zodiac's USB serial port (a CDC device: the line settings are not used by the device).
    /// </summary>
    public class ZodiacSerialPortRaw : ISerialPortRaw
    {
        private readonly SerialPort _port = new SerialPort { BaudRate = 115200, ReadTimeout = 100, WriteTimeout = 2000 };
        private readonly byte[] _buffer = new byte[8192];

        public string PortName
        {
            get { return _port.PortName; }
            set { _port.PortName = value; }
        }

        public bool IsOpen
        {
            get { return _port.IsOpen; }
        }

        public void Open()
        {
            _port.Open();
        }

        /// <summary>
        /// The bytes that came, waiting up to 100 ms; none when nothing came.
        /// </summary>
        public byte[] ReadDataReceived()
        {
            try
            {
                int count = _port.Read(_buffer, 0, _buffer.Length);
                var read = new byte[count];
                Array.Copy(_buffer, read, count);
                return read;
            }
            catch (TimeoutException)
            {
                return new byte[0];
            }
        }

        public void Write(string buffer)
        {
            var bytes = new byte[buffer.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)buffer[i];
            }
            _port.Write(bytes, 0, bytes.Length);
        }

        public void Close()
        {
            _port.Close();
        }

        public void Dispose()
        {
            _port.Dispose();
        }
    }
}
