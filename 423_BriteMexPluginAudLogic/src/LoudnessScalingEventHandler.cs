/*
 * One shared hub for loudness scaling notifications. Publishers call a Fire method and subscribers
 * attach to the matching event, so neither needs a reference to the other. Every event except
 * CommandRequest is raised through Raise, which calls the handlers only if any are attached. Raise
 * always passes the hub as sender, with System.EventArgs.Empty unless the event carries a payload.
 */
using System;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The loudness scaling events in one place: the test handler and the data handler fire them,
    /// the loudness scaling views, controllers and process listen.
    /// </summary>
    public sealed class LoudnessScalingEventHandler
    {
        /// <summary>
        /// Created lazily by Instance. After NullifyInstance, old subscribers stay attached to the
        /// discarded object and hear nothing raised on the new one, so listeners must subscribe
        /// again.
        /// </summary>
        private static LoudnessScalingEventHandler _instance;

        private LoudnessScalingEventHandler()
        {
        }

        public static LoudnessScalingEventHandler Instance
        {
            // Builds the hub on the first read and returns that same object until NullifyInstance
            // clears the field.
            get { return _instance ?? (_instance = new LoudnessScalingEventHandler()); }
        }

        /// <summary>
        /// Drops the instance with its subscribers when the plug-in is disposed (AudPlugin); the next
        /// use builds a new one.
        /// </summary>
        public static void NullifyInstance()
        {
            _instance = null;
        }

        public event EventHandler<System.EventArgs> DataChanged;
        public event EventHandler<BriteMex.Plugin.EventArgs<RightLeft>> DataCleared;
        public event EventHandler<System.EventArgs> FrequencyChanged;
        public event EventHandler<System.EventArgs> PreviewFrequencyChanged;
        public event EventHandler<System.EventArgs> NormDataChanged;
        public event EventHandler<System.EventArgs> UnusableAreasChanged;
        public event EventHandler<System.EventArgs> PlayEvent;
        public event EventHandler<System.EventArgs> ManualPlayEvent;
        public event EventHandler<BriteMex.Plugin.EventArgs<bool>> PauseEvent;
        public event EventHandler<System.EventArgs> ResumeEvent;
        public event EventHandler<System.EventArgs> StopEvent;
        public event EventHandler<System.EventArgs> ScoreAndContinueEvent;
        public event EventHandler<System.EventArgs> AllowScoreEvent;
        public event EventHandler<System.EventArgs> DisallowScoreEvent;
        public event EventHandler<System.EventArgs> ShowCategoryScoreScreenEvent;
        public event EventHandler<System.EventArgs> ShowThrSearchScreenEvent;
        public event EventHandler<System.EventArgs> ShowUclSearchScreenEvent;
        public event EventHandler<System.EventArgs> NewSessionWithoutDataLoadingEvent;
        public event EventHandler<BriteMex.Plugin.EventArgs<Exception>> ErrorReceived;
        /// <summary>A test cannot start: per frequency (frequency, min level, max level) whose level range is empty.</summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<System.Collections.Generic.List<Tuple<int, int, int>>>> InvalidStateDetected;
        /// <summary>A control panel command a loudness scaling view asks the process to run (args: EventArgs of CPCommandDescriptor).</summary>
        public event EventHandler<System.EventArgs> CommandRequest;

        /// <summary>The responder window was clicked or got the focus (433's LoudnessScalingResponder raises it).</summary>
        public event EventHandler<System.EventArgs> ResponderActivated;

        public void FireDataChanged() { Raise(DataChanged); }
        public void Fire_ResponderActivated() { Raise(ResponderActivated); }
        public void FireDataCleared(RightLeft side) { Raise(DataCleared, new BriteMex.Plugin.EventArgs<RightLeft>(side)); }
        public void FireFrequencyChanged() { Raise(FrequencyChanged); }
        public void FirePreviewFrequencyChanged() { Raise(PreviewFrequencyChanged); }
        public void FireNormDataChanged() { Raise(NormDataChanged); }
        public void FireUnusableAreasChanged() { Raise(UnusableAreasChanged); }
        public void Fire_NewSessionWithoutDataLoading_Event() { Raise(NewSessionWithoutDataLoadingEvent); }
        public void FirePlayEvent() { Raise(PlayEvent); }
        public void FireManualPlayEvent() { Raise(ManualPlayEvent); }
        public void FirePauseEvent(bool paused) { Raise(PauseEvent, new BriteMex.Plugin.EventArgs<bool>(paused)); }
        public void FireResumeEvent() { Raise(ResumeEvent); }
        public void FireStopEvent() { Raise(StopEvent); }
        public void FireScoreAndContinueEvent() { Raise(ScoreAndContinueEvent); }
        /// <summary>
        /// AllowScore and DisallowScore lack the Fire prefix but work like the other Fire methods:
        /// no payload, and the hub as sender.
        /// </summary>
        public void AllowScore() { Raise(AllowScoreEvent); }
        public void DisallowScore() { Raise(DisallowScoreEvent); }
        public void FireShowCategoryScoreScreenEvent() { Raise(ShowCategoryScoreScreenEvent); }
        public void FireShowThrSearchScreenEvent() { Raise(ShowThrSearchScreenEvent); }
        public void FireShowUclSearchScreenEvent() { Raise(ShowUclSearchScreenEvent); }
        public void FireErrorReceived(Exception e) { Raise(ErrorReceived, new BriteMex.Plugin.EventArgs<Exception>(e)); }
        public void Fire_InvalidStateDetected(System.Collections.Generic.List<Tuple<int, int, int>> stateInfo) { Raise(InvalidStateDetected, new BriteMex.Plugin.EventArgs<System.Collections.Generic.List<Tuple<int, int, int>>>(stateInfo)); }

        /// <summary>
        /// Unlike the other events, this one forwards the caller's sender and args unchanged, so
        /// listeners see the view that asked and must cast args themselves. The delegate is copied
        /// to a local first, so an unsubscribe between the null check and the call cannot leave it
        /// null.
        /// </summary>
        public void FireCommandRequest(object sender, System.EventArgs args)
        {
            var handler = CommandRequest;
            if (handler != null)
                handler(sender, args);
        }

        /// <summary>
        /// The event's delegate is passed in as a value, which gives the same snapshot protection
        /// as the local copy in FireCommandRequest.
        /// </summary>
        private void Raise(EventHandler<System.EventArgs> handler)
        {
            if (handler != null)
                handler(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Used for events that carry a payload; the sender is still the hub, never the code that
        /// fired it.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args) where T : System.EventArgs
        {
            if (handler != null)
                handler(this, args);
        }
    }
}
