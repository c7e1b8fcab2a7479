/*
 * Relays player-control notifications (play and record state, VU levels, remaining time, CD
 * presence and automatic playback stop) to subscribers through paired Sync and Async events. Each
 * protected internal notify method unwraps the incoming sound-control arguments into a generic
 * EventArgs payload. It then hands both handler lists, the sender and that payload to the
 * inherited SendEvent, together with that event's own IAsyncResult field passed by reference.
 * Implementations call the notify methods, and subscribers choose which member of each pair to
 * attach to.
 */
namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
	using System;
	using BriteMex.SoundUtility;
	using BriteMex.Plugin.Vsm.Data.Configuration;
	using BriteMex.Plugin.Vsm.VsmTypes;
	using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

#pragma warning disable 1591
	#region Delegates

	/// <summary>
	/// Declares no abstract members of its own, and the notify methods are protected internal, so
	/// events can be raised only from subclasses or from code in the same assembly.
	/// </summary>
	public abstract class PlayerControlEventSync : EventSync
	{
		#region State/Data Events

		// Sync and async versions for subscribers
		public event EventHandler<EventArgs<PlayState>> PlayStateChangedSync;
		public event EventHandler<EventArgs<PlayState>> PlayStateChangedAsync;

		// The notify method is used to let the implementation send the events
		protected internal void PlayStateChanged(
			object sender,
			BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.PlayStateEventArgs e)
			=> this.SendEvent(
				this.PlayStateChangedSync,
				this.PlayStateChangedAsync,
				sender,
				new EventArgs<PlayState>(e.NewState),
				ref this.playStateChangedAsyncResult);

		public event EventHandler<EventArgs<PlayState>> RecordStateChangedSync;
		public event EventHandler<EventArgs<PlayState>> RecordStateChangedAsync;
		/// <summary>
		/// Record state reuses PlayStateEventArgs and the PlayState type, so recording reports
		/// through the same enum values as playback.
		/// </summary>
		protected internal void RecordStateChanged(
			object sender,
			BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.PlayStateEventArgs e)
			=> this.SendEvent(
				this.RecordStateChangedSync,
				this.RecordStateChangedAsync,
				sender,
				new EventArgs<PlayState>(e.NewState),
				ref this.recordStateChangedAsyncResult);

		public event EventHandler<EventArgs<
			BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>> VuDataChangedSync;
		public event EventHandler<EventArgs<
			BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>> VuDataChangedAsync;
		/// <summary>
		/// Needs a block body because a new VuData is built on each call from the left and right
		/// levels before dispatch, so subscribers receive their own object rather than the incoming
		/// args.
		/// </summary>
		protected internal void VuDataChanged(
			object sender,
			BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuEventArgs e)
		{
			// Convert the sound control event args into a VuData object for the event
			var data = new BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData
			{
				VuLeft = e.VuLeft,
				VuRight = e.VuRight
			};

			this.SendEvent(
				this.VuDataChangedSync,
				this.VuDataChangedAsync,
				sender,
				new EventArgs<BriteMex.Plugin.Shared.Vsm.Data.StateStore.VuData>(data),
				ref this.vuDataChangedAsyncResult);
		}

		public event EventHandler<EventArgs<TimeSpan>> RemainingTimeChangedSync;
		public event EventHandler<EventArgs<TimeSpan>> RemainingTimeChangedAsync;
		/// <summary>
		/// Only the TimeSpan in e.Time is forwarded as the payload.
		/// </summary>
		protected internal void RemainingTimeChanged(
			object sender,
			BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.TimeSpanEventArgs e)
			=> this.SendEvent(
				this.RemainingTimeChangedSync,
				this.RemainingTimeChangedAsync,
				sender,
				new EventArgs<TimeSpan>(e.Time),
				ref this.remainingTimeChangedAsyncResult);

		public event EventHandler<EventArgs<bool>> CdIsPresentChangedSync;
		public event EventHandler<EventArgs<bool>> CdIsPresentChangedAsync;
		/// <summary>
		/// BoolEventArgs.State becomes the bool payload, where true means a CD is present.
		/// </summary>
		protected internal void CdIsPresentChanged(
			object sender,
			BriteMex.Plugin.Shared.Vsm.Types.BoolEventArgs e)
			=> this.SendEvent(
				this.CdIsPresentChangedSync,
				this.CdIsPresentChangedAsync,
				sender,
				new EventArgs<bool>(e.State),
				ref this.cdIsPresentChangedAsyncResult);
		#endregion State/Data Events

		#region FileOperation/Web Events

		public event EventHandler PlayingAutoStoppedSync;
		public event EventHandler PlayingAutoStoppedAsync;
		/// <summary>
		/// Unlike the other notify methods, this one forwards e as given without wrapping it,
		/// because the plain EventHandler events carry no payload.
		/// </summary>
		protected internal void PlayingAutoStopped(object sender, EventArgs e)
			=> this.SendEvent(
				this.PlayingAutoStoppedSync,
				this.PlayingAutoStoppedAsync,
				sender,
				e,
				ref this.playingAutoStoppedAsyncResult);
		#endregion FileOperation/Web Events

		// Private variables for the async versions
		private IAsyncResult playStateChangedAsyncResult;
		/// <summary>
		/// There is one field per event pair, so an async dispatch recorded for one event is kept
		/// apart from the others. Each field starts as null and changes only through the ref
		/// argument given to SendEvent.
		/// </summary>
		private IAsyncResult recordStateChangedAsyncResult;
		private IAsyncResult vuDataChangedAsyncResult;
		private IAsyncResult remainingTimeChangedAsyncResult;
		private IAsyncResult cdIsPresentChangedAsyncResult;
		private IAsyncResult playingAutoStoppedAsyncResult;
	}
	#endregion Delegates
}
#pragma warning restore 1591
