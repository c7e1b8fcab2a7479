using System.ComponentModel;
using System.Threading;
using BriteMex.Plugin;
using System;

namespace BriteMex.Drivers
{
    /// <summary>
    /// Covariant in the options type, so a device with derived options can be used where a base
    /// options type is expected.
    /// </summary>
    public interface IAudDevice<out TPortOptions> :
        IDevice<TPortOptions>,
        IServiceProvider,
        IDynamicEvents where TPortOptions : IDeviceOptions
    {
        /// <summary>
        /// create a new instance of the device using the current options
        /// </summary>
        /// <returns></returns>
        IAudDevice<TPortOptions> CreateNewInstance();

        /// <summary>
        /// the device component information, e.g. name, icon, info, etc.
        /// </summary>
        Device DeviceInfo { get; }

        /// <summary>
        /// has this device the specified service or is the service available through an inner component
        /// </summary>
        bool HasService(Type command);

        /// <summary>
        /// is the device capable of the given type
        /// </summary>
        bool IsCapableOf(Type type);

        /// <summary>
        /// is busy ?
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Configures whether Fiscal Printer driver should ignore Firmware warnings.
        /// </summary>
        bool IgnoreFwNAK { get; set; }

        /// <summary>
        /// using object cast options
        /// </summary>
        void SetOptionsWithCasting(object options);

        /// <summary>
        /// create new port using the current options
        /// </summary>
        IAudPort<TPortOptions> CreateNewPort();

        #region IDevice Members (asynchronous)
        void ConnectAsync();
        void ConnectAsyncCancel();
        /// <summary>
        /// Raised once a ConnectAsync call finishes, is cancelled, or fails; the error travels in
        /// the event args.
        /// </summary>
        event AsyncCompletedEventHandler ConnectCompleted;
        #endregion

        /// <summary>
        /// Executes a AUD command - blocking version
        /// </summary>
        /// <param name="command">A AUD command</param>
        void Execute(IDeviceCommand command);

        /// <summary>
        /// Shows the error captured in the Event ErrorRecieved
        /// </summary>
        event ThreadExceptionEventHandler ErrorReceived;

        /// <summary>
        /// Gets the port options supported by current device
        /// </summary>
        /// <returns>Port options</returns>
        Array GetPortOptions();


    }
}
