/*
 * Reports device status, which commands and types a device supports, and its transducer
 * information. It offers both the active device and the real device as separate properties. It
 * raises ConnectedChanged and answers whether the device is ready for portable speech.
 */
using System;
using System.Collections.Generic;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IDeviceService {

        #region Status

        bool IsBusy { get; }
        bool Connected { get; }
        bool HasService(Type command);
        bool IsCapableOf(Type type);
        void GetTransducerInfo(out Dictionary<Transducers, TransducerInfo> transducerInfoList);
        #endregion

        #region Provider
        IAudDevice<IDeviceOptions> Device { get; }
        IAudDevice<IDeviceOptions> RealDevice { get; }
        #endregion

        #region Delegates

        event EventHandler ConnectedChanged;
        bool IsReadyForPortableSpeech();
        #endregion
    }
}
