/*
 * Presents a BTSerial driver as the platform's IBtSerial. Each operation is passed to the one
 * driver instance created in the constructor. Driver scan error codes are converted with
 * ScanErrorCodes.ToPlatform. The two event-set properties wrap the driver's event sets in the
 * platform adapter classes, create them on first access and cache them. This way every caller gets
 * the same wrapper, and with it the same subscriptions.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.BtSerial.Interface;
using BriteMex.Drivers;
using IConnectInfo = ValdaVan.Modules.Common.BtSerial.Interface.IConnectInfo;
using IEventSetForScanning = ValdaVan.Modules.Common.BtSerial.Interface.IEventSetForScanning;
using IEventSetForSerialCom = ValdaVan.Modules.Common.BtSerial.Interface.IEventSetForSerialCom;
using ScanErrorCode = ValdaVan.Modules.Common.BtSerial.Interface.ScanErrorCode;

namespace BriteMex.Plugin.Immittance2
{
    [RegisterType(typeof(IBtSerial))]
    public class OtoAirAdapter : IBtSerial, ICompositionDependency
    {
        private readonly BTSerial _btSerial;
        private int _priority;
        /// <summary>
        /// Both caches are keyed by the readonly _btSerial, so each one holds at most one entry.
        /// </summary>
        private readonly Dictionary<object, IEventSetForScanning> _eventSetsForScanning = new Dictionary<object, IEventSetForScanning>();
        private readonly Dictionary<object, IEventSetForSerialCom> _eventSetsForSerialCom = new Dictionary<object, IEventSetForSerialCom>();
        
        /// <summary>
        /// Priority defaults to 10 and cannot be changed after construction.
        /// </summary>
        public OtoAirAdapter(int priority = 10)
        {
            _btSerial = new BTSerial();
            _priority = priority;
        }

        public ScanErrorCode Authenticate(string deviceAddress, ref string newComPort)
        {
            return ScanErrorCodes.ToPlatform(_btSerial.Authenticate(deviceAddress, ref newComPort));
        }

        public void DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray)
        {
            ((IBTSerial)_btSerial).DeviceScan(friendlyNamePrefix, withRepair, codArray);
        }

        public void AbortDeviceScan()
        {
            _btSerial.AbortDeviceScan();
        }

        public void Dispose()
        {
            _btSerial.Dispose();
        }

        public void Close()
        {
            _btSerial.Close();
        }

        public bool Open(IConnectInfo connectInfo)
        {
            // Only the MAC address is passed to the driver; the port, friendly name and serial
            // number are replaced with empty strings. A null connectInfo throws a
            // NullReferenceException here.
            return _btSerial.Open(new ConnectInfo(connectInfo.MACAddress, "", "", ""));
        }

        public ScanErrorCode RemoveDevice(string deviceAddress)
        {
            return ScanErrorCodes.ToPlatform(_btSerial.RemoveDevice(deviceAddress));
        }

        public ScanErrorCode RepairConnection(string deviceAddress, ref string comPort)
        {
            // The driver may update comPort through the ref parameter, and that value reaches the
            // caller unchanged.
            return ScanErrorCodes.ToPlatform(_btSerial.RepairConnection(deviceAddress, ref comPort));
        }

        public void Send(byte tosend)
        {
            _btSerial.Send(tosend);
        }

        public void Send(byte[] tosend)
        {
            _btSerial.Send(tosend);
        }

        public void ThrowException(string reason)
        {
            _btSerial.ThrowException(reason);
        }

        public void SerialPoll(out byte[] received)
        {
            // The received buffer comes straight from the driver without any conversion.
            _btSerial.SerialPoll(out received);
        }

        public int Priority
        {
            get { return _priority; }
        }

        public string DonglePortName
        {
            get { return ((IBTSerial)_btSerial).DonglePortName; }
        }

        public bool IsAvailalable
        {
            get { return _btSerial.IsAvailalable; }
        }

        public bool Online
        {
            get { return _btSerial.Online; }
        }


        public bool ScanningDevices
        {
            get { return _btSerial.ScanningDevices; }
        }

        public IEventSetForScanning ScanEventSet
        {
            get 
            {
                // The wrapper is created lazily and only once. Returning a new wrapper on each get
                // would add another set of driver subscriptions and separate handlers that earlier
                // subscribers never hear from.
                if (!_eventSetsForScanning.ContainsKey(_btSerial))
                {
                    _eventSetsForScanning.Add(_btSerial, new EventSetForScanningImplementation(_btSerial.ScanEventSet));
                }
                return _eventSetsForScanning[_btSerial];
            }
        }

        public IEventSetForSerialCom SerialComEventSet
        {
            get 
            {
                // As with ScanEventSet, one cached wrapper per driver means a single subscription
                // to the driver's serial events, shared by every caller.
                if (!_eventSetsForSerialCom.ContainsKey(_btSerial))
                {
                    _eventSetsForSerialCom.Add(_btSerial, new EventSetsForSerialComImplementation(_btSerial.SerialComEventSet));
                }
                return _eventSetsForSerialCom[_btSerial]; 
            }
        }
    }
}
