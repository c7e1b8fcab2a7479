/*
 * Defines how a measurement device is connected and identified. It covers connection state and
 * events, synchronous and asynchronous connects with an optional configuration, disconnects,
 * firmware, sound control and scanning helpers. It also offers device info with setters for serial
 * number and calibration date, and license reading. Errors arrive through ErrorReceived, and
 * detected devices are reported with their audiometer kind and options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using BriteMex.Drivers;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.License;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Data;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IMeasurementDevice {
        event EventHandler<Tuple<Audiometers, DeviceOptions>> DeviceDetectedEvent;
        bool Connected { get; }
        ConnectionState ConnectionState { get; }
        event EventHandler ConnectedChanged;
        Device Status { get; }

        /// <summary>
        /// Firmware tells its version. Version number readable,
        /// Dates like firmware installed, controller processing time and hardware controller processing time.
        /// </summary>
        IDictionary<string, string> DeviceInfoStrings { get; }
        object Configuration { get; set; }

        /// <summary>
        /// Connect and ConnectAsync each come with or without a configuration object;
        /// ConnectAsyncCancel and ConnectCompleted belong to the asynchronous form.
        /// </summary>
        void Connect();
        void Connect(object configuration);
        void ConnectAsync();
        void ConnectAsync(object configuration);
        void ConnectAsyncCancel();
        bool IsBusy { get; }
        event AsyncCompletedEventHandler ConnectCompleted;
        void Disconnect();
        void DisconnectAll();
        event ThreadExceptionEventHandler ErrorReceived;
        event EventHandler<FirmwareUpgradeAvailableEventArgs> FirmwareUpgradeAvailable;
        IFirmware Firmware { get; }
        IAudSoundControl AudSoundControl { get; }
        IDeviceScan DeviceScan { get; }
        IUsbDeviceScan UsbDeviceScan { get; }
        IDeviceInfo DeviceInfo { get; }
        /// <summary>
        /// Takes the serial number as a long, while IDeviceInfo exposes it as a string.
        /// </summary>
        void SetSerialNumber(long serialNumber);
        void SetDateOfLastCalibration(DateTime dateOfLastCalibration);
        /// <summary>
        /// Gets a device dependent identifier.
        /// </summary>
        short DeviceTypeId { get; }
        Version Version { get; }
        event EventHandler<RequestLicenseKeyEventArgs> RequestLicenseKey;
        /// <summary>
        /// Handlers get a CancelEventArgs whose Cancel flag they can set before connecting.
        /// </summary>
        event CancelEventHandler BeforeConnect;
        /// <summary>
        /// Returns a success flag and hands out the encrypted license bytes.
        /// </summary>
        bool ReadLicenseFromDevice(out byte[] encryptedLicense);
        string GetDeviceLicensingSchemaName();
        bool IsUsbAudiometerPresent(Audiometers audiometer);
        bool IsDeviceDetectionEnabled();
        void UpdateAudiometerStatus();
   }
}
