/*
 * Disposable serial port abstraction: open or close the port named by PortName, write text, and
 * read received data as bytes.
 */
using System;

namespace NorsaVel.Devices.ZodiacRaw
{
    public interface ISerialPortRaw : IDisposable
    {
        void Open();
        bool IsOpen { get; }
        byte[] ReadDataReceived();

        string PortName { get; set; }

        void Close();
        void Write(string buffer);
    }
}
