/*
 * Manual hardware tests that open, send to, close and scan with BTSerial against four remote
 * devices at fixed addresses, plus one test that drives two dongles directly through BTDongleDLL.
 * Nothing is asserted: a test passes by returning and fails by throwing, hanging, or through what
 * the trace log shows. scanFinished is set by the scan-progress handler and polled by
 * TestDeviceScanWhenConnected. readyToReceive marks the window in which ReceiveDataAfterConnect
 * accepts incoming bytes.
 */
namespace BriteMex.Drivers
{
    using System;
    using BriteMex.Diagnostics;

    public class UnitTest
    {

        //All addresses of available BT bricks
        private static byte[] hwAddr1 = new byte[] { 0x00, 0xa0, 0x96, 0x26, 0x30, 0x47 };
        private static byte[] hwAddr2 = new byte[] { 0x00, 0xa0, 0x96, 0x2d, 0x6b, 0xF0 };
        private static byte[] hwAddr3 = new byte[] { 0x00, 0x15, 0x83, 0x41, 0xF4, 0xC8 };
        private static byte[] hwAddr4 = new byte[] { 0x00, 0xa0, 0x96, 0x19, 0xe5, 0x51 };
        ConnectInfo btserial1ConnectInfo = new ConnectInfo(hwAddr1, "", "", "");
        ConnectInfo btserial2ConnectInfo = new ConnectInfo(hwAddr2, "", "", "");
        ConnectInfo btserial3ConnectInfo = new ConnectInfo(hwAddr3, "", "", "");
        ConnectInfo btserial4ConnectInfo = new ConnectInfo(hwAddr4, "", "", "");
        bool scanFinished;
        bool readyToReceive;
        int eventcount;

        /// <summary>
        /// Both links are open at once before either is closed.
        /// </summary>
        public void TestTwoConnections()
        {
            BTSerial serial1 = new BTSerial();
            BTSerial serial2 = new BTSerial();

            serial1.Open(btserial1ConnectInfo);
            serial2.Open(btserial2ConnectInfo);

            serial1.Close();
            serial2.Close();

            serial1.Dispose();
            serial2.Dispose();
        }

        /// <summary>
        /// Scans on a second instance while the first holds an open connection. A scan that never
        /// reports completion blocks the loop forever. Afterwards serial1.Open is called a second
        /// time on the already open instance.
        /// </summary>
        public void TestDeviceScanWhenConnected()
        {
            BTSerial serial1 = new BTSerial();
            IDeviceScan serial2 = new BTSerial();

            serial2.ScanEventSet.OnDeviceScanProgress += new DeviceScanProgressEventHandler(ScanEventSet_OnDeviceScanProgress);
            serial2.ScanEventSet.OnDeviceScanDeviceFound += new IConnectInfoEventHandler(ScanEventSet_OnDeviceScanDeviceFound);

            serial1.Open(btserial1ConnectInfo);

            scanFinished = false;
            serial2.DeviceScan("", false, new int[] { 0x1f00 });
            while (!scanFinished)
            {
                System.Threading.Thread.Sleep(100);
            }
            serial1.Open(btserial1ConnectInfo);

            serial1.Close();
            ((IDisposable)serial2).Dispose();
            serial1.Dispose();
        }


        void ScanEventSet_OnDeviceScanDeviceFound (object sender, IConnectInfoEventArgs e)
        {
        }

        void ScanEventSet_OnDeviceScanProgress (object sender, DeviceScanProgressEventArgs e)
        {
            // The scan counts as finished once the scanned-port count equals the total.
            if (e.Value.PortsTotal == e.Value.PortsScanned)
            {
                scanFinished = true;
            }
        }

        /// <summary>
        /// Returns a new 13-byte array on each call. Bytes 0 to 6 are a fixed header. Byte 7
        /// differs per message: 4 here, 99 in DataSendTest. Bytes 8 and 9 hold the payload length
        /// high byte first, so len 3 gives 0 and 3. The three payload bytes are 0, 0, 200.
        /// </summary>
        private byte[] GetBTNameCommmand()
        {
            int len = 3;
            byte[] command = new byte[len + 10];

            command[0] = 64;
            command[1] = 67;
            command[2] = 79;
            command[3] = 77;
            command[4] = 67;
            command[5] = 79;
            command[6] = 77;
            command[7] = 4;
            command[8] = (byte)(len / 256);
            command[9] = (byte)(len % 256);

            command[10] = 0;
            command[11] = 0;

            command[12] = (byte)200;
            return command;
        }


        public void DataSendTest()
        {
            BTSerial serial1 = new BTSerial();
            byte[] command;
            byte dataStartValue = 0;

            Int32 dataLength;
            int i;

            // The length bytes become 502 / 256 = 1 and 502 % 256 = 246, and the whole command is
            // 512 bytes.
            dataLength = 502;
            command = new byte[dataLength + 10];
            serial1.Open(btserial3ConnectInfo);

            command[0] = 64;
            command[1] = 67;
            command[2] = 79;
            command[3] = 77;
            command[4] = 67;
            command[5] = 79;
            command[6] = 77;
            command[7] = 99;
            command[8] = (byte)(dataLength / 256);
            command[9] = (byte)(dataLength % 256);

            // The byte counter wraps after 255, so the payload runs 0 to 255 and then 0 to 245.
            for (i = 10; i < 10 + dataLength; i++) command[i] = dataStartValue++;

            //Test transfer of lot of data
            serial1.Send(command);
            serial1.Send(command);
            serial1.Send(command);

            serial1.Close();
        }

