/*
 * Relays six kinds of sound-control notifications (play state, record state, VU data, remaining
 * time, CD presence and automatic stop) to subscribers, each through a pair of Sync and Async
 * events. A protected handler for each kind hands both events, the sender, the arguments and that
 * kind's own IAsyncResult field to the inherited SendEvent. Three handlers first drop any
 * notification whose sender is not _primarySoundPlayer. So those three kinds reach subscribers
 * only after that field is set.
 */
using System;
using BriteMex.LowLevelUtility;
using IxbeVel.MediaConfiguration;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.UI.Components;
using System.Windows.Forms;
using System;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using BriteMex.SoundUtility;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Data.Rem_200;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.ExternalTargetRule;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;
using BriteMex.Plugin.Rem.Logic.ParkingSensor;
using BriteMex.Plugin.Rem.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Logic.IMC;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.License;
using BriteMex.Drivers.DeviceTypes;
using NorsaVel.WpfMvvm;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// Abstract, so a derived type must be created. It is expected to attach these handlers to
    /// sound controls and set _primarySoundPlayer.
    /// </summary>
    public abstract class PlayerControlEventSync : EventSync
    {
        /// <summary>
        /// The only sender whose remaining-time, CD-presence and auto-stop notifications are
        /// forwarded. While it is null, any non-null sender is dropped.
        /// </summary>
        protected internal RemSoundControl _primarySoundPlayer;
#pragma warning disable 67
        public event EventHandler<BriteMex.Plugin.EventArgs<PlayStateInfo>> PlayStateChangedSync;
        public event EventHandler<BriteMex.Plugin.EventArgs<PlayStateInfo>> PlayStateChangedAsync;
        /// <summary>
        /// Each event kind has its own result slot, so an async dispatch of one kind does not share
        /// state with another.
        /// </summary>
        private System.IAsyncResult playStateChangedAsyncResult;
        /// <summary>
        /// Virtual, so a derived class can filter or add work before forwarding. It has no sender
        /// check, so play states from any sound control are relayed.
        /// </summary>
        protected internal virtual void PlayStateChanged(
            object sender,
            BriteMex.Plugin.EventArgs<PlayStateInfo> e)
        {
            // The field is passed by ref so SendEvent can read and replace the handle kept for
            // this event between calls.
            SendEvent(
                PlayStateChangedSync, 
                PlayStateChangedAsync, 
                sender,
                e,
                ref playStateChangedAsyncResult);
        }
        
        /// <summary>
        /// Record-state events reuse the PlayState type from the sound utility library as their
        /// payload.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<BriteMex.SoundUtility.PlayState>> RecordStateChangedSync;
        public event EventHandler<BriteMex.Plugin.EventArgs<BriteMex.SoundUtility.PlayState>> RecordStateChangedAsync;
        private System.IAsyncResult recordStateChangedAsyncResult;
        /// <summary>
        /// Not virtual and unfiltered: record-state changes from every sender are forwarded.
        /// </summary>
        protected internal void RecordStateChanged(
            object sender,
            BriteMex.Plugin.EventArgs<BriteMex.SoundUtility.PlayState> e)
        {
            SendEvent(
                RecordStateChangedSync, 
                RecordStateChangedAsync, 
                sender,
                e,
                ref recordStateChangedAsyncResult);
        }
        
        /// <summary>
        /// VU data events carry the shared state-store VuData type.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>> VuDataChangedSync;
        public event EventHandler<BriteMex.Plugin.EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>> VuDataChangedAsync;
        private System.IAsyncResult vuDataChangedAsyncResult;
        /// <summary>
        /// Forwards VU levels from any sender. There is no check against _primarySoundPlayer.
        /// </summary>
        protected internal void VuDataChanged(
            object sender,
            BriteMex.Plugin.EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData> e)
        {
            SendEvent(
                VuDataChangedSync, 
                VuDataChangedAsync, 
                sender,
                e,
                ref vuDataChangedAsyncResult);
        }
        
        public event EventHandler<BriteMex.Plugin.EventArgs<TimeSpan>> RemainingTimeChangedSync;
        public event EventHandler<BriteMex.Plugin.EventArgs<TimeSpan>> RemainingTimeChangedAsync;
        private System.IAsyncResult remainingTimeChangedAsyncResult;
        /// <summary>
        /// Unlike its three siblings this handler is protected rather than protected internal, so
        /// only derived classes can call it directly.
        /// </summary>
        protected virtual void RemainingTimeChanged(
            object sender,
            BriteMex.Plugin.EventArgs<TimeSpan> e)
        {
            // Sender is typed as object, so this is a reference comparison. A second sound
            // control's countdown is therefore ignored.
            if (sender != _primarySoundPlayer) return;
            SendEvent(
                RemainingTimeChangedSync, 
                RemainingTimeChangedAsync, 
                sender,
                e,
                ref remainingTimeChangedAsyncResult);
        }
        
        public event EventHandler<BriteMex.Plugin.EventArgs<bool>> CdIsPresentChangedSync;
        public event EventHandler<BriteMex.Plugin.EventArgs<bool>> CdIsPresentChangedAsync;
        private System.IAsyncResult cdIsPresentChangedAsyncResult;
        /// <summary>
        /// Forwards whether a CD is present. Only the primary player's reports are passed on.
        /// </summary>
        protected internal void CdIsPresentChanged(
            object sender,
            BriteMex.Plugin.EventArgs<bool> e)
        {
            // Same reference filter as for remaining time, so only the primary player's CD state
            // is published.
            if (sender != _primarySoundPlayer) return;
            SendEvent(
                CdIsPresentChangedSync, 
                CdIsPresentChangedAsync, 
                sender,
                e,
                ref cdIsPresentChangedAsyncResult);
        }
        
        /// <summary>
        /// Uses plain EventHandler because an automatic stop carries no payload.
        /// </summary>
        public event EventHandler PlayingAutoStoppedSync;
        public event EventHandler PlayingAutoStoppedAsync;
        private System.IAsyncResult playingAutoStoppedAsyncResult;
        protected internal virtual void PlayingAutoStopped(
            object sender,
            EventArgs e)
        {
            // Auto-stop notifications from other sound controls are discarded here, before both
            // events.
            if (sender != _primarySoundPlayer) return;
            SendEvent(
                PlayingAutoStoppedSync, 
                PlayingAutoStoppedAsync, 
                sender,
                e,
                ref playingAutoStoppedAsyncResult);
        }
#pragma warning restore 67

    }
}
