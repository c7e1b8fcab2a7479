/*
 * Holds one shared connection to an audio device through a lazily created static device object and
 * a lazily created singleton whose constructor subscribes to the device's connection, completion
 * and error events. Each handler runs its work through Synchronizer. The handlers keep the
 * connected flag up to date, check that the device and disk firmware versions match, and set up or
 * dispose PC audio data. They then raise ConnectedChanged and ConnectCompleted for subscribers.
 * Connect and TestConnect store the caller's synchronizing object in SynchronizerHelper before
 * connecting asynchronously or synchronously.
 */
using System;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using System.ComponentModel;
using System.Threading;
using Jalvetro.AURICALCalibSoundCard.Logic.Properties;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Diagnostics;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    public class Connection
    {
        private static Connection _connectionData;
        /// <summary>
        /// Only Instance calls this, and only while _connectionData is null, so these handlers are
        /// attached to the shared device once per created singleton.
        /// </summary>
        private Connection()
        {
            SparcDevice.ConnectedChanged += device_ConnectedChanged;
            SparcDevice.ConnectCompleted += device_ConnectCompleted;
            SparcDevice.ErrorReceived += device_ErrorReceived;
        }

        public static Connection Instance
        {
            get
            {
                if (_connectionData == null)
                    _connectionData = new Connection();
                return _connectionData;
            }
        }

        private bool _isConnected = false;



        private static SparcAudDevice _sparcDevice;
        public static SparcAudDevice SparcDevice
        {
            get
            {
                if (_sparcDevice == null){
                    // The device is built on first read with fixed settings, and every later read
                    // returns the same object.
                    _sparcDevice = new SparcAudDevice(false);
                    _sparcDevice.IgnoreFwNAK = false;
                    _sparcDevice.Dont_SetActiveModule = true;
                }
                return _sparcDevice;
            }
        }

        public bool IsConnected()
        {
            return _isConnected;                                   
        }

        /// <summary>
        /// On Connected with mismatched firmware, the handler shows an error, disconnects and
        /// returns before ConnectedChanged is raised, so subscribers never hear of that connection.
        /// On any other state it clears the flag and disposes the audio data.
        /// </summary>
        void device_ConnectedChanged(DeviceConnectionState obj)
        {
            Synchronizer.GetInstance(null).Synchronize(
                (b) =>
                {
                    if (obj == DeviceConnectionState.Connected)
                    {
                        if (!SilabsOK())
                        {
                            ErrorHandling.ShowError(Resources.ErrorMsg_IncorrectFW);
                            Disconnect();
                            _isConnected = false;
                            return;
                        }
                        _isConnected = true;
                        // Speaker mode and audio initialization happen only after the firmware
                        // check passes.
                        Communication.Set_DeviceInSpkMode();
                        PCAudioData.Initialize();
                    }
                    else
                    {
                        _isConnected = false;
                        PCAudioData.Dispose();
                    }
                    if (ConnectedChanged != null)
                        ConnectedChanged(obj);
                }
            );
        }

        void device_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The success branch does nothing; on error the no-connection message is shown, and in
            // both cases the event is forwarded with the original sender and arguments.
            Synchronizer.GetInstance(null).Synchronize(
               (b) =>
               {
                   if (e.Error == null)
                   {
                   }
                   else
                   {
                       ErrorHandling.ShowError(Resources.ErrorMsg_NoConnection);
                   }

                   if (ConnectCompleted != null)
                       ConnectCompleted(sender, e);

               }
            );
        }

        public event Action<DeviceConnectionState> ConnectedChanged;
        public event AsyncCompletedEventHandler ConnectCompleted;
        /// <summary>
        /// This returns true only when the disk and device versions are equal. For example, device
        /// 1.2.0 against disk 1.3.0 gives false, and the caller then reports incorrect firmware and
        /// disconnects.
        /// </summary>
        private bool SilabsOK()
        {
            try
            {
                IGetDeviceInfoCommand cmd = SparcDevice.GetService(typeof(IGetDeviceInfoCommand)) as IGetDeviceInfoCommand;
                SparcDevice.Execute(cmd);
                Version deviceVer = cmd.DeviceVersion;
                Version diskVer = cmd.DiskVersion;
                Version minVer = cmd.MinimumVersion;
                return diskVer == deviceVer;
            }
            catch
            {
                // Any failure while querying the device, including a null command from GetService,
                // is reported as an incorrect firmware version.
                return false;
            }
        }

        void device_ErrorReceived(object sender, ThreadExceptionEventArgs e)
        {
            // The device is disconnected before the error is passed on to ErrorHandling.
            Synchronizer.GetInstance(null).Synchronize(
                  (b) =>
                  {
                      SparcDevice.Disconnect();
                      ErrorHandling.SendDeviceError(sender, e);
                  }
               );
        }

        public void Connect(ISynchronizeInvoke syncObject)
        {
            SynchronizerHelper.SyncObject = syncObject;
            SparcDevice.ConnectAsync();
        }
        public void TestConnect(ISynchronizeInvoke syncObject)
        {
            SynchronizerHelper.SyncObject = syncObject;
            // This calls the synchronous Connect rather than ConnectAsync, so ConnectCompleted may
            // not be involved.
            SparcDevice.Connect();

        }
        public void Disconnect()
        {
            // The Connected check runs through the synchronizer and writes this captured local,
            // and Disconnect is called only when the device still reported being connected.
            bool doDisconnect = true;
            Synchronizer.GetInstance(null).Synchronize(
                (b) =>
                {
                    if (!SparcDevice.Connected)
                        doDisconnect = false;
                }
             );
            if (doDisconnect)
                SparcDevice.Disconnect();
        }

        public void DisposeDevice()
        {
            // _sparcDevice is not reset here, so later reads of SparcDevice return this same
            // object.
            SparcDevice.Dispose();
        }

        public void ConnectCancel()
        {
            // This cancels a connection attempt started by Connect through ConnectAsync.
            SparcDevice.ConnectAsyncCancel();
        }
    }
}