        //receive data and call close function after reception of event in order to check crash in library
        public void ReceiveDataAfterConnect()
        {
            BTSerial serial1 = new BTSerial();
            serial1.SerialComEventSet.ByteReady += new ByteEventHandler(SerialComEventSet_ByteReady);
            byte[] command;

            // Runs ten open, send, close cycles on one instance. readyToReceive is true only from
            // just before Send until Close has returned, so any byte delivered outside that window
            // makes the ByteReady handler throw.
            for (int cnt = 0; cnt < 10; cnt++)
            {
                readyToReceive = false;
                serial1.Open(btserial2ConnectInfo);
                // wait untill port is completly oppened
                System.Threading.Thread.Sleep(500);
                command = GetBTNameCommmand();
                OdsTrace.Instance.WriteVerbose("Call Send");
                readyToReceive = true;
                serial1.Send(command);
                OdsTrace.Instance.WriteVerbose("Send returned");
                // Wait til answear is completly back
                System.Threading.Thread.Sleep(300);
                OdsTrace.Instance.WriteVerbose("Call Close");
                serial1.Close();

                OdsTrace.Instance.WriteVerbose("Close returned");
                readyToReceive = false;
                // Bricks need some rest, otherwise something fails (due to pairing and connection setup)
                System.Threading.Thread.Sleep(2000);

            }
        }


        void SerialComEventSet_ByteReady(object sender, ByteEventArgs e)
        {
            if (readyToReceive == false)
                throw new NotImplementedException();
        }

        //Check if we could control 2 donlges from same process
        public void MultipleDonglesTest()
        {
            // Needs at least two matching dongles, because handles[0] and handles[1] are used
            // unconditionally. Both remote devices are given the ASCII PIN 1234.
            t_btslib_usb_entry[] interEntry = new t_btslib_usb_entry[20];
            ushort count = 0;
            IntPtr[] handles = new IntPtr[20];
            byte[] pin = new byte[] { (byte)'1', (byte)'2', (byte)'3', (byte)'4' };
            UInt32 done = 0;
            UInt32 reaed = 0;
            byte[] data = new byte[100];
            byte[] data2 = new byte[100];
            BTSLIB_RETURN_CODE retCode;

            // Finds up to 20 dongles using 0xC33 and the same product id as OtoAirHandler.PID;
            // count tells how many interEntry slots were filled.
            retCode = BTDongleDLL.btslib_scan_usb(0xC33, 0x25, interEntry, 20, ref count);

            
            for (int x = 0; x < count; x++)
            {
                //Open Dongles
                BTDongleDLL.btslib_connect_usb(ref interEntry[x], ref handles[x]);
                // Rx timeout 0 and tx timeout 2000, in the argument order Set_Timeout_Bt also
                // uses.
                BTDongleDLL.btslib_set_timeout_bt(handles[x], 0, 2000);
            }
            // Connect both to BT Bricks
            BTDongleDLL.btslib_connect_bt(handles[0], hwAddr2, pin);
            BTDongleDLL.btslib_connect_bt(handles[1], hwAddr4, pin);

            //Actual send packets
            BTDongleDLL.btslib_write_bt(handles[0], GetBTNameCommmand(), (uint)GetBTNameCommmand().Length, ref done);
            BTDongleDLL.btslib_write_bt(handles[1], GetBTNameCommmand(), (uint)GetBTNameCommmand().Length, ref reaed);
            // The pause lets both remote devices answer before each read asks for up to 100 bytes.
            System.Threading.Thread.Sleep(500);

            //receive answears on both ports
            BTDongleDLL.btslib_read_bt(handles[0], data, 100, ref done);
            BTDongleDLL.btslib_read_bt(handles[1], data2, 100, ref reaed);
            

            // Diconnect from BT and USB
            for (int x = 0; x < count; x++)
            {
                // All Bluetooth links are closed before any USB handle is released.
                BTDongleDLL.btslib_disconnect_bt(handles[x]);
                
            }

            for (int x = 0; x < count; x++)
            {

                BTDongleDLL.btslib_disconnect_usb(handles[x]);
            }



        }

        /// <summary>
        /// Subscribes both instances and then sleeps in an endless loop, so this method never
        /// returns; the handlers only increment eventcount.
        /// </summary>
        private void hwMonitorEventTest()
        {
            BTSerial serial1 = new BTSerial();
            serial1.BTTechnologyChangedEvent += new BoolEventHandler(btserial1_BTTechnologyChangedEvent);
            BTSerial serial2 = new BTSerial();
            serial2.BTTechnologyChangedEvent += new BoolEventHandler(btserial2_BTTechnologyChangedEvent);
            

            //wait here for events
            while (true)
            {
                System.Threading.Thread.Sleep(100);
            }

        }

        void btserial1_BTTechnologyChangedEvent(object sender, BoolEventArgs e)
        {
            eventcount++;
        }

        void btserial2_BTTechnologyChangedEvent(object sender, BoolEventArgs e)
        {
            eventcount++;
        }
       
        
    }
}
