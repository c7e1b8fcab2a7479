/*
 * Runs an automatic loudness scaling test on a background thread, and hands a manual mode to a
 * separate handler. Init loads the settings and builds the frequency list and the per-frequency
 * level bounds, and StartTest then starts TestRunnerThread. On each pass the thread calls
 * BuildTestSequence to turn the current state into frequency and level points, plays each point on
 * the audiometer and waits on gotReply. Score, called by the client, records the answer, moves the
 * level lists, picks nextState and sets gotReply so the thread continues. StopTest, PauseTest and
 * the talk-forward handler also set gotReply, and the shared static lock guards sequence building,
 * scoring and stop bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic.LoudnessScaling;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;

namespace BriteMex.Plugin.Aud.Logic
{
	/// <summary>
	/// Singleton reached through Instance, since the constructor is private. Most state is plain
	/// fields shared between the client thread, which calls Score, StopTest and PauseTest, and the
	/// runner thread; the lock below covers only some of those accesses.
	/// </summary>
	public class LoudnessScalingTestHandler
	{
		/// <summary>
		/// Static lock shared by sequence building, Score, StopTest, PauseTest, ResumeTest and the
		/// count properties. It is a Monitor lock and so re-entrant, which lets
		/// IsAutomaticTestRunning call IsTestRunning, and SetState read IsTestRunning, while
		/// already holding it.
		/// </summary>
		private static readonly object testHandlerLock = new object();

        /// <summary>
        /// Test frequencies in the order they are visited. Every per-frequency list below uses the
        /// same index, so a list rebuilt with a different frequency set must be remapped, as
        /// CopyFreqIndexList does.
        /// </summary>
        private List<int> frequencies = new List<int>();
        /// <summary>
        /// Points for the current pass. The list is cleared and refilled by BuildTestSequence under
        /// the lock and then iterated by the runner thread outside it.
        /// </summary>
        private readonly List<TestPoint> testSequence = new List<TestPoint>();
        /// <summary>
        /// Manual-reset event. It stays signalled until Reset, so a Set that arrives before a wait
        /// makes that wait return at once. That is why the thread resets it before the pre-wait and
        /// again before playing.
        /// </summary>
        private readonly ManualResetEvent gotReply = new ManualResetEvent(false);
        /// <summary>
        /// Set by the runner thread as it exits. StopTest(wait: true) resets it and then waits up
        /// to 5 s for it.
        /// </summary>
        private readonly ManualResetEvent testThreadEnded = new ManualResetEvent(false);
        /// <summary>
        /// Measurement ids per ear, null until the first point of a new measurement is stored.
        /// CurrentMeasurementId picks one of them by currentRouting.
        /// </summary>
        private DateTime? currentMeasurementIdLeft;
        private DateTime? currentMeasurementIdRight;
	    /// <summary>
	    /// Copy of the configured settings made in Init. The runner thread reads method, duration,
	    /// shuffle, interval and double-presentation options from here rather than from the live
	    /// configuration.
	    /// </summary>
	    private LoudnessScalingMeasurementSettings startSettings;
        
        /// <summary>
        /// While true, Score does not store points, and the adaptive main iteration uses a
        /// synthetic two-point function instead of stored data.
        /// </summary>
        private bool familiarizationActive;
	    private RightLeft currentRouting;
        /// <summary>
        /// Set by StopTest. The runner thread checks it after every wait and leaves all its loops
        /// when it is set.
        /// </summary>
        private bool aborting;
        /// <summary>
        /// Kept true by PauseTest, StopTest or a reply timeout. While it holds,
        /// CheckForTalkForwardAndPause blocks the runner thread until ResumeTest clears it.
        /// </summary>
        private bool paused;
        /// <summary>
        /// Set by SkipFamilarization during a run. The thread then breaks out of its loops and
        /// calls InitLocalStates again before the next pass.
        /// </summary>
        private bool restartingWithoutFamiliarization;
        private short numberOfCompletedRuns;
        private short totalNumberOfRuns;
        private int freqIndex;
        /// <summary>
        /// The level lists hold tenths of a dB, so 800 is 80 dB. minLevel and maxLevel bound each
        /// frequency, and verySoftLevel and tooLoudLevel are the moving lower and upper test
        /// levels.
        /// </summary>
        private List<int> verySoftLevel;
        private List<int> tooLoudLevel;
        /// <summary>
        /// Flags the adaptive threshold and UCL searches use to tell whether each bound has been
        /// fixed for a frequency.
        /// </summary>
        private List<bool> notHeardFound;
        private List<bool> verySoftFound;
        private List<bool> tooLoudFound;
	    private List<int> maxLevel;
        private List<int> minLevel;
        private LsTabItem currentTab;
        private LsManualTestHandler manualHandler;

	    /// <summary>
	    /// Score only writes nextState. BuildTestSequence copies it into state at the start of the
	    /// next pass, so a state change never takes effect in the middle of a sequence.
	    /// </summary>
	    private TestHandlerState state;
        private TestHandlerState nextState;
        /// <summary>
        /// The thread leaves the current sequence once the counted replies reach this target: one
        /// for search phases, and the whole sequence length for main iterations.
        /// </summary>
        private int repliesToCompleteSequence;
        private int numberOfRepliesInCurrentSequence;
        /// <summary>
        /// Milliseconds to wait for an answer after the stimulus has ended; set by SetReplyTimeout.
        /// </summary>
        private int replyTimeout;
        /// <summary>
        /// Gate checked first in Score. The thread forbids scoring before each presentation and
        /// allows it just before playing, so answers given between presentations are ignored.
        /// </summary>
        private bool scoringAllowed;
        private TransducerSelection currentTransducer;
        private short currentFrequency;
        /// <summary>
        /// Last intensity sent to the device, in tenths of a dB. Score uses it as the level that
        /// was answered.
        /// </summary>
        private short currentIntensity;
        private int stimulusDuration;
        private IAudioDevice audiometer;

         /// <summary>
         /// Win32 call; the high bit 0x8000 of the result is set while the key is held down. 16 and
         /// 17 are the Shift and Control virtual-key codes.
         /// </summary>
         [DllImport("User32.dll")]
        private static extern short GetAsyncKeyState(int vKey);
        private const int SystemWindowFormKeysShiftKey = 16;
        private const int SystemWindowFormKeysControlKey = 17;

        public RightLeft GetCurrentRouting()
	    {
	        return currentRouting;
	    }

	    private void SetFreqIndex(int value)
        {
            freqIndex = value;
        }

        private void SetVerySoftLevel(int frequencyIndex, int level)
        {
            verySoftLevel[frequencyIndex] = level;
        }

        private void SetTooLoudLevel(int frequencyIndex, int level)
        {
            tooLoudLevel[frequencyIndex] = level;
        }

        public void SetCurrentTab(LsTabItem tabItem)
        {
            currentTab = tabItem;
        }

        public LsTabItem GetCurrentTab()
        {
            return currentTab;
        }

        /// <summary>
        /// Reads through manualHandler, which is only created by InitManual and cleared by
        /// StopTest, so outside a manual test this dereferences a null field and throws.
        /// </summary>
        public RightLeft ManualMeasurementSide
        {
            get { return manualHandler.MeasurementSide; }
        }

        /// <summary>
        /// Every state change goes through here so that the runtime flag
        /// IsALoudnessScalingTestUnderway follows IsTestRunning, meaning any state other than
        /// Stopped. Assigning state directly would leave that flag out of date.
        /// </summary>
        private void SetState(TestHandlerState newState)
        {
            state = newState;
            AudService.Instance.Configuration.RuntimeState.IsALoudnessScalingTestUnderway =
                IsTestRunning;
        }

        private void SetNextState(TestHandlerState newNextState)
        {
            nextState = newNextState;
        }

        /// <summary>
        /// The event tells the client whether it may score now. InitManual passes fireEvent false,
        /// so only the field changes.
        /// </summary>
        private void AllowOrForbidScoring(AllowForbid af, bool fireEvent)
        {
            scoringAllowed = af == AllowForbid.Allow;

            if (!fireEvent)
            {
                return;
            }

            if (scoringAllowed)
            {
                LoudnessScalingEventHandler.Instance.AllowScore();
            }
            else
            {
                LoudnessScalingEventHandler.Instance.DisallowScore();
            }
        }

        /// <summary>
        /// Picks the left or right id by currentRouting, so changing the routing switches which
        /// measurement new points join.
        /// </summary>
        private DateTime? CurrentMeasurementId
        {
            get { return currentRouting == RightLeft.Left ? currentMeasurementIdLeft : currentMeasurementIdRight; }
            set { if (currentRouting == RightLeft.Left) currentMeasurementIdLeft = value; else currentMeasurementIdRight = value;}
        }

        private void ClearMeasurementIds()
        {
            currentMeasurementIdLeft = currentMeasurementIdRight = null;
        }

        /// <summary>
        /// Reads the transducer from the device's channel 1 output. If the Audiometer property
        /// returns null, meaning the device is absent or not controllable, the previous transducer
        /// is kept.
        /// </summary>
        private void SetCurrentTransducer()
        {
            if (Audiometer == null) return;

            IMeasurementSettings frameworkSettings;
            Audiometer.GetMeasurementSettings(out frameworkSettings);
            currentTransducer = frameworkSettings.MeasCond.SignalOutput1.GetTransducer();
        }

        /// <summary>
        /// Signal output used when storing points, derived from the current ear and transducer.
        /// </summary>
        private TSignalOutput CurrentSignalOutput
        {
            get { return MeasurementSettingsHelper.GetSignalOutput(currentRouting, currentTransducer); }
        }

        /// <summary>
        /// Only logs and assigns when the value changes, so repeated calls with the same value stay
        /// silent.
        /// </summary>
        private void SetCurrentFrequency(short freq)
        {
            if (freq == currentFrequency) return;

            Log("Changing frequency to " + freq + " Hz");
            currentFrequency = freq;
        }

        private void SetCurrentIntensity(short intensity)
        {
            if (intensity == currentIntensity) return;
            
            // Intensity is kept in tenths of a dB, so 655 logs as 65.5dB.
            Log("Changing intensity to " + intensity/10.0 + "dB");
            currentIntensity = intensity;
        }

        private void SetStimulusDuration(LoudnessScalingDuration duration)
        {
            stimulusDuration = duration.ToMilliSeconds();
        }

        /// <summary>
        /// Takes the configured frequencies limited to the device's effective range. It then drops
        /// every frequency that already has a function in the measurement with the current id, so a
        /// continued measurement only tests the rest. Example: selected 500, 1000 and 2000 Hz with
        /// a stored function at 1000 Hz gives 500 and 2000 Hz.
        /// </summary>
        public List<int> GetSelectedFrequencies(ILoudnessScalingMeasurementSettings settings)
	    {
            IMeasurementSettings frameworkSettings;
            Audiometer.GetMeasurementSettings(out frameworkSettings);
            int minFreq = frameworkSettings.EffectiveMinFreq;
            int maxFreq = frameworkSettings.EffectiveMaxFreq;

            var selectedFrequencies = settings.GetSelectedFrequencies(minFreq, maxFreq);

	        var existingMeasurement = LoudnessScalingDataHandler.Instance.QueryLoudnessScalingData(d => d.ActionStatus.DateTime == CurrentMeasurementId).ToList();
	        if (existingMeasurement.Count == 0)
	        {
	            return selectedFrequencies;
	        }

            // Loops over a copy because removing from a List while enumerating that same list
            // would throw.
            foreach (var frequency in new List<int>(selectedFrequencies))
            {
                var frequency1 = frequency;
                var existingFunction = existingMeasurement[0].LoudnessScalingFunctions.FirstOrDefault(f => f.Frequency == frequency1);
                if (existingFunction != null)
                {   
                    selectedFrequencies.Remove(frequency1);
                }
            }
            return selectedFrequencies;
        }

        /// <summary>
        /// Builds a list in the new frequency order by looking up each new frequency in oldFreqs
        /// and copying the value at the matching position, or defaultValue where the old list has
        /// no match. Example: old frequencies 1000 and 500 with values 600 and 700, new frequencies
        /// 500 and 2000, default 800, gives 700 and 800.
        /// </summary>
        private static List<T> CopyFreqIndexList<T>(List<T> oldList, List<int> newFreqs, List<int> oldFreqs, T defaultValue)
        {
            var newList = new T[newFreqs.Count];  
            for (int i = 0; i < newFreqs.Count; i++)
            {
                bool freqFound = false;
                for (int j = 0; j < oldFreqs.Count; j++)
                {
                    if (newFreqs[i] == oldFreqs[j])
                    {
                        freqFound = true;
                        newList[i] = oldList[j];
                        break;
                    }
                    if (!freqFound)
                    {
                        newList[i] = defaultValue;
                    }
                }
            }
            return newList.ToList();
        }

        /// <summary>
        /// Recomputes the frequency list and its bounds. With no selected frequencies it returns
        /// true and leaves every list unchanged. It returns false only when the audiogram bounds
        /// are invalid. With resume, old per-frequency results are remapped onto the new order;
        /// otherwise they are reset.
        /// </summary>
        private bool SetFrequencies(bool resume)
        {
            var oldFreqs = new List<int>();
            if (resume)
            {
                oldFreqs = new List<int>(frequencies);
            }
            var selectedFrequencies = GetSelectedFrequencies(AudService.Instance.Configuration.LoudnessScalingMeasurementSettings);

            
            if (selectedFrequencies.Count == 0)
            {
                return true;
            }

            // The order depends on currentFrequency, which InitLocalStates sets from
            // DisconnectedFrequency before calling this.
            frequencies = LoudnessScalingTestHandlerUtil.GetOrderedFrequencies(selectedFrequencies, currentFrequency);

            minLevel = new List<int>();
            maxLevel = new List<int>();
            // Iterate over all selected frequencies
                for (int j = 0; j < frequencies.Count; j++)
                {
                // Default bounds are 0 to 115 dB (0 and 1150 tenths), which the audiogram may
                // narrow next.
                minLevel.Add(0);
                maxLevel.Add(1150);
                }

            // Must run after minLevel and maxLevel have one entry per frequency, because it writes
            // them by index.
            if (!UpdateMinAndMaxLevel())
            {
                return false;
            }

            if (resume)
            {
				verySoftLevel = CopyFreqIndexList(verySoftLevel, frequencies, oldFreqs, 800);
                tooLoudLevel = CopyFreqIndexList(tooLoudLevel, frequencies, oldFreqs, 800);
                notHeardFound = CopyFreqIndexList(notHeardFound, frequencies, oldFreqs, false);
                verySoftFound = CopyFreqIndexList(verySoftFound, frequencies, oldFreqs, false);
                tooLoudFound = CopyFreqIndexList(tooLoudFound, frequencies, oldFreqs, false);
            }
            else
            {
                verySoftLevel = new List<int>();
                tooLoudLevel = new List<int>();
                notHeardFound = new List<bool>();
                verySoftFound = new List<bool>();
                tooLoudFound = new List<bool>();
                // Iterate over all selected frequencies, initialize happy flags to false
                for (int j = 0; j < frequencies.Count; j++)
                {
                    notHeardFound.Add(false);
                    verySoftFound.Add(false);
                    tooLoudFound.Add(false);
					// Both moving levels start at 80 dB, capped at the frequency's maximum. With
					// maxLevel 700 they start at 700.
					verySoftLevel.Add(Math.Min(maxLevel[j], 800));
					tooLoudLevel.Add(Math.Min(maxLevel[j], 800));
                }
            }
            return true;
        }

	    /// <summary>
	    /// Narrows the bounds with the audiogram's unusable areas for the current ear. Values in dB
	    /// are multiplied by 10 and truncated, so 35.5 becomes 355. Only the eleven audiometric
	    /// frequencies listed here are overridden, and others keep 0 and 1150. If a frequency ends
	    /// with min not below max, InvalidStateDetected is fired and false returned. With no
	    /// unusable-area data, or no frequencies, it returns true.
	    /// </summary>
	    private bool UpdateMinAndMaxLevel()
	    {
            var ua = LoudnessScalingDataHandler.GetUnusuableAreas(AudService.Instance.Audiogram);
            if (ua == null || frequencies.Count == 0)
                return true;

            // Item1 holds the left ear and Item2 the right, so currentRouting must be set before
            // this runs.
            var currentUnusableAreaInfo = currentRouting == RightLeft.Left ? ua.Item1 : ua.Item2;

            int ind = frequencies.FindIndex(f => f == 125);
            if (ind != -1)
            {
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible125 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud125 * 10);
            }

            ind = frequencies.FindIndex(f => f == 250);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible250 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud250 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 500);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible500 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud500 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 750);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible750 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud750 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 1000);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible1000 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud1000 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 1500);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible1500 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud1500 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 2000);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible2000 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud2000 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 3000);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible3000 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud3000 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 4000);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible4000 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud4000 * 10);
			}	

			ind = frequencies.FindIndex(f => f == 6000);		
			if (ind != -1)		
			{		
                minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible6000 * 10);
                maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud6000 * 10);
			}

			ind = frequencies.FindIndex(f => f == 8000);		
			if (ind != -1)		
			{		
				minLevel[ind] = (int)(currentUnusableAreaInfo.Inaudible8000 * 10);		
				maxLevel[ind] = (int)(currentUnusableAreaInfo.TooLoud8000 * 10);		
			}

	        // Check that new min is < new max
            var invalidFrequencies = frequencies.Where((freq, idx) => minLevel[idx] >= maxLevel[idx]).ToList();
            if (invalidFrequencies.Any())
            {
                var stateInfo = GetStateInfo(invalidFrequencies);
                LoudnessScalingEventHandler.Instance.Fire_InvalidStateDetected(stateInfo);
                return false;
            }
	        return true;
	    }

        private List<Tuple<int, int, int>> GetStateInfo(IEnumerable<int> invalidFrequencies)
        {
            return invalidFrequencies.Select(GetStateInfo).ToList();
        }

        /// <summary>
        /// Reports the frequency with its bounds in whole dB; integer division truncates, so 355
        /// becomes 35.
        /// </summary>
        private Tuple<int, int, int> GetStateInfo(int invalidFrequency)
        {
            int idx = frequencies.FindIndex(f => f == invalidFrequency);
            return new Tuple<int, int, int>(invalidFrequency, minLevel[idx] / 10, maxLevel[idx] / 10);
        }

        /// <summary>
        /// Main iterations are the phases that present several levels per frequency and count every
        /// answer.
        /// </summary>
        private static bool IsMainIteration(TestHandlerState theState)
        {
            return theState == TestHandlerState.RunningNonAdaptiveMainIteration
                || theState == TestHandlerState.RunningAdaptiveMainIteration;
        }

        /// <summary>
        /// Entering either of these phases from another state starts work on the next frequency, as
        /// ResetOrIncreaseFrequency relies on.
        /// </summary>
        private static bool IsFirstPrePhase(TestHandlerState theState)
        {
            return theState == TestHandlerState.RunningNonAdaptiveThrSearch
                || theState == TestHandlerState.RunningAdaptivePreThrSearch;
        }

        /// <summary>
        /// Non-adaptive searches wait 2 s after each stimulus, while other running phases wait 10
        /// s. States not listed, such as Stopped, keep the previous value.
        /// </summary>
        private void SetReplyTimeout()
        {
        		if (state == TestHandlerState.RunningNonAdaptiveUclSearch
            	|| state == TestHandlerState.RunningNonAdaptiveThrSearch)
            {
                replyTimeout = 2000;
            }
            else if (state == TestHandlerState.RunningNonAdaptiveMainIteration
                || state == TestHandlerState.RunningAdaptivePreThrSearch
                || state == TestHandlerState.RunningAdaptiveThrSearch
                || state == TestHandlerState.RunningAdaptiveUclSearch
                || state == TestHandlerState.RunningAdaptiveMainIteration)
            {
                replyTimeout = 10000;
            }
        }

        /// <summary>
        /// Runs before the state switch to pick the frequency for the next pass. Starting from
        /// Stopped or ReadyToRun, or first entering a main iteration, resets to index 0. Repeating
        /// a main iteration, or entering a first pre-phase from another state, advances with
        /// wrap-around. Example with three frequencies: after the non-adaptive UCL at index 0,
        /// Score sets ThrSearch next and the index becomes 1. A repeated adaptive pre-search keeps
        /// the index.
        /// </summary>
        private void ResetOrIncreaseFrequency(TestHandlerState oldState, TestHandlerState newState)
        {
            if (oldState == TestHandlerState.Stopped
                || oldState == TestHandlerState.ReadyToRun)
            {
                SetFreqIndex(0);
            }
            else if (!IsMainIteration(oldState) && IsMainIteration(newState))
            {
                SetFreqIndex(0);
            }
            else if (IsMainIteration(oldState) && IsMainIteration(newState))
            {
                SetFreqIndex((freqIndex + 1) % frequencies.Count);
            }
            else if (newState != oldState && IsFirstPrePhase(newState))
            {
                SetFreqIndex((freqIndex + 1) % frequencies.Count);
            }
        }

        /// <summary>
        /// Body of the runner thread. The outer loop builds one sequence per pass, the middle loop
        /// walks its points, and the inner loop repeats a presentation after a pause or
        /// talk-forward. Each presentation forbids scoring, waits out pauses, programs the sound
        /// silently, may pre-wait, allows scoring, plays, waits for an answer, stops the sound and
        /// may repeat it. Any exception ends the test through the catch block below.
        /// </summary>
        private void TestRunnerThread()
		{
		    try
		    {
		        Log("TestRunnerThread begin");
		        // Set after each point to whether that point got an answer, or to true after a
		        // forced NotAcceptable. It decides the pre-wait for the next point and whether a
		        // fallback score is given at the end of the pass.
		        bool playedDoublePresentation = false;
		        restartingWithoutFamiliarization = false;
		        while (true)
		        {
		            // After SkipFamilarization, InitLocalStates resets paused, the run count and
		            // the state to ReadyToRun, so the next pass starts again at frequency index 0
		            // with familiarization off.
		            if (restartingWithoutFamiliarization)
		            {
		                Log("TestRunnerThread restarting without Familiarization");
		                // InitLocalStates fails only when the audiogram bounds are invalid; the
		                // thread then ends as if stopped.
		                if (!InitLocalStates())
		                {
		                    aborting = true;
		                    break;
		                }
		                familiarizationActive = false;
		                LoudnessScalingEventHandler.Instance.FireResumeEvent();
		                LoudnessScalingEventHandler.Instance.FireScoreAndContinueEvent();
		                Log("TestRunnerThread restarted");
		            }
		            // Captured before BuildTestSequence may apply nextState, so the comparison
		            // below can tell that the phase just changed.
		            TestHandlerState oldState = state;
		            // Holding the lock keeps Score from changing nextState or the level lists
		            // while the sequence is being built.
		            lock (testHandlerLock)
		                BuildTestSequence();

		            if (aborting)
		            {
		                break; // Huge success
		            }

		            foreach (TestPoint point in testSequence)
		            {
		                int presentationNumber = 0;
		                bool receivedReply = false;
		                while (true)
		                {
		                    presentationNumber++;
		                    // A repeat counts as a later presentation, and that alone forces the
		                    // pre-wait below.
		                    if (presentationNumber > 1)
		                    {
		                        // Double presentation handling
		                        playedDoublePresentation = false;
		                    }
		                    if (aborting || restartingWithoutFamiliarization)
		                        break; // Huge success

		                    AllowOrForbidScoring(AllowForbid.Forbid, true);
		                    if (CheckForTalkForwardAndPause())
		                    {
		                        // If I'm here the patient is talking and must not be disturbed by a sound.
		                        continue;
		                    }

		                    // Clears any Set left over from the previous answer so it cannot end
		                    // the waits below early.
		                    gotReply.Reset();
		                    PrepareSound(point.Frequency, point.Level);

		                    // Pre-wait only after a phase change, on a repeat, or when the
		                    // previous point was answered. Consecutive unanswered points, such as
		                    // a non-adaptive threshold ramp climbing 5 dB at a time, play back to
		                    // back with no 2 s gap.
		                    if (oldState != state
		                        || presentationNumber > 1 || playedDoublePresentation)
		                    {
		                        Log("TestRunnerThread going to sleep.");
		                        // Holding Ctrl and Shift together shortens the pre-wait, the
		                        // stimulus and, in non-adaptive searches, the reply timeout to 200
		                        // ms each. Otherwise the timeout and duration are restored from
		                        // the settings before the 2 s wait. Either wait ends early if
		                        // gotReply is set.
		                        if ((GetAsyncKeyState(SystemWindowFormKeysShiftKey) & 0x8000) != 0 &&
		                            (GetAsyncKeyState(SystemWindowFormKeysControlKey) & 0x8000) != 0)
		                        {
		                            if (state == TestHandlerState.RunningNonAdaptiveThrSearch ||
		                                state == TestHandlerState.RunningNonAdaptiveUclSearch)
		                            {
		                                // Shortcut to skip initial wait time in hth search
		                                replyTimeout = 200;
		                            }
		                            stimulusDuration = 200;
		                            gotReply.WaitOne(200);
		                        }
		                        else
		                        {
		                            SetReplyTimeout();
		                            SetStimulusDuration(startSettings.Duration);
		                            gotReply.WaitOne(2000);
		                        }
		                        Log("TestRunnerThread waking up.");
		                    }

		                    if (CheckForTalkForwardAndPause())
		                    {
		                        // Patient started talking during the wait, go back to start
		                        continue;
		                    }
                            // Reset again so that a Set during the pre-wait is not taken as an
                            // answer to the sound that is about to play.
                            gotReply.Reset();
		                    AllowOrForbidScoring(AllowForbid.Allow, true);
		                    PlaySound();
		                    Log("TestRunnerThread waiting for response");
                            // Returns true as soon as gotReply is set, by Score or by a stop,
                            // pause or talk-forward. StopSound follows at once, so an answer cuts
                            // the stimulus short.
                            receivedReply = gotReply.WaitOne(stimulusDuration);
		                    StopSound();
		                    if (aborting)
		                        break;
                            
                            if (CheckForTalkForwardAndPause())
                            {
                                // Patient started talking, go back to start
                                continue;
                            }

		                    // Double presentation: if there was no answer, wait
		                    // DoublePresentationTime in silence, then play the same sound once
		                    // more.
		                    if (startSettings.ApplyDoublePresentation && !receivedReply)
		                    {
		                        receivedReply = gotReply.WaitOne(startSettings.DoublePresentationTime);
		                        if (!receivedReply)
		                        {
		                            PlaySound();
                                        receivedReply =gotReply.WaitOne(stimulusDuration);
		                            StopSound();
		                        }
		                    }

		                    if (CheckForTalkForwardAndPause())
		                    {
		                        // Patient started talking, go back to start
		                        continue;
		                    }

                            // The last chance to answer is replyTimeout after the stimulus ends.
                            if (!receivedReply)
                            {
                                receivedReply = gotReply.WaitOne(replyTimeout);   
                            }

		                    Log("TestRunnerThread no longer waiting for response");

		                    if (CheckForTalkForwardAndPause())
		                    {
		                        // Patient started talking, go back to start
		                        continue;
		                    }
                            
		                    // An answer ends the point. In non-adaptive searches a missing answer
		                    // also ends it, so the ramp simply moves on to the next level.
		                    if (receivedReply ||
		                        state == TestHandlerState.RunningNonAdaptiveThrSearch ||
		                        state == TestHandlerState.RunningNonAdaptiveUclSearch)
		                    {
		                        break;
		                    }
		                    // If I am here, it seems like a reply timeout

		                    // We need to tell the client that the patient is not comfortable now
		                    LoudnessScalingEventHandler.Instance.FirePauseEvent(true);
		                    paused = true;

		                    // There is one scenario left to handle: If patient, in fact, talked
		                    // just in the middle of the sound presentation, we must not raise the
		                    // pause alarm.
		                    if (CheckForTalkForwardAndPause())
		                    {
		                        // Yep, the patient was talking all the time, go back to start
		                        continue;
		                    }
		                    break; // OK, no reason to pause, continue to next point
		                } // while (true)
		                if (aborting || restartingWithoutFamiliarization)
		                    break; // Huge success
                        // Recorded for the pre-wait decision of the next point and for the
                        // fallback score after the loop.
                        playedDoublePresentation = receivedReply;

		                // 10 tenths is a 1 dB margin below the channel's maximum level.
		                const short extraneousStimulusThreshold = 10;

		                lock (testHandlerLock)
		                {
		                    // Check whether test is finished
		                    if (aborting
		                        || repliesToCompleteSequence == numberOfRepliesInCurrentSequence)
		                    {
		                        break;
		                    }

		                    // Check if intensity is out of bounds
		                    IMeasurementSettings frameworkSettings;
		                    // Reads the device back. If its intensity differs from the point's
		                    // level, or the level is within 1 dB of Channel1MaxLevel (max 1100,
		                    // point 1095: 1100 <= 1105), the device value is adopted. In UCL
		                    // searches that ends the search with NotAcceptable.
		                    AudService.Instance.Audiometer.GetMeasurementSettings(out frameworkSettings);

                            var intensity = frameworkSettings.TonePoint.Intensity1;
		                    if (intensity != point.Level
		                         || frameworkSettings.Channel1MaxLevel <=
		                         point.Level + extraneousStimulusThreshold)
		                    {
		                        SetCurrentIntensity(intensity);
		                        if (state == TestHandlerState.RunningAdaptiveUclSearch ||
		                            state == TestHandlerState.RunningNonAdaptiveUclSearch)
		                        {
		                            // Set to 11 (not acceptable)
		                            Score(LoudnessScalingScore.NotAcceptable);
		                            // Marks the point as answered so the fallback score after the
		                            // loop is not given as well.
		                            playedDoublePresentation = true;
		                            break; // Huge success
		                        }
		                    }
		                }
		            }

                // If the last point went unanswered, a non-adaptive threshold search scores
                // NotHeard and a UCL search scores NotAcceptable. Any other state reaches the
                // default branch, whose exception is handled by the catch below, which stops the
                // test.
                if (!restartingWithoutFamiliarization)
                {
                    if (!playedDoublePresentation && !aborting)
                    {
                        switch (state)
                        {
                            case TestHandlerState.RunningNonAdaptiveThrSearch:
                                Score(LoudnessScalingScore.NotHeard);
                                break;
                            case TestHandlerState.RunningNonAdaptiveUclSearch:
                                Score(LoudnessScalingScore.NotAcceptable);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }

                    
                    // Passes repeat until the counted answers reach the total. The action is then
                    // stored as complete, which does not happen on abort.
                    if (!aborting)
                    {
                        if (NumberOfCompletedRuns < TotalNumberOfRuns)
                        {
                            continue;
                        }
                        Log("Storing action - test complete");
                        LoudnessScalingValueHandler.Instance.StoreActionData(CurrentMeasurementId);
                    }
                    // Huge success
                    break;
                }
			} // while(true)
			    // Normal exit: both ids are cleared so the next test begins a new measurement, the
			    // client is told the test stopped, and waiting StopTest callers are released.
			    ClearMeasurementIds();
			    LoudnessScalingEventHandler.Instance.FireStopEvent();
			    SetState(TestHandlerState.Stopped);
			    testThreadEnded.Set();
			    Log("TestRunnerThread end (success)");
			}
			catch (Exception e)
			{
				// Failsafe - no exceptions expected to happen
				try
				{
					// Same shutdown as the normal exit, plus an error event. The inner try keeps a
					// failing event handler from escaping the thread.
					SetState(TestHandlerState.Stopped);
                    testThreadEnded.Set();
                    Log("TestRunnerThread ends with error: " + e);
                    LoudnessScalingEventHandler.Instance.FireStopEvent();
                    LoudnessScalingEventHandler.Instance.FireErrorReceived(e);
                }
                catch (Exception)
                {
                    // Hmm, exception inside error handling
                }
            }
		}

        /// <summary>
        /// Called by the runner thread with the lock held. It picks the frequency, applies
        /// nextState, updates the client screen when the state changed, resets the reply count and
        /// timeout, and fills testSequence for the new state.
        /// </summary>
        private void BuildTestSequence()
        {
            ResetOrIncreaseFrequency(state, nextState);
            
            if (state != nextState)
            {
                SetState(nextState);
                ChangeClientScreen();
            }

            numberOfRepliesInCurrentSequence = 0;
            SetReplyTimeout();
            // Remove old content
            testSequence.Clear();
            // With no frequencies the sequence stays empty, so the runner thread's point loop does
            // nothing.
            if (frequencies.Count == 0)
            {
            	return;
            }
	            // Builds only the current frequency unless frequencies are shuffled in a main
	            // iteration. In that case every frequency from freqIndex to the end is added and
	            // shuffled together. Example: three frequencies from index 0 with LevelInterval 4
	            // make 15 points, and freqIndex ends at 3.
	            do
	            {
	                BuildTestSequenceOneFreq((short) frequencies[freqIndex]);

	                // If shuffled, only treat one frequency at a time
	                if (!startSettings.ShuffleFrequencies || !IsMainIteration(state)) break;

	                // Increase frequency index to next frequency
	                SetFreqIndex(freqIndex + 1);

	            } while (freqIndex < frequencies.Count);
	            

	            // Randomize
	            if (startSettings.ShuffleFrequencies)
				{
					if (state == TestHandlerState.RunningAdaptiveMainIteration ||
						state == TestHandlerState.RunningNonAdaptiveMainIteration)
					{
                    testSequence.Shuffle<TestPoint>();
					}
                }
            // Calculate the number of measurements to receive before the
            // test handler may step frequency
            if (state == TestHandlerState.RunningNonAdaptiveMainIteration
                || state == TestHandlerState.RunningAdaptiveMainIteration)
            {
            	// A main iteration needs every point answered before the pass counts as done;
            	// search phases need a single counted answer.
            	repliesToCompleteSequence = testSequence.Count;
            }
            else
            {
                repliesToCompleteSequence = 1;
            }
        }

        /// <summary>
        /// Level lists are read at freqIndex, while the frequency argument only labels the points,
        /// so callers must keep the two in step as BuildTestSequence does. Stopped yields no
        /// points, and unknown states throw.
        /// </summary>
        private void BuildTestSequenceOneFreq(short frequency)
        {
            // Build a sequence for one frequency
            var tempSequence = new List<TestPoint>();
            switch (state)
            {
                case TestHandlerState.Stopped:
                    return;
                case TestHandlerState.RunningNonAdaptiveThrSearch:
                    // Threshold ramp from the minimum up to below the maximum in 5 dB steps.
                    // Example: min 0 and max 300 give 0, 50, 100, 150, 200 and 250.
                    for (int level = minLevel[freqIndex]; level < maxLevel[freqIndex]; level += 50)
                    {
                        tempSequence.Add(new TestPoint(frequency, (short)level));
                    }
                    break;
                case TestHandlerState.RunningNonAdaptiveUclSearch:
                    // UCL ramp from the threshold in 15 dB steps while below 85 dB, then 5 dB
                    // steps, ending exactly at the maximum. The first entry, the threshold itself,
                    // is dropped unless it is the only one. Example: from 400 to max 1000 gives
                    // 550, 700, 850, 900, 950 and 1000.
                    for (var level = verySoftLevel[freqIndex]; level < maxLevel[freqIndex]; level += level < 850 ? 150 : 50)
                    {
                        tempSequence.Add(new TestPoint(frequency, (short)level));
                    }
                    tempSequence.Add(new TestPoint(frequency, (short)maxLevel[freqIndex]));
                    if (tempSequence.Count > 1)
                    {
                        tempSequence.RemoveAt(0);
                    }
                    break;
				case TestHandlerState.RunningNonAdaptiveMainIteration:		
				{		
					// LevelInterval + 1 evenly spaced levels from verySoftLevel upwards, played in
					// random order. Example: 300 to 900 with LevelInterval 4 has step 150 and
					// gives 300, 450, 600, 750 and 900. Integer division can leave the top level a
					// little below tooLoudLevel.
					int stepSize = (tooLoudLevel[freqIndex] - verySoftLevel[freqIndex]) / startSettings.LevelInterval;		
					var numOfLevelSteps = startSettings.LevelInterval + 1;		
					for (int n = 0; n < numOfLevelSteps; n++)		
					{		
						short levelToMeasure = (short) (verySoftLevel[freqIndex] + n*stepSize);		
						tempSequence.Add(new TestPoint(frequency, levelToMeasure));		
					}		
					tempSequence.Shuffle();		
				}
				break;
                case TestHandlerState.RunningAdaptivePreThrSearch:
                    // Single probe at the current lower level. Score moves verySoftLevel between
                    // passes, so the search walks one point at a time.
                    tempSequence.Add(new TestPoint(frequency, (short)verySoftLevel[freqIndex]));
                    break;
                case TestHandlerState.RunningAdaptiveThrSearch:
                    tempSequence.Add(new TestPoint(frequency, (short)verySoftLevel[freqIndex]));
                    break;
                case TestHandlerState.RunningAdaptiveUclSearch:
                    // Single probe at the current upper level, which Score raises until
                    // NotAcceptable or the maximum.
                    tempSequence.Add(new TestPoint(frequency, (short)tooLoudLevel[freqIndex]));
                    break;
                case TestHandlerState.RunningAdaptiveMainIteration:
                {
                    LoudnessScalingFunction function;
                    // During familiarization a synthetic function with loudness 5 at the lower
                    // level and 50 at the upper level replaces measured data. Otherwise the
                    // function for this frequency is taken from the current measurement.
                    if (familiarizationActive)
                    {
                        function = new LoudnessScalingFunction();
                        function.Data.Add(new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingPoint((short)verySoftLevel[freqIndex],
                                                                                  5, false));
                        function.Data.Add(new BriteMex.LoudnessScaling.DataUtil.LoudnessScalingPoint((short) tooLoudLevel[freqIndex], 50,
                                                                                  false));
                    }
                    else
                    {
                        var functions = LoudnessScalingDataHandler.Instance
                                        .QueryLoudnessScalingData(d => d.ActionStatus.DateTime == CurrentMeasurementId).ToList();
                        function = functions[0].LoudnessScalingFunctions.FirstOrDefault(f => f.Frequency == frequency);
                    }
                    if (function == null)
                    {
                        throw new Exception(
                            "LoudnessScalingTestHandler: LoudnessScalingFunction could not be found");
                    }

                    short mrt = function.Data.Last(p => p.Loudness == 50).Intensity;
                    mrt = 0;
                    // mrt becomes the highest intensity among the last LevelInterval + 1 stored
                    // points of the function.
                    for (int i = 0; i < startSettings.LevelInterval + 1; i++)
                    {
                        int index = function.Data.Count - 1 - i;
                        if (index >= 0 && function.Data[index].Intensity > mrt)
                        {
                            mrt = function.Data[index].Intensity;
                        }
                    }
                    // Probes loudness values from 5 upwards in steps of 40 / LevelInterval,
                    // converts each through the fitted inverse to tenths of a dB, and caps the
                    // result at the frequency maximum and at mrt + 5 dB. Example: LevelInterval 4
                    // probes loudness 5, 15, 25, 35 and 45.
                    int scoreInterval = 40/startSettings.LevelInterval;
                    for (int n = 0; n < startSettings.LevelInterval + 1; n++)
                    {
                        double probe = 5 + scoreInterval*n;
                        int intensity = (int) (function.DataFit.FInverse(probe)*10);
                        if (intensity > maxLevel[freqIndex])
                        {
                            intensity = maxLevel[freqIndex];
                        }
                        if (intensity > mrt + 50)
                        {
                            intensity = mrt + 50;
                        }
                        tempSequence.Add(new TestPoint(frequency, (short)intensity));
                    }
                    tempSequence.Shuffle();
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            testSequence.AddRange(tempSequence);
        }

        /// <summary>
        /// Switches the client screen on a phase change: non-adaptive searches have their own
        /// screens, and every other running phase uses the category score screen.
        /// </summary>
        private void ChangeClientScreen()
        {
            switch (state)
            {
                case TestHandlerState.RunningNonAdaptiveUclSearch:
                    LoudnessScalingEventHandler.Instance.FireShowUclSearchScreenEvent();
                    break;
                case TestHandlerState.RunningNonAdaptiveThrSearch:
                    LoudnessScalingEventHandler.Instance.FireShowThrSearchScreenEvent();
                    break;
                case TestHandlerState.RunningNonAdaptiveMainIteration:
                case TestHandlerState.RunningAdaptivePreThrSearch:
                case TestHandlerState.RunningAdaptiveThrSearch:
                case TestHandlerState.RunningAdaptiveUclSearch:
                case TestHandlerState.RunningAdaptiveMainIteration:
                    LoudnessScalingEventHandler.Instance.FireShowCategoryScoreScreenEvent();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends a complete new settings object for channel 1 with the current frequency and
        /// intensity. It picks one of the two configured transducers by a device capability check.
        /// play only controls Channel1On, and channel 2 is turned off.
        /// </summary>
        private void SetMeasurementSettings(bool play)
        {
            var settings = new MeasurementSettings(false);
			// Settings
			settings.TonePoint.Intensity1 = currentIntensity;
            settings.TonePoint.Freq1 = currentFrequency;
#region Aurical Step 1
		    var transducer = Audiometer.DeviceCapabilities.Audiometer.IsAstera() ? startSettings.Transducer : startSettings.TransducerAurical;
			MeasurementSettingsHelper.SetDeviceTransducerAndRouting(settings,
                                                                   transducer,
                                                                   currentRouting,
                                                                   Channel.Channel1,
                                                                   TM.SPEECH_LOUDNESS_SCALING,
                                                                   AudService.Instance.Configuration,
                                                                   AudService.Instance.FeatureLicenseCntrl);
#endregion

            MeasurementSettingsHelper.SetDeviceSignalChanged(settings,
                                                             startSettings.Signal,
                                                             SoundSource.Extern,
                                                             Channel.Channel1,
                                                             TM.SPEECH_LOUDNESS_SCALING,
                                                             AudService.Instance.Configuration,
                                                             audiometer);

#region Aurical Step 2
            settings.LevelStep = 10;

            // Start the sound
            settings.Channel1On = play;
            settings.Channel1Reverse = false;

            settings.Channel2On = false;
            settings.Channel2Reverse = false;
#endregion

            Audiometer.SetMeasurementSettings(settings);
        }

        /// <summary>
        /// Programs frequency and level with the channel off, so PlaySound afterwards only has to
        /// switch it on. The client is told the frequency changed.
        /// </summary>
        private void PrepareSound(short frequency, short level)
        {
            Log("PrepareSound " + frequency + "Hz, " + level/10.0 + "dB");
            SetCurrentFrequency(frequency);
            SetCurrentIntensity(level);
            SetMeasurementSettings(false);
            LoudnessScalingEventHandler.Instance.FireFrequencyChanged();
        }

        private void PlaySound()
        {
				Log("PlaySound");
			   	SetMeasurementSettings(true);
        }

        /// <summary>
        /// Sends a fresh settings object with only Channel1On set to false.
        /// </summary>
        private void StopSound()
        {
            Log("StopSound");
            MeasurementSettings settings = new MeasurementSettings(false);
            settings.Channel1On = false;
            Audiometer.SetMeasurementSettings(settings);
        }

        /// <summary>
        /// Returns true at once while aborting or restarting, so callers that continue then hit
        /// their break check. If talk-forward is on or the test is paused, it forbids scoring and
        /// polls the device every 200 ms until both clear, and returns true. Callers then restart
        /// the presentation from the top.
        /// </summary>
        private bool CheckForTalkForwardAndPause()
        {
            if (aborting || restartingWithoutFamiliarization)
                return true; // Huge success

            var patientTalking = false;

            IMeasurementSettings frameworkSettings;
            AudService.Instance.Audiometer.GetMeasurementSettings(out frameworkSettings);
            if (frameworkSettings.InterCom.TalkForwardOn || paused)
            {
                if (frameworkSettings.InterCom.TalkForwardOn)
                {
                    Log("Entering pause state (Talk Forward)");
                }
                else
                {
                    Log("Entering pause state");
                }
                // Flag that we started out in a pause state. No need for the 
                // double presentation trick at this time.
                patientTalking = true;
                AllowOrForbidScoring(AllowForbid.Forbid, true);
                while (!aborting &&
                       !restartingWithoutFamiliarization &&
                       (frameworkSettings.InterCom.TalkForwardOn || paused))
                {
                    Thread.Sleep(200);
                    AudService.Instance.Audiometer.GetMeasurementSettings(out frameworkSettings);
                }
                Log("Exiting pause state");
            }
            return patientTalking;
        }

        #region Interface for client

        /// <summary>
        /// Copies the configured settings into startSettings and prepares either a manual or an
        /// automatic test. For the automatic path, failure in InitLocalStates returns before the
        /// play event and the feature tracking. The tracked name combines the method with the
        /// familiarization flag.
        /// </summary>
        public void Init()
        {
            startSettings = new LoudnessScalingMeasurementSettings();
            startSettings.Initialize(AudService.Instance.Configuration.LoudnessScalingMeasurementSettings);
            if (startSettings.Method == LoudnessScalingMethod.Manual)
            {
                InitManual();
            }
            else
            {
                if (!InitLocalStates())
                {
                    return;
                }
                LoudnessScalingEventHandler.Instance.FirePlayEvent();
            }
			BriteMex.Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudLoudnessScalingTest." + startSettings.Method + (familiarizationActive ? "+FamOn" : "+FamOff"));
        }

        /// <summary>
        /// Order matters: routing and currentFrequency must be set before SetFrequencies, because
        /// the bounds are read per ear and the frequency order starts from currentFrequency. The
        /// ReadyToRun state makes the first BuildTestSequence reset the frequency index to 0.
        /// </summary>
        private bool InitLocalStates()
        {
            currentRouting = startSettings.Routing == RoutingSelection.Left
                                 ? RightLeft.Left
                                 : RightLeft.Right;

            SetCurrentFrequency(startSettings.DisconnectedFrequency);
            
            SetStimulusDuration(startSettings.Duration);

            if (!SetFrequencies(false))
			{
                return false;
			}
            NumberOfCompletedRuns = 0;
            // Total runs use startSettings, while SetFrequencies reads the live configuration, so
            // both reflect the settings as they were at Init.
            totalNumberOfRuns = GetTotalNumberOfRuns(startSettings);
            paused = false;
            restartingWithoutFamiliarization = false;
            SetState(TestHandlerState.ReadyToRun);
            familiarizationActive = startSettings.Familiarization;

            if (startSettings.Method == LoudnessScalingMethod.NonAdaptive)
            {
                SetNextState(TestHandlerState.RunningNonAdaptiveThrSearch);
            }
            else
            {
                SetNextState(TestHandlerState.RunningAdaptivePreThrSearch);
            }
            return true;
        }

        /// <summary>
        /// Returns a new copy on each call, taken from startSettings once Init has run and from the
        /// configuration before that.
        /// </summary>
        public ILoudnessScalingMeasurementSettings ActiveSettings
        {
            get
            {
                var settings = new LoudnessScalingMeasurementSettings();
                settings.Initialize(startSettings ?? AudService.Instance.Configuration.LoudnessScalingMeasurementSettings);
                return settings;
            }
        }

        /// <summary>
        /// Manual mode throws if the configuration names no ear. Scoring is allowed without an
        /// event, and the state RunningManualTest makes IsTestRunning true, so Score sends every
        /// answer to manualHandler.
        /// </summary>
        private void InitManual()
        {
            ILoudnessScalingMeasurementSettings settings = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings;
            RightLeft? currentMeasuredEar = settings.GetSideToBeMeasured();
            if (!currentMeasuredEar.HasValue)
            {
                throw new NullReferenceException("InitManual says: I got a null pointer. The config method is "+settings.Method+".");
            }
            manualHandler = new LsManualTestHandler(currentMeasuredEar.Value);
            familiarizationActive = false;
            AllowOrForbidScoring(AllowForbid.Allow, false);
            SetState(TestHandlerState.RunningManualTest);
            SetNextState(TestHandlerState.Stopped);
            LoudnessScalingEventHandler.Instance.FireManualPlayEvent();
        }

        /// <summary>
        /// Accepts only ReadyToRun or Stopped, reads the transducer from the device, clears
        /// aborting, and starts a new runner thread. The first BuildTestSequence then switches to
        /// the method's first phase.
        /// </summary>
        public void StartTest()
		{
			if (!IsStateOkWhenStarting())
			{
				throw new Exception("StartTest says: I did not expect the state " + state);
			}

			SetCurrentTransducer();
		    aborting = false;
			
			TestHandlerState initialState = startSettings.Method == LoudnessScalingMethod.NonAdaptive
											? TestHandlerState.RunningNonAdaptiveThrSearch
											: TestHandlerState.RunningAdaptivePreThrSearch;
			SetNextState(initialState);

			new Thread(TestRunnerThread) { Name = "LoudnessScalingTestRunnerThread" }.Start();
		}

        private bool IsStateOkWhenStarting()
		{
			switch (state)
			{
				case TestHandlerState.ReadyToRun:
				case TestHandlerState.Stopped:
					return true;
				default:
					return false;
			}
		}

        /// <summary>
        /// Outside a running automatic test it only updates the state and fires the stop event. For
        /// a running test, under the lock, it pauses and wakes the thread and closes the current
        /// measurement. With shuffled frequencies the data is deleted; otherwise the current
        /// frequency is cleared and the rest stored. Finally aborting is set so the thread exits.
        /// </summary>
        public void StopTest(bool wait = false)
        {
            Log(wait ? "StopTest request with wait" : "StopTest request (asynchronously)");

            switch (state)
            {
                case TestHandlerState.ReadyToRun:
                    SetState(TestHandlerState.Stopped);
                    LoudnessScalingEventHandler.Instance.FireStopEvent();
                    break;
                case TestHandlerState.Stopped:
                    LoudnessScalingEventHandler.Instance.FireStopEvent();
                    break;
                case TestHandlerState.RunningManualTest:
                    manualHandler = null;
                    SetState(TestHandlerState.Stopped);
                    LoudnessScalingEventHandler.Instance.FireStopEvent();
                    break;
                
                case TestHandlerState.RunningNonAdaptiveThrSearch:
                case TestHandlerState.RunningNonAdaptiveUclSearch:
                case TestHandlerState.RunningNonAdaptiveMainIteration:
                case TestHandlerState.RunningAdaptivePreThrSearch:
                case TestHandlerState.RunningAdaptiveThrSearch:
                case TestHandlerState.RunningAdaptiveUclSearch:
                case TestHandlerState.RunningAdaptiveMainIteration:
                    lock (testHandlerLock)
    				{
    					paused = true;
						gotReply.Set();
						if (CurrentMeasurementId != null  && !aborting)
						{
						    if (startSettings.ShuffleFrequencies)
						    {
						        // Remove measurement data if user chooses shuffled frequencies,
						        // as currently we have no support for random frequency tests.
						        // And it just don't feel right replying "Yes" on an exit warning
						        // if some data is left behind anyway.
								Log("Discarding action - test aborted");
								LoudnessScalingValueHandler.Instance.DeleteActionSimple(CurrentMeasurementId);      
						    }
						    else
						    {
							    Log("Storing partial action - test aborted");
							    // Remove not yet measured frequencies.
							    LoudnessScalingValueHandler.Instance.ClearFrequencyFromAction(CurrentMeasurementId, currentFrequency);
	                            LoudnessScalingValueHandler.Instance.StoreActionData(CurrentMeasurementId);						        
						    }
						}
    				} 
                    // Reset before any wait so that a Set left from an earlier run cannot end the
                    // wait at once.
                    testThreadEnded.Reset();
                    
                    // Waits up to 5 s for the thread to finish; after a timeout it returns anyway,
                    // with aborting still set for the thread.
                    if (wait && IsTestRunning)
                    {
						const int millisecondsTimeout = 5000;
                        Log("Waiting for test to stop Begin");
                        aborting = true;
						gotReply.Set();
                        testThreadEnded.WaitOne(millisecondsTimeout);
                        Log("Waiting for test to stop End");
                    }
			        aborting = true;
                    gotReply.Set();
                    break;

				default:
					break;
            }
        }

		/// <summary>
		/// The pause event's flag is false here and true when the runner thread pauses on a reply
		/// timeout. Setting gotReply ends the thread's current wait so it reaches the pause check.
		/// </summary>
		public void PauseTest()
		{
		    Log("PauseTest request");
			lock (testHandlerLock)
			{
				paused = true;
				gotReply.Set();
				StopSound();
				LoudnessScalingEventHandler.Instance.FirePauseEvent(false);
			}
		}

		/// <summary>
		/// Does nothing unless paused. Clearing the flag lets the polling loop in
		/// CheckForTalkForwardAndPause exit within about 200 ms.
		/// </summary>
		public void ResumeTest()
		{
		    Log("ResumeTest request");
			lock (testHandlerLock)
			{
				if (!paused) { return; }
				paused = false;
				LoudnessScalingEventHandler.Instance.FireResumeEvent();
			}
		}

        /// <summary>
        /// One control for all three actions: initialise when no test is running, otherwise toggle
        /// between pause and resume.
        /// </summary>
        public void InitOrPauseOrResume()
        {
            if (!IsTestRunning)
            {
                Init();
            }
            else if (!paused)
            {
                PauseTest();
            }
            else
            {
                ResumeTest();
            }
        }

        /// <summary>
        /// Acts only for a running automatic test with familiarization on. Before the thread starts
        /// it just turns familiarization off and fires play again. During a run it flags a restart
        /// and pauses, and the thread then reinitializes.
        /// </summary>
        public void SkipFamilarization()
		{
			if (IsAutomaticTestRunning &&
				IsFamiliarizationActive)
			{
			    if (state == TestHandlerState.ReadyToRun)
			    {
			        familiarizationActive = false;
			        LoudnessScalingEventHandler.Instance.FirePlayEvent();
			    }
			    else
			    {
			        restartingWithoutFamiliarization = true;
			        PauseTest();
			    }
			}
		}

        /// <summary>
        /// Ignored unless scoring is allowed, and manual tests only store the score. Under the lock
        /// it updates the level lists for the current phase and sets nextState. Measured points are
        /// stored after the lock unless familiarization is active. gotReply is set last so the
        /// runner thread continues only after these updates.
        /// </summary>
        public void Score(LoudnessScalingScore score)
        {
            if (!scoringAllowed) return;

            if (startSettings.Method == LoudnessScalingMethod.Manual)
            {
                manualHandler.Store(score, currentTab);
                return;
            }
            
            bool shouldStore = false;
            bool shouldCountAsmeasured = false;
            
            Log("Score(" + score + ")");
            LoudnessScalingEventHandler.Instance.FireScoreAndContinueEvent();
            lock (testHandlerLock)
		    {
		        switch (state)
		        {
		            case TestHandlerState.RunningNonAdaptiveMainIteration:
		            case TestHandlerState.RunningAdaptiveMainIteration:
		                shouldStore = true;
		                shouldCountAsmeasured = true;
		                break;
		            case TestHandlerState.RunningNonAdaptiveThrSearch:
		                // The level that was just answered becomes the threshold, and the next
		                // pass ramps from it in the UCL search.
		                SetVerySoftLevel(freqIndex, currentIntensity); // remember this
						Log("HTL is " + (currentIntensity / 10.0) + "dB for " + frequencies[freqIndex] + " Hz.");
		                shouldCountAsmeasured = true;
                        SetNextState(TestHandlerState.RunningNonAdaptiveUclSearch);
		                break;
		            case TestHandlerState.RunningNonAdaptiveUclSearch:
		                tooLoudLevel[freqIndex] = currentIntensity; // remember this
						Log("UCL is " + (currentIntensity / 10.0) + "dB for " + frequencies[freqIndex] + " Hz.");
		                shouldCountAsmeasured = true;
		                // After the last frequency's UCL comes the main iteration; otherwise a
		                // threshold search, and ResetOrIncreaseFrequency moves to the next
		                // frequency.
		                TestHandlerState newState = freqIndex == frequencies.Count - 1
								  ? TestHandlerState.RunningNonAdaptiveMainIteration
								  : TestHandlerState.RunningNonAdaptiveThrSearch;
                        SetNextState(newState);
		                break;
		            // Brackets the range without counting or storing. VerySoft moves both levels
		            // up 15 dB and NotAcceptable moves them down 15 dB. Any other score starts the
		            // UCL search: 10 dB up below 90 dB, otherwise 5 dB, with the lower level 15 dB
		            // down. Example: from 600 the next levels are 700 and 450. Both are then
		            // clamped to the frequency bounds.
		            case TestHandlerState.RunningAdaptivePreThrSearch:
		                if (score == LoudnessScalingScore.VerySoft)
		                {
		                    SetVerySoftLevel(freqIndex, currentIntensity + 150);
		                    SetTooLoudLevel(freqIndex, currentIntensity + 150);
		                }
		                else if (score == LoudnessScalingScore.NotAcceptable)
		                {
		                    SetVerySoftLevel(freqIndex, currentIntensity - 150);
		                    SetTooLoudLevel(freqIndex, currentIntensity - 150);
		                }
		                else
		                {
		                    SetNextState(TestHandlerState.RunningAdaptiveUclSearch);
		                    var step = tooLoudLevel[freqIndex] < 900 ? 100 : 50;
		                    SetTooLoudLevel(freqIndex, tooLoudLevel[freqIndex] + step);
		                    SetVerySoftLevel(freqIndex, verySoftLevel[freqIndex] - 150);
		                }
		                if (verySoftLevel[freqIndex] < minLevel[freqIndex])
		                {
		                    SetVerySoftLevel(freqIndex, minLevel[freqIndex]);
		                }
		                if (verySoftLevel[freqIndex] > maxLevel[freqIndex])
		                {
		                    SetVerySoftLevel(freqIndex, maxLevel[freqIndex]);
		                }
		                if (tooLoudLevel[freqIndex] < minLevel[freqIndex])
		                {
		                    SetTooLoudLevel(freqIndex, minLevel[freqIndex]);
		                }
		                if (tooLoudLevel[freqIndex] > maxLevel[freqIndex])
		                {
		                    SetTooLoudLevel(freqIndex, maxLevel[freqIndex]);
		                }
		                break;
		            // Anything but NotAcceptable raises the upper level by 10 dB below 90 dB, or
		            // by 5 dB otherwise. A step past the maximum is turned into NotAcceptable at
		            // the maximum. Once found, the answer is counted and stored, and the next
		            // state depends on whether the lower bound is already known.
		            case TestHandlerState.RunningAdaptiveUclSearch:
		                if (score == LoudnessScalingScore.NotAcceptable)
		                {
		                    tooLoudFound[freqIndex] = true;
		                }
		                else
		                {
		                    var step = tooLoudLevel[freqIndex] < 900 ? 100 : 50;
		                    int newTooLoudLevel = tooLoudLevel[freqIndex] + step;
		                    if (newTooLoudLevel > maxLevel[freqIndex])
		                    {
		                        score = LoudnessScalingScore.NotAcceptable;
		                        SetTooLoudLevel(freqIndex, maxLevel[freqIndex]);
		                        tooLoudFound[freqIndex] = true;
		                    } 
		                    else
		                    {
                        		SetTooLoudLevel(freqIndex, newTooLoudLevel);
		                    }
		                }
		                if (tooLoudFound[freqIndex])
		                {
		                    shouldCountAsmeasured = true;
		                    shouldStore = true;
		                }
		                if (verySoftFound[freqIndex] && tooLoudFound[freqIndex])
		                {
		                    // Move directly to next freq or main iteration
		                    TestHandlerState nextState = freqIndex == frequencies.Count - 1
		                                                  ? TestHandlerState.RunningAdaptiveMainIteration
		                                                  : TestHandlerState.RunningAdaptivePreThrSearch;
		                    SetNextState(nextState);
		                }
		                else if (!verySoftFound[freqIndex])
		                {
		                    // Cannot be in VerySoftUndone because then we would be in 
		                    // main iteration, so verySoftUndone means NotHeard.
		                    SetNextState(TestHandlerState.RunningAdaptiveThrSearch);
		                }
		                break;
		            // First the level falls 15 dB per answer until it reaches the minimum or
		            // VerySoft is given. It then climbs 5 dB per VerySoft answer until any other
		            // answer or the upper border is reached. Example: 450 gets 300, then 150, then
		            // reaches 0 <= 100, so it is clamped to 100 and climbing starts.
		            case TestHandlerState.RunningAdaptiveThrSearch:
		                if (!notHeardFound[freqIndex])
		                {
		                    if (currentIntensity <= minLevel[freqIndex] ||
		                        score == LoudnessScalingScore.VerySoft)
		                    {
		                        notHeardFound[freqIndex] = true;
		                    }
		                    if (notHeardFound[freqIndex])
		                    {
		                        SetVerySoftLevel(freqIndex, verySoftLevel[freqIndex] + 50);
		                    }
		                    else
		                    {
		                        SetVerySoftLevel(freqIndex, verySoftLevel[freqIndex] - 150);
		                    }
		                    if (verySoftLevel[freqIndex] <= minLevel[freqIndex])
		                    {
		                        notHeardFound[freqIndex] = true;
		                        SetVerySoftLevel(freqIndex, minLevel[freqIndex]);
		                    }
		                }
		                else if (score == LoudnessScalingScore.VerySoft)
		                {
		                    SetVerySoftLevel(freqIndex, verySoftLevel[freqIndex] + 50);
		                    // Try to avoid crossing UCL which might have already been measured.
		                    int secondBorder = tooLoudFound[freqIndex]
		                                           ? tooLoudLevel[freqIndex]
		                                           : maxLevel[freqIndex];
		                    if (verySoftLevel[freqIndex] >= secondBorder)
		                    {
		                        verySoftFound[freqIndex] = true;
		                        SetVerySoftLevel(freqIndex, secondBorder);
		                    }
		                }
		                else
		                {
		                    verySoftFound[freqIndex] = true;
		                }
		                // The point that ends the threshold search is counted and stored, with
		                // NotHeard as the stored score.
		                if (verySoftFound[freqIndex])
		                {
		                    shouldCountAsmeasured = true;
		                    shouldStore = true;
		                    // Log only <NH> for checking now
		                    score = LoudnessScalingScore.NotHeard;
		                }
		                if (verySoftFound[freqIndex] && tooLoudFound[freqIndex])
		                {
		                    // Move directly to next freq or main iteration
		                    TestHandlerState nextState = freqIndex == frequencies.Count - 1
		                                                  ? TestHandlerState.RunningAdaptiveMainIteration
		                                                  : TestHandlerState.RunningAdaptivePreThrSearch;
		                    SetNextState(nextState);
		                }
		                else if (!tooLoudFound[freqIndex])
		                {
		                    SetNextState(TestHandlerState.RunningAdaptiveUclSearch);
		                }
		                break;
		        }

            // This was a valid Score, so increase answer count.
			if (shouldCountAsmeasured)
			{
				numberOfRepliesInCurrentSequence++;
				NumberOfCompletedRuns = (short) (numberOfCompletedRuns + 1);
			}
		    } // lock
		    // Storing happens outside the lock; during familiarization nothing is stored, even
		    // though answers are still counted.
		    if (shouldStore && !familiarizationActive)
		    {
   				Store(score);
			}

		    if (shouldCountAsmeasured)
			{
				LoudnessScalingEventHandler.Instance.FireScoreAndContinueEvent();
			}

		    // Familiarization ends after min(total runs, FamiliarizationPresentationCount) counted
		    // answers. The restart through InitLocalStates resets the count to 0.
		    if (familiarizationActive &&
                NumberOfCompletedRuns >= Math.Min(TotalNumberOfRuns, startSettings.FamiliarizationPresentationCount))
			{
				SkipFamilarization();
			}
			// Last, allow test thread to continue
			Log("Score() calling gotReply.Set()");
			gotReply.Set();
		}

        /// <summary>
        /// StorePoint returns the id to keep using, and the id becomes the current ear's
        /// measurement, so later points join the same measurement.
        /// </summary>
        private void Store(LoudnessScalingScore score)
		{
			var numericalScore = score.GetNumericalLsScore();
			Log("Storing " + numericalScore);
			var measurementId = LoudnessScalingDataHandler.Instance.StorePoint(CurrentMeasurementId,
			                                                                   CurrentSignalOutput,
			                                                                   currentFrequency,
			                                                                   currentIntensity,
			                                                                   numericalScore);
			CurrentMeasurementId = measurementId;
		}

        /// <summary>
        /// Play is possible when paused, for manual mode, or when the configured settings yield at
        /// least one run; it is not possible while a test runs unpaused.
        /// </summary>
        public bool IsPlayPossible()
		{
			if (IsTestRunning && !paused)
				return false;				
			if (IsTestRunning && paused)
				return true;
			if (AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.Method == LoudnessScalingMethod.Manual)
				return true;
			return GetTotalNumberOfRuns(AudService.Instance.Configuration.LoudnessScalingMeasurementSettings) > 0;
		}

        /// <summary>
        /// True for every state but Stopped, which includes ReadyToRun and a running manual test.
        /// </summary>
        public bool IsTestRunning
        {
            get
            {
                lock (testHandlerLock)
                {
                    return (state != TestHandlerState.Stopped);
                }
            }
        }

        public bool IsAutomaticTestRunning
        {
            get
            {
                lock (testHandlerLock)
                {
                    return IsTestRunning && !IsManualTestRunning;
                }
            }
        }

        public bool IsManualTestRunning
        {
            get
            {
                lock (testHandlerLock)
                {
                    return state == TestHandlerState.RunningManualTest;
                }
            }
        }

        public bool IsFamiliarizationActive
        {
            get
            {
                return familiarizationActive;
            }
        }

        public short NumberOfCompletedRuns
        {
            get
            {
                lock (testHandlerLock)
                {
                    return numberOfCompletedRuns;
                }
            }
            private set { numberOfCompletedRuns = value; }
        }

        public short TotalNumberOfRuns
        {
            get
            {
                lock (testHandlerLock)
                {
                    return totalNumberOfRuns;
                }
            }
        }

        /// <summary>
        /// Each frequency needs two extra counted answers, one for the threshold and one for the
        /// UCL, plus (LevelInterval + 1) × MeasurementsPerPoint main answers. Example:
        /// LevelInterval 4, two per point and three frequencies give (2 + 10) × 3 = 36.
        /// </summary>
        private short GetTotalNumberOfRuns(ILoudnessScalingMeasurementSettings settings)
        {
            int intervals1 = settings.LevelInterval + 1;
            var intervals = intervals1 * settings.MeasurementsPerPoint;
            return
                (short)
                ((2 + intervals)
                 * GetSelectedFrequencies(settings).Count);
        }

        /// <summary>
        /// The getter returns null while the device can neither be controlled nor have its speech
        /// measurement type set. The setter moves the settings-changed subscription from the old
        /// device to the new one.
        /// </summary>
        public IAudioDevice Audiometer
        {
            get
            {
                // If audiometer device is unplugged - it doesn't matter
                // that we got control of it earlier. So check when client
                // requests the device pointer.
                return audiometer == null || 
					!(audiometer.DeviceCapabilities.CanBeControlled || audiometer.DeviceCapabilities.CanSetSpeechMeasurementType) 
					? null 
					: audiometer;
            }
            set
            {
                // Store pointer and register for plug-in state changes
	            if (audiometer != null)
	            {
					audiometer.MeasurementSettingsChanged -= audiometer_MeasurementSettingsChanged;	
				}
				audiometer = value;
                audiometer.MeasurementSettingsChanged += audiometer_MeasurementSettingsChanged;
            }
        }

        /// <summary>
        /// Talk-forward during a test wakes the runner thread from its current wait, so it reaches
        /// CheckForTalkForwardAndPause without waiting for the timeout.
        /// </summary>
        private void audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            if (e.Full.InterCom.TalkForwardOn && IsTestRunning)
            {
				gotReply.Set();
            }
        }

        /// <summary>
        /// Read without the lock, unlike IsTestRunning.
        /// </summary>
        public TestHandlerState State
        {
            get { return state; }
            
        }

        #endregion

        #region Singelton construction 

		private LoudnessScalingTestHandler()
		{
		}

	    private static LoudnessScalingTestHandler instance;

        public static LoudnessScalingTestHandler Instance
        {
            // Created on first access; IsInitialized reports whether that has happened yet.
            get { return instance ?? (instance = new LoudnessScalingTestHandler()); }
        }

        public static bool IsInitialized
        {
            get { return instance != null; }
        }

        #endregion

        #region Utility methods for other code in this plugin 

        /// <summary>
        /// Prefixes every message so handler lines can be found in the verbose trace.
        /// </summary>
        internal static void Log(string s)
		{
			OdsTrace.Instance.WriteVerbose("LSTestHandler: " + s);
		}

		#endregion

		#region Demo data

        /// <summary>
        /// Generates a full size validated synthetic dataset for the LS feature,
        /// with a realistic test flow (= will take the time a real test will take).
        /// </summary>
        /// <param name="side">Test ear.</param>
        public void AddDemoData(RightLeft side)
        {
            // Holds the handler lock for the whole demo run, so Score and sequence building on
            // other threads block until it finishes.
            lock(testHandlerLock)
            {
				InitDemo(side);
				RunDemoTest();
				ResetDemo();
            }
        }

	    /// <summary>
	    /// A main-iteration state makes IsTestRunning true during the demo; the run counters, ear,
	    /// transducer and starting point come from DemoData and fixed values.
	    /// </summary>
	    private void InitDemo(RightLeft side)
        {
            // Set to just below isStarted()
            SetState(TestHandlerState.RunningNonAdaptiveMainIteration);

            // Initialize all relevant states and let it rip
            NumberOfCompletedRuns = 0;
            totalNumberOfRuns = DemoData.RunsPerEar;
            currentTransducer = TransducerSelection.Ipsilateral;
            currentRouting = side;
            currentFrequency = 125;
            currentIntensity = 100;
        }

        /// <summary>
        /// Clears both ids so the next real test does not add points to the demo measurement.
        /// </summary>
        private void ResetDemo()
        {
			currentMeasurementIdLeft = currentMeasurementIdRight = null;
        }

        /// <summary>
        /// Alternates between scoring the current sound and moving to the next one until ScoreDemo
        /// reports that every run is done.
        /// </summary>
        private void RunDemoTest()
        {
			bool ready = false;
			while (!ready)
			{
				var score = DemoData.GetScore(currentRouting, currentFrequency, currentIntensity);
				ready = ScoreDemo(score);
				if (!ready)
					DefineNextDemoSound();
			}
        }

        /// <summary>
        /// Each demo answer is stored and counted. When the count reaches the total, the state goes
        /// to Stopped and the action is stored as complete.
        /// </summary>
        private bool ScoreDemo(LoudnessScalingScore score)
        {
            StoreDemoPoint(score);
            NumberOfCompletedRuns = (short)(numberOfCompletedRuns + 1);
            if (numberOfCompletedRuns < totalNumberOfRuns)
            {
                return false; // Iterate untill all runs done!
            }
            // End of the road. Finish up and leave.
            SetState(TestHandlerState.Stopped);
			LoudnessScalingValueHandler.Instance.StoreActionData(CurrentMeasurementId);
            return true;
        }

        private void StoreDemoPoint(LoudnessScalingScore score)
        {
            var numericalScore = score.GetNumericalLsScore();
            var measurementId = LoudnessScalingDataHandler.Instance.StorePoint(CurrentMeasurementId,
                                                    CurrentSignalOutput,
                                                    currentFrequency,
                                                    currentIntensity,
                                                    numericalScore);
            CurrentMeasurementId = measurementId;
        }

		/// <summary>
		/// DemoData supplies the next frequency and level from the current ones, and they are
		/// assigned directly, with no device call or log.
		/// </summary>
		private void DefineNextDemoSound()
		{
			var freqAndLevel = DemoData.GetNextFreqAndLevel(currentFrequency, currentIntensity);
			currentFrequency = freqAndLevel.Item1;
			currentIntensity = freqAndLevel.Item2;
		}


		#endregion

    }
}
