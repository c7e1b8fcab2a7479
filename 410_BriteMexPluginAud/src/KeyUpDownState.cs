/*
 * Holds an immutable snapshot of key handling state: modifier and channel flags, whether data was
 * stored, the responder flag, and the point status and time to store. Every property is get-only.
 * A change is made by building a new value from an old one, using a constructor that replaces
 * exactly one field and copies the other six.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud {
    internal struct KeyUpDownState {
        internal TPointStatus StorePointStatus { get; }
        internal int StoreTime { get; }
        internal bool AltGrDown { get; }
        internal bool ChannelAltGrOn { get; }
        internal bool ChannelSpaceOn { get; }
        internal bool DataWasStored { get; }
        internal bool ResponderOn { get; }

        /// <summary>
        /// This is the full constructor, and every copy constructor below routes through it.
        /// </summary>
        internal KeyUpDownState(bool altGrDown, bool channelAltGrOn, bool channelSpaceOn, 
            bool dataWasStored, bool responderOn, TPointStatus storePointStatus, int storeTime) {
            AltGrDown = altGrDown;
            ChannelAltGrOn = channelAltGrOn;
            ChannelSpaceOn = channelSpaceOn;
            StorePointStatus = storePointStatus;
            StoreTime = storeTime;
            ResponderOn = responderOn;
            DataWasStored = dataWasStored;
        }

        /// <summary>
        /// The five bool fields would give five constructors the same (bool, KeyUpDownState)
        /// signature. Each one therefore takes a trailing dummy of a distinct type only to pick the
        /// overload, and the dummy's value is never read. For example, new KeyUpDownState(true, s,
        /// default(IdAltGrDown)) returns s with only AltGrDown set to true.
        /// </summary>
        internal KeyUpDownState(bool altGrDown, KeyUpDownState oldState, IdAltGrDown dummy) :
            this(altGrDown, oldState.ChannelAltGrOn, oldState.ChannelSpaceOn, 
                oldState.DataWasStored, oldState.ResponderOn, oldState.StorePointStatus, oldState.StoreTime) { }

        internal KeyUpDownState(bool channelAltGrOn, KeyUpDownState oldState, 
            IdChannelAltGrOn dummy) :
            this(oldState.AltGrDown, channelAltGrOn, oldState.ChannelSpaceOn, 
                oldState.DataWasStored, oldState.ResponderOn, oldState.StorePointStatus, oldState.StoreTime) { }

        internal KeyUpDownState(bool channelSpaceOn, KeyUpDownState oldState, 
            IdChannelSpaceOn dummy) :
            this(oldState.AltGrDown, oldState.ChannelAltGrOn, channelSpaceOn, 
                oldState.DataWasStored, oldState.ResponderOn, oldState.StorePointStatus, oldState.StoreTime) { }

        internal KeyUpDownState(bool dataWasStored, KeyUpDownState oldState, IdDataWasStored dummy) :
            this(oldState.AltGrDown, oldState.ChannelAltGrOn, oldState.ChannelSpaceOn, 
                dataWasStored, oldState.ResponderOn, oldState.StorePointStatus, oldState.StoreTime) { }

        internal KeyUpDownState(bool responderOn, KeyUpDownState oldState, IdResponderOn dummy) :
            this(oldState.AltGrDown, oldState.ChannelAltGrOn, oldState.ChannelSpaceOn,
                oldState.DataWasStored, responderOn, oldState.StorePointStatus, oldState.StoreTime) { }

        /// <summary>
        /// This overload and the int overload below need no dummy, because TPointStatus and int
        /// already differ from bool.
        /// </summary>
        internal KeyUpDownState(TPointStatus storePointStatus, KeyUpDownState oldState) :
            this(oldState.AltGrDown, oldState.ChannelAltGrOn, oldState.ChannelSpaceOn, 
                oldState.DataWasStored, oldState.ResponderOn, storePointStatus, oldState.StoreTime) { }  

        internal KeyUpDownState(int storeTime, KeyUpDownState oldState) :
            this(oldState.AltGrDown, oldState.ChannelAltGrOn, oldState.ChannelSpaceOn, 
                oldState.DataWasStored, oldState.ResponderOn, oldState.StorePointStatus, storeTime) { }
    }
}
