using System;
using System.Collections.Generic;
using System.Threading;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    public class MpanlHandler : IDisposable
    {
        public event EventHandler<EventArgs<AmbientNoiseStatusCurve>> AmbientNoiseLevelEvaluation;
        public event EventHandler<EventArgs<AmbientNoiseStatusCurve>> AmbientNoiseLevelMeasurement;
        public event EventHandler<EventArgs<AmbientNoiseLevelCurve>> MaximumPermissibleAmbientNoiseLevelChanged;
        public event EventHandler<EventArgs<Status>> ManuallySetAmbientNoiseStatusEvent;
        public event EventHandler<EventArgs<bool>> NoiseReducingEnclosureIsApplicableChanged;

        private readonly IConfiguration _configuration;
        private readonly IAudioDevice _audiometer;
        private readonly SynchronizationContext _syncContext;
        private TM _activeTM;
        private Timer _measurementSurveilanceTimer;
        private bool _currentNoiseReducingEnclosureIsApplicablestate;

        public MpanlHandler(IConfiguration configuration, IAudioDevice audiometer)
        {
            _configuration = configuration;
            _configuration.GeneralMeasurementSettings.IdentifiedOptionChanged += GeneralMeasurementSettings_IdentifiedOptionChanged;
            _audiometer = audiometer;
            _audiometer.MeasurementSettingsChanged += _audiometer_MeasurementSettingsChanged;
            _stimulusOffDelayTimer = new Timer(StimulusOffDelayTimerCallBack);
            // The UI context is captured here. All events are marshalled back to it.
            _syncContext = SynchronizationContext.Current;
            if (_syncContext == null)
            {
                throw new InvalidOperationException("The MpanlHandler must be created by a UI thread");
            }

            // The watchdog starts at once and checks every 320 ms whether samples are still
            // arriving.
            _measurementSurveilanceTimer = new Timer(CheckMeasurementRunning, null, 320, 320);

        }


        private void GeneralMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            if (e.Value == AudNotificationID.Mpanl || e.Value == AudNotificationID.None)
            {
                if ((_audiometer as IMeasurementDevice).Connected)
                {
                    SendEvent(MaximumPermissibleAmbientNoiseLevelChanged, new EventArgs<AmbientNoiseLevelCurve>(GetCurrentMpanl()));
                    SendAmbientNoiseLevelEvaluationEvent();
                }
            }
        }

        /// <summary>
        ///     If we have manually entered a status for the last ambient noise
        ///     measurement or an automatically
        ///     detected value for the last ambient noise measurement then return
        ///     the ambient noise status curve for that. Otherwise return null to
        ///     indicate that there is no ambient noise status curve available.
        /// </summary>
        internal AmbientNoiseStatusCurve GetApplicableAmbientNoiseStatusCurve(
            ToneDataChange tonedataChange)
        {
            if (_lastStatus == null)
            {
                return null;
            }

            // A status stored under another test mode is never reused. ClearLastStatus keeps the
            // mode but nulls the curve and settings, so both checks above reject it.
            if (_lastStatus.Item3 != ActiveTM)
            {
                return null;
            }

            IMeasurementSettings lastStatusMeasSetting = _lastStatus.Item2;
            if (lastStatusMeasSetting == null)
            {
                return null;
            }

            if (_audiometer.ManualEntry)
            {
                return null;
            }

            IMeasCond measCond;
            ITonePoint tonePoint;
            if (tonedataChange == null)
            {
                var measSettings = _audiometer.GetMeasurementSettings();
                measCond = measSettings.MeasCond;
                tonePoint = measSettings.TonePoint;
            }
            else
            {
                measCond = tonedataChange.MeasCond;
                tonePoint = tonedataChange.TonePoint;
            }

            // A stored status only applies while the stimulus channel, transducer and, for tone
            // modes, test frequency still match the settings under which it was evaluated.
            Channel stimulusChannelLastMeasSettings = lastStatusMeasSetting.MeasCond.GetStimulusChannel();
            Channel stimulusChannelNewMeasSettings = measCond.GetStimulusChannel();
            //channel must be the same!
            if (stimulusChannelLastMeasSettings != stimulusChannelNewMeasSettings)
            {
                return null;
            }

            //transducer must be the same
            if (lastStatusMeasSetting.MeasCond.GetStimulusTransducer() != measCond.GetStimulusTransducer())
            {
                return null;
            }

            //when the tab is constructed with a given pretest
            //first TM is the SiTone, but when the tab initialize the pretest measurementsettings are set, and the 
            //TM is SpeechTone, then frequency settings are not analised in the this validation below.
            if (ActiveTM == TM.SiTone || ActiveTM == TM.ManualSelOutput)
            {
                // The channel selects the frequency field: Freq1 for the right channel, Freq2
                // otherwise. The same rule is used in TestFrequency and StimulusFrequency.
                int freq = stimulusChannelLastMeasSettings == Channel.Right
                    ? lastStatusMeasSetting.TonePoint.Freq1
                    : lastStatusMeasSetting.TonePoint.Freq2;

                int freq2 = stimulusChannelNewMeasSettings == Channel.Right
                    ? tonePoint.Freq1
                    : tonePoint.Freq2;

                //test frequency must be the same
                if (freq != freq2)
                {
                    return null;
                }
                return _lastStatus.Item1;
            }
            //We dont check the intensity, because it is not important for ANSI medium, and we cannot adjust the intensity in MPATA from 5 dB steps

            if (ActiveTM == TM.SpeechTone)
            {
                //BUG 749: MPATA, Error with the measurement for the speech tone when the speech noise was active.
                //No need to compare measurement settings
                // In SpeechTone mode test freqs are loaded at the moment test is launched not on init, it means that previous test freqs is utilized 
                return _lastStatus.Item1;
            }

            return null;
        }

        // Select the maximum value and handle NaN values
        private double GetMaximumLevel(double reflevel, double newLevel)
        {
            if (double.IsNaN(newLevel))
            {
                return reflevel;
            }

            if (double.IsNaN(reflevel))
            {
                return newLevel;
            }

            return Math.Max(reflevel, newLevel);
        }

        /// <summary>
        ///     The ANSI standard requires a single status value for the whole
        ///     table based on the worst ambient noise status applicable to the
        ///     test conditions.
        ///     This method returns:
        ///     - A single status value reporting the worst status in the noise
        ///     status curve returned
        ///     by GetApplicableAmbientNoiseStatusCurve.
        ///     - The relative noise level representing the point in the noise
        ///     status curve with
        ///     the greatest relative ambient noise value as well as the frequency
        ///     at
        ///     which this value occurs.
        ///     If no applicable noise status value can be found then the
        ///     default ambient noise status is returned.
        /// </summary>
        public AmbientNoiseStatus GetApplicableAmbientNoiseStatus(ToneDataChange tonedataChange = null)
        {
            var result = default(AmbientNoiseStatus);
            var curve = GetApplicableAmbientNoiseStatusCurve(tonedataChange);
            if (curve != null)
            {
                result.Status = curve.OverallStatus;

                var mpanlCurve = GetCurrentMpanl();
                var level = double.NaN;
                var index = -1;
                for (var band = 0; band < curve.Length; band++)
                {
                    // This is the measured level minus the limit, so positive values are above the
                    // limit. NaN bands are skipped by GetMaximumLevel.
                    var pointLevel = GetMaximumLevel(level, curve[band].Item1 - mpanlCurve[band]);
                    //ISSUE 726: Change to comparison to avoid erroneously reporting invalid values
                    if (pointLevel > level || (double.IsNaN(level) && !double.IsNaN(pointLevel)))
                    {
                        index = band;
                        level = pointLevel;
                    }
                }
                result.MaximumRelativeAmbientNoiseLevel = level;

                // The index stays at -1 when every band is NaN. In that case the level stays NaN
                // and no frequency is set.
                if (index >= 0)
                {
                    result.FrequencyOfMaximumRelativeAmbientNoiseLevel = (int)AmbientNoiseBaseCurve.Centerfrequency(index);
                }

                result.Standard = MpanlStandard.Ansi;
            }

            return result;
        }

        private void _audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            SendEvent(MaximumPermissibleAmbientNoiseLevelChanged, new EventArgs<AmbientNoiseLevelCurve>(GetCurrentMpanl()));
            //Start BUG614 - Conform MPATA 2.2.X to update MPanl calculations when changing transdcer from ER3C to TDH and vise-versa
            var useNrsFactors = MpanlCalculation.NoiseReducingEnclosureIsApplicable(GetCurrentTransducer());
            // The change event fires only when the flag actually flips. The field is updated
            // afterwards, so the first call compares against the default false.
            if (_currentNoiseReducingEnclosureIsApplicablestate != useNrsFactors &&
               NoiseReducingEnclosureIsApplicableChanged != null)
            {
                var e3 = new EventArgs<bool>(useNrsFactors);
                NoiseReducingEnclosureIsApplicableChanged(this, e3);
            }
            _currentNoiseReducingEnclosureIsApplicablestate = useNrsFactors;
            //End BUG614 - Conform MPATA 2.2.X to update MPanl calculations when changing transdcer from ER3C to TDH and vise-versa
            SendAmbientNoiseLevelEvaluationEvent();
        }

        /// <summary>
        /// Returns whether a noise reducing enclosure is applicable for the current transducer
        /// </summary>
        public bool NoiseReducingEnclosureIsApplicable
        {
            get
            {
                return _currentNoiseReducingEnclosureIsApplicablestate;
            }
        }

        private void SendAmbientNoiseLevelEvaluationEvent(AmbientNoiseStatusCurve evaluation = null)
        {
            if (evaluation == null)
            {
                evaluation = GetApplicableAmbientNoiseStatusCurve(null);
            }
            else
            {
                // Only a real evaluation is stored, together with a clone of the settings and the
                // mode. The clone means later setting changes cannot alter the stored reference
                // used for matching.
                _lastStatus = Tuple.Create(evaluation, (IMeasurementSettings)_audiometer.GetMeasurementSettings().Clone(), ActiveTM);
            }
            // Subscribers always get a curve. An empty curve stands in for "no applicable status".
            SendEvent(AmbientNoiseLevelEvaluation, new EventArgs<AmbientNoiseStatusCurve>(evaluation ?? new AmbientNoiseStatusCurve()));
        }

        private void SendEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : System.EventArgs
        {
            if (eventHandler != null)
            {
                // Handlers run on the UI context captured in the constructor. Calls from other
                // threads, such as the timer callbacks, are posted asynchronously, so the handlers
                // may run after this method returns.
                if (!ReferenceEquals(_syncContext, SynchronizationContext.Current))
                {
                    _syncContext.Post(x => eventHandler(this, eventArgs), null);
                }
                else
                {
                    eventHandler(this, eventArgs);
                }
            }
        }
        
        /// <summary>
        ///     Returns the MPanl based on the test frequency, stimulus level
        ///     and transducer
        /// </summary>
        private static AmbientNoiseLevelCurve CalculateMpanl(int? testFrequency, double stimulusLevel, TTransType transducer, bool usingNoiseReducingEnclosure)
        {
            // The 0 dB limit curve is shifted up by the stimulus level. A NaN stimulus level makes
            // every band NaN, which GetPointStatus reports as Unspecified.
            var mpanl = MpanlCalculation.Calculate0dBMpanlAnsi(testFrequency, transducer, usingNoiseReducingEnclosure);

            for (var i = 0; i < mpanl.Length; i++)
            {
                mpanl[i] = mpanl[i] + stimulusLevel;
            }

            return mpanl;
        }

        internal TM ActiveTM
        {
            get
            {
                return _activeTM;
            }
            set
            {
                // Only a real change of mode resets the stored status, the buffers' state and the
                // display.
                var changed = _activeTM != value;
                _activeTM = value;
                if (changed)
                {
                    Reset();
                }
            }
        }

        private void Reset()
        {
            ClearLastStatus();
            //Start #Issue 445 - ANL reflecting previous values
            SendAmbientNoiseLevelEvaluationEvent();
            SendEvent(MaximumPermissibleAmbientNoiseLevelChanged, new EventArgs<AmbientNoiseLevelCurve>(GetCurrentMpanl()));
            // The state is set after the events are sent. Handlers called synchronously still see
            // the old state.
            _state = State.A;
            //End #Issue 445 - ANL reflecting previous values
        }

        private void ClearLastStatus()
        {
            _lastStatus = Tuple.Create<AmbientNoiseStatusCurve, IMeasurementSettings, TM>(null, null, ActiveTM);
        }

        public void SetManualAmbientNoiseStatus(Status newStatus)
        {
            // The stored settings are null when the device is not connected. In that case
            // GetApplicableAmbientNoiseStatusCurve rejects the manual status.
            _lastStatus = Tuple.Create<AmbientNoiseStatusCurve, IMeasurementSettings, TM>(
                new ManualAmbientNoiseStatusCurve(newStatus),
                ((IMeasurementDevice)_audiometer).Connected ? (IMeasurementSettings)_audiometer.GetMeasurementSettings().Clone() : null,
                ActiveTM);
            if (ActiveTM.Equals(TM.SpeechTone))
            {
                SendEvent(ManuallySetAmbientNoiseStatusEvent, new EventArgs<Status>(newStatus));
            }
        }

        public AmbientNoiseLevelCurve GetCurrentMpanl()
        {
            // An empty curve is returned when there is no limit to show: an unsupported mode, a
            // disconnected device or manual entry.
            if (!SupportedTM(ActiveTM) ||
                !((IMeasurementDevice)_audiometer).Connected ||
                _audiometer.ManualEntry)
            {
                return new AmbientNoiseLevelCurve();
            }

            //BUG 762 - Clean up of unused code, removal of usage of stimulus values for ANL in accordance with ANSI.
            var measSettings = _audiometer.GetMeasurementSettings();
            var stimulusChannel = measSettings.MeasCond.GetStimulusChannel();
            var stimulusTransducer = measSettings.MeasCond.GetStimulusTransducer();
            var stimulusLevel = StimulusLevel(ActiveTM, measSettings, stimulusChannel);
            // Speech mode passes no frequency, so the limit does not depend on a test frequency
            // there.
            return CalculateMpanl(StimulusFrequency(ActiveTM, measSettings, stimulusChannel), stimulusLevel, stimulusTransducer, _configuration.GeneralMeasurementSettings.UsingNoiseReducingEnclosure);
        }

        private TTransType? GetCurrentTransducer()
        {
            if (!SupportedTM(ActiveTM) ||
                !((IMeasurementDevice)_audiometer).Connected ||
                _audiometer.ManualEntry)
            {
                return null;
            }

            return _audiometer.GetMeasurementSettings().MeasCond.GetStimulusTransducer();
        }


        internal State State
        {
            get { return _state; }
        }

        public void NewAmbientNoiseLevelMeasurement(MeasuredAmbientNoiseCurve newSampleLeft, MeasuredAmbientNoiseCurve newSampleRight)
        {
            _measurementRunning = true;
            _newSampleReceived = true;

            //Without automatic detection: stimulusIsOn = false, _state = State.A
            var stimulusIsOn = IsAutomaticDetectionSupported()
                ? ServiceUtil.PreviewIsStimulusOn(_audiometer)
                : (((_state = State.A)) == State.A && false);

            //Analysis to account for measurements during stimulus condition or during automated detection

            var storeNewSample = false;

            //Evaluation made through state machine

            var currstate = _state;
            // State machine. A collects pre-stimulus samples until the stimulus turns on. B waits
            // for the stimulus to turn off. C waits for the off-delay timer. D collects
            // post-stimulus samples until the post buffer is full, then returns to A. No case
            // handles C, so samples that arrive during the off delay are dropped.
            switch (currstate)
            {
                case State.A:
                    if (stimulusIsOn)
                    {
                        // The stimulus just turned on. Everything collected before it is judged
                        // against the current limit and shown. The pre buffers are not cleared, so
                        // they keep rolling.
                        _preStimAmbienNoiseStatus = EvaluateBuffer(_preStimSampleBufferLeft, _preStimSampleBufferRight, false);
                        SendAmbientNoiseLevelEvaluationEvent(_preStimAmbienNoiseStatus);
                        _state = State.B;
                    }
                    else
                    {
                        _preStimSampleBufferLeft.InsertValue(newSampleLeft);
                        _preStimSampleBufferRight.InsertValue(newSampleRight);
                        storeNewSample = true;
                    }

                    break;
                case State.B:
                    if (!stimulusIsOn)
                    {
                        // This is a one-shot timer. Only the callback moves the state from C to D,
                        // so short off gaps under 256 ms do not start post-stimulus sampling if
                        // the stimulus comes back first.
                        _stimulusOffDelayTimer.Change(StimulusOffDelayTime, Timeout.Infinite);
                        _state = State.C;
                    }
                    break;
                case State.D:
                    bool computePostStimCondition = false;
                    // The stimulus came back on before the post window filled. The partial post
                    // samples are thrown away and the pre-stimulus status is evaluated again. No
                    // evaluation event is sent here, unlike in state A.
                    if (stimulusIsOn)
                    {
                        _postStimSampleBufferLeft.Clear();
                        _postStimSampleBufferRight.Clear();
                        _preStimAmbienNoiseStatus = EvaluateBuffer(_preStimSampleBufferLeft, _preStimSampleBufferRight, false);
                        _state = State.B;
                    }
                    else
                    {
                        // Post-stimulus samples also feed the pre-stimulus buffer, so the next
                        // pre-stimulus window already holds the quiet period after this signal.
                        _preStimSampleBufferLeft.InsertValue(newSampleLeft);
                        _preStimSampleBufferRight.InsertValue(newSampleRight);

                        _postStimSampleBufferLeft.InsertValue(newSampleLeft);
                        _postStimSampleBufferRight.InsertValue(newSampleRight);

                        storeNewSample = true;

                        // Only the left buffer is checked. This is enough because left and right
                        // are always filled together.
                        if (_postStimSampleBufferLeft.IsFull)
                        {
                            computePostStimCondition = true;
                            _state = State.A;
                        }
                    }

                    if (computePostStimCondition)
                    {
                        // The post buffers are cleared after evaluation so the next signal starts
                        // with an empty post window.
                        var postStimAmbienNoiseStatus = EvaluateBuffer(_postStimSampleBufferLeft, _postStimSampleBufferRight, true);
                        // The reported result is the worse of the pre- and post-stimulus status,
                        // point by point.
                        var preAndPostAmbienNoiseStatus = Combine(_preStimAmbienNoiseStatus, postStimAmbienNoiseStatus);
                        SendAmbientNoiseLevelEvaluationEvent(preAndPostAmbienNoiseStatus);
                    }
                    break;
            }


            if (storeNewSample)
            {
                SendEvent(AmbientNoiseLevelMeasurement, new EventArgs<AmbientNoiseStatusCurve>(CreateAmbientNoiseStatusCurve(Combine(newSampleLeft, newSampleRight),GetCurrentMpanl())));
            }
        }


        private void CheckMeasurementRunning(object state)
        {
            // The timer fires every 320 ms, five sample intervals of 64 ms. If no sample has
            // arrived since the last tick while a measurement was running, the stream is treated
            // as stopped. The display is reset, and an empty measurement curve is sent so old
            // values are not left on screen.
            if (_measurementRunning && !_newSampleReceived)
            {
                Reset();
                //Start #Issue 445 - ANL reflecting previous values
                SendEvent(AmbientNoiseLevelMeasurement, new EventArgs<AmbientNoiseStatusCurve>(CreateAmbientNoiseStatusCurve(new MeasuredAmbientNoiseCurve(),new AmbientNoiseLevelCurve())));
                //End #Issue 445 - ANL reflecting previous values
                _measurementRunning = false;
            }

            // This is cleared on every tick, so the next tick needs a fresh sample to count as
            // still running.
            _newSampleReceived = false;
        }

        bool IsAutomaticDetectionSupported()
        {
            return ActiveTM == TM.SiTone && !_audiometer.ManualEntry;
        }

        public void StimulusOffDelayTimerCallBack(Object dummy)
        {
            // This runs on a timer thread. The state is only moved on if it is still C, so a Reset
            // or restart in the meantime is not overridden.
            if (_state == State.C)
            {
                _state = State.D;
            }
        }

        private AmbientNoiseStatusCurve Combine(AmbientNoiseStatusCurve statusA, AmbientNoiseStatusCurve statusB)
        {
            var result = new AmbientNoiseStatusCurve();
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = AmbientNoiseCurve<Status>.GetMaxPoint(statusA[i], statusB[i]);
            }

            return result;
        }

        private MeasuredAmbientNoiseCurve Combine(MeasuredAmbientNoiseCurve sampleA, MeasuredAmbientNoiseCurve sampleB)
        {
            var result = new MeasuredAmbientNoiseCurve();
            for (var i = 0; i < result.Length; i++)
            {
                result[i] = AmbientNoiseCurve<MeasuredAmbientNoiseStatus>.GetMaxPoint(sampleA[i], sampleB[i]);
            }

            return result;
        }

        //Purpose to render mutual status curve (queried measured curve with ANL curve)
        private AmbientNoiseStatusCurve CreateAmbientNoiseStatusCurve(MeasuredAmbientNoiseCurve measuredCurve, AmbientNoiseLevelCurve mpanlCurve)
        {
            var result = new AmbientNoiseStatusCurve();
            for (var i = 0; i < measuredCurve.Length; i++)
            {
                result[i] = Tuple.Create(measuredCurve[i].Item1, GetPointStatus(measuredCurve[i], mpanlCurve[i]));
            }
            
            return result;
        }


        /// <summary>
        /// Each band takes the maximum over all left and right samples in the window. The result is
        /// then compared with the current limit.
        /// </summary>
        private AmbientNoiseStatusCurve EvaluateBuffer(CircularBuffer<MeasuredAmbientNoiseCurve> sampleBufferLeft,
            CircularBuffer<MeasuredAmbientNoiseCurve> sampleBufferRight, bool clearBuffers)
        {
            //Evaluation based upon a broad analysis of all the samples taken during the period, i.e. the max recorded value.

            var result = new MeasuredAmbientNoiseCurve();
            // Only as many samples as the left buffer's Length are read, and right is assumed to
            // hold the same count.
            for (var i = 0; i < sampleBufferLeft.Length; i++)
            {
                UpdateResultCurve(sampleBufferLeft[i], result);
                UpdateResultCurve(sampleBufferRight[i], result);
            }

            var mpanlCurve = GetCurrentMpanl();

            var preAndPostAmbienNoiseStatus = CreateAmbientNoiseStatusCurve(result,mpanlCurve);
            if (clearBuffers)
            {
                sampleBufferLeft.Clear();
                sampleBufferRight.Clear();
            }
            return preAndPostAmbienNoiseStatus;
        }

        private Status GetPointStatus(Tuple<double, MeasuredAmbientNoiseStatus> measuredPoint, double mpanlValue)
        {
            if (double.IsNaN(measuredPoint.Item1))
            {
                return Status.Unspecified;
            }

            if (double.IsNaN(mpanlValue))
            {
                return Status.Unspecified;
            }

            // Points above Exif that exceed the limit count as Deviating, while points below Exif
            // that exceed it count as Failed. Any other measured status falls through to
            // Deviating.
            if ((measuredPoint.Item2 == MeasuredAmbientNoiseStatus.AboveExif) && (measuredPoint.Item1 <= mpanlValue))
            {
                return Status.Ok;
            }

            if ((measuredPoint.Item2 == MeasuredAmbientNoiseStatus.AboveExif) && (measuredPoint.Item1 > mpanlValue))
            {
                return Status.Deviating;
            }

            if ((measuredPoint.Item2 == MeasuredAmbientNoiseStatus.BelowExif) && (measuredPoint.Item1 <= mpanlValue))
            {
                return Status.Ok;
            }

            if ((measuredPoint.Item2 == MeasuredAmbientNoiseStatus.BelowExif) && (measuredPoint.Item1 > mpanlValue))
            {
                return Status.Failed;
            }

            return Status.Deviating;
        }

        private void UpdateResultCurve(MeasuredAmbientNoiseCurve sampleBuffer, MeasuredAmbientNoiseCurve result)
        {
            for (var i = 0; i < sampleBuffer.Length; i++)
            {
                result[i] = AmbientNoiseCurve<MeasuredAmbientNoiseStatus>.GetMaxPoint(result[i], sampleBuffer[i]);
            }
        }

        private int TestFrequency()
        {
            var measSettings = _audiometer.PreviewMeasurementSettings();
            return measSettings.MeasCond.GetStimulusChannel() == Channel.Right
                ? measSettings.TonePoint.Freq1
                : measSettings.TonePoint.Freq2;
        }

        private int? StimulusFrequency(TM ActiveTM, IMeasurementSettings measSettings, Channel stimulusChannel)
        {
            switch (ActiveTM)
            {
                case TM.SiTone:
                    return stimulusChannel == Channel.Right
                        ? measSettings.TonePoint.Freq1
                        : measSettings.TonePoint.Freq2;
                    //Fix for issue 353 - MPATA, SPEECH TONE, Ambient noise for R channel set to Fail prombably due to non consideration as __STIMULUS__
                case TM.SpeechTone:
                    //Fixing bug 400: MPATA, Different Ambient Noise Failures for Service Tab  and Basic AC and AC+BC Measurement, should not take stimulus into account for Mpanl calculations 
                    return null;
                default:
                    return null;
            }
        }

        private double StimulusLevel(TM ActiveTM, IMeasurementSettings measSettings, Channel stimulusChannel)
        {
            switch (ActiveTM)
            {
                case TM.SiTone:
                    // Intensities are converted with FromDb10 before the limit is shifted by them.
                    return NoahConvert.FromDb10(stimulusChannel == Channel.Right
                        ? measSettings.TonePoint.Intensity1
                        : measSettings.TonePoint.Intensity2);
                case TM.SpeechTone:
                    return NoahConvert.FromDb10(stimulusChannel == Channel.Right
                        ? measSettings.SpeechPoint.Intensity1
                        : measSettings.SpeechPoint.Intensity2);
                default:
                    // For unsupported modes this gives NaN, which makes the whole limit curve NaN.
                    return double.NaN;
            }
        }

        private bool SupportedTM(TM activeTm)
        {
            return activeTm == TM.SiTone || activeTm == TM.SpeechTone;
        }

        /// <summary>
        /// The configuration subscription and both timers are released here.
        /// </summary>
        public void Dispose()
        {
            _audiometer.MeasurementSettingsChanged -= _audiometer_MeasurementSettingsChanged;
            _configuration.GeneralMeasurementSettings.IdentifiedOptionChanged -= GeneralMeasurementSettings_IdentifiedOptionChanged;
            _measurementSurveilanceTimer.Dispose();
            _stimulusOffDelayTimer.Dispose();
        }

        // Constants
        private const int SampleIntervalTime = 64;       //Given by measurement completion frequency
        private const int StimulusOffDelayTime = 256;    //Off delay detection threshold (post stimulus) to guard against spurious transitions
        private const int PreSampleTime = 2000;          //Pre-stimulus time interval
        private const int PostSampleTime = 500;          //Post-stimulus time interval

        /// <summary>
        /// Buffer lengths are rounded up so the buffers cover at least the stated time. Example:
        /// 2000 / 64 = 31.25 gives 32 samples before the stimulus, and 500 / 64 = 7.8125 gives 8
        /// samples after it.
        /// </summary>
        private static readonly int PreSampleBufferLength = (int)Math.Ceiling(((double)PreSampleTime / SampleIntervalTime)); //31,25
        private static readonly int PostSampleBufferLength = (int)Math.Ceiling(((double)PostSampleTime / SampleIntervalTime)); //7,8125
        #region private members

        private State _state;

        private AmbientNoiseStatusCurve _preStimAmbienNoiseStatus;

        // Tuple: [Curve evaluated, Measurement setings during evaluation, Active test mode]
        private Tuple<AmbientNoiseStatusCurve, IMeasurementSettings, TM> _lastStatus;
        private readonly CircularBuffer<MeasuredAmbientNoiseCurve> _preStimSampleBufferLeft = new CircularBuffer<MeasuredAmbientNoiseCurve>(PreSampleBufferLength);
        private readonly CircularBuffer<MeasuredAmbientNoiseCurve> _preStimSampleBufferRight = new CircularBuffer<MeasuredAmbientNoiseCurve>(PreSampleBufferLength);

        private readonly CircularBuffer<MeasuredAmbientNoiseCurve> _postStimSampleBufferLeft = new CircularBuffer<MeasuredAmbientNoiseCurve>(PostSampleBufferLength);
        private readonly CircularBuffer<MeasuredAmbientNoiseCurve> _postStimSampleBufferRight = new CircularBuffer<MeasuredAmbientNoiseCurve>(PostSampleBufferLength);


        private Timer _stimulusOffDelayTimer;

        private bool _measurementRunning;
        private bool _newSampleReceived;

        #endregion
    }

    public static class DictionaryExtension
    {
        public static TValue TryGetElseDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;

            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
