/*
 * Forwards a driver's serial-communication events as the platform's Action-based events. The
 * constructor subscribes to the driver's single-byte, byte-array, port-closed and
 * receive-exception events. Each handler unwraps the value from its EventArgs and raises the
 * platform event of the same name.
 */
using System;
using ValdaVan.Modules.Common.BtSerial.Interface;
using BriteMex.Drivers;
using IEventSetForSerialCom = ValdaVan.Modules.Common.BtSerial.Interface.IEventSetForSerialCom;

namespace BriteMex.Plugin.Immittance2
{
    internal class EventSetsForSerialComImplementation : IEventSetForSerialCom
    {
        /// <summary>
        /// Forwarding starts at construction, and the driver keeps a reference to this object
        /// through these subscriptions.
        /// </summary>
        public EventSetsForSerialComImplementation(BriteMex.Drivers.IEventSetForSerialCom iEventSetForSerialCom)
        {
            iEventSetForSerialCom.ByteReady += SerialComEventSet_ByteReady;
            iEventSetForSerialCom.BytesReady += SerialComEventSet_BytesReady;
            iEventSetForSerialCom.PortClosed += SerialComEventSet_PortClosed;
            iEventSetForSerialCom.ReceiveException += SerialComEventSet_ReceiveException;
        }
        private void SerialComEventSet_ByteReady(object sender, ByteEventArgs e)
        {
            // The local copy guards against the last subscriber leaving between the check and the
            // call. A null EventArgs is dropped without raising anything.
            var localErrorEvent = ByteReady;
            if (localErrorEvent != null && e != null)
            {
                localErrorEvent(e.Value_);
            }
        }

        private void SerialComEventSet_BytesReady(object sender, BytesEventArgs e)
        {
            var localErrorEvent = BytesReady;
            if (localErrorEvent != null && e != null)
            {
                localErrorEvent(e.Value_);
            }
        }

        private void SerialComEventSet_PortClosed(object sender, BoolEventArgs e)
        {
            var localErrorEvent = PortClosed;
            if (localErrorEvent != null && e != null)
            {
                // The bool in the driver's BoolEventArgs is passed through unchanged, with no
                // interpretation here.
                localErrorEvent(e.Value);
            }
        }

        private void SerialComEventSet_ReceiveException(object sender, ExceptionEventArgs e)
        {
            var localErrorEvent = ReceiveException;
            if (localErrorEvent != null && e != null)
            {
                localErrorEvent(e.Value);
            }
        }

        public event Action<byte> ByteReady;
        public event Action<byte[]> BytesReady;
        public event Action<bool> PortClosed;
        public event Action<Exception> ReceiveException;
    }
}
