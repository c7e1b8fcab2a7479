/*
 * Turns audiometer events into marks on an IAudioTrail, which is resolved lazily from the
 * dependency container. Stores and deletes of measured points become tone marks, picked by test
 * mode. Each settings update is split into test-mode, stimulus on/off, frequency, routing,
 * transducer, responder and speech-type marks. Save, open and patient-response events get marks of
 * their own. The handler remembers the last trailed full settings, the last patient response and a
 * force flag, and resets all three whenever the trail is initialized; the first settings update
 * after that records the complete state and later ones record only what changed. When no trail
 * service can be resolved, the recording methods leave nothing.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Audiotrail.Interface;
using BriteMex.Plugin.Aud.Data;
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud.Logic
{
    using Status = BriteMex.Plugin.Aud.Audiotrail.Interface.Status;

    /// <summary>
    /// Instance methods carry the change-tracking state, while the conversion helpers at the bottom
    /// are static and public and can be used without an instance.
    /// </summary>
    internal class TrailMarkHandler
    {
        /// <summary>
        /// Backing field for AudioTrail. It stays null until a resolve succeeds, so a failed
        /// resolve is tried again on every later access.
        /// </summary>
        private IAudioTrail _audioTrail;
        /// <summary>
        /// Last patient response passed to LeavePatientResponseTrailMark. It starts with both sides
        /// off, so the first real response is recorded as a change from that baseline.
        /// </summary>
        private PatientResponseEventArgs _prevPatientResponse = new PatientResponseEventArgs(onLeft: false, onRight: false, Environment.TickCount);
        /// <summary>
        /// Full settings from the previous LeaveTrailMarks call, or null right after
        /// initialization. CreateTransducerAndRoutingMarks compares against it to detect
        /// stimulus-channel swaps and per-output changes.
        /// </summary>
        private IMeasurementSettings _prevTrailedSettings = null;
        /// <summary>
        /// When true, the next LeaveTrailMarks takes values from the full settings instead of only
        /// the delta. ClearState sets it and LeaveTrailMarks clears it, so whenever
        /// _prevTrailedSettings is null this flag is true.
        /// </summary>
        private bool _doInitializeSettings;

        /// <summary>
        /// Get an IAudioTrail instance, resolving and initializing a new trail when necessary
        /// </summary>
        private IAudioTrail AudioTrail
        {
            get
            {
                if (_audioTrail == null)
                {
                    // The field is assigned before initializing, so the AudioTrail reads inside
                    // LocalInitialize see this instance instead of entering the resolve again.
                    _audioTrail = DiContainerClass.Instance.TryResolve<IAudioTrail>();

                    if (_audioTrail != null)
                    {
                        // A newly resolved trail always starts fresh. If the first access comes
                        // from InitializeTrail(true), this fresh start runs first; the
                        // based-on-existing mark and a second date mark then follow it.
                        LocalInitialize(basedOnExisting: false);
                    }
                }

                return _audioTrail;
            }
        }

        /// <summary>
        /// Null when no trail service can be resolved. Reading it may trigger the resolve and the
        /// fresh initialization described above.
        /// </summary>
        internal ITrail Trail => AudioTrail?.Trail;


        /// <summary>
        /// Starts a recording session, either on a fresh trail or with a mark saying the audiogram
        /// continues an existing one. A timestamp follows, and the change-tracking state is reset
        /// either way.
        /// </summary>
        internal void InitializeTrail(bool basedOnExisting)
        {
            LocalInitialize(basedOnExisting);
        }

        private void LocalInitialize(bool basedOnExisting)
        {
            // The based-on-existing branch keeps the current trail content and only appends a
            // mark; the other branch asks the trail itself to initialize.
            if (basedOnExisting)
            {
                AudioTrail?.LeaveTrailMark(new AudiogramBasedOnExistingTrailMark());
            }
            else
            {
                AudioTrail?.InitializeTrail();
            }

            // Local time at which recording (re)started. It follows the start or continuation mark
            // in the trail.
            AudioTrail?.LeaveTrailMark(new DateTimeMark() { DateTime = DateTime.Now });

            // Reset last, so the next settings update is recorded in full against the new start
            // point.
            ClearState();
        }

        private void ClearState()
        {
            _prevTrailedSettings = null;
            _prevPatientResponse = new PatientResponseEventArgs(onLeft: false, onRight: false, Environment.TickCount);
            _doInitializeSettings = true;
        }

        /// <summary>
        /// Returns null when no trail is available; otherwise returns the trail after handling the
        /// reason. The updatedTrail argument is read only for Open.
        /// </summary>
        internal ITrail UpdateTrail(ActionChangeReason changeReason, ITrail updatedTrail)
        {
            if (AudioTrail == null)
            {
                return null;
            }

            // Only Save, TwoCcOnLevelChanged and FrequencyCalibrationChanged add a DataUpdateMark
            // here. Open merges a trail without adding one, and the other listed reasons leave the
            // trail untouched. GetUpdateReason also maps those reasons, which takes effect only
            // when LeaveTrailMark(ActionChangeReason) is called directly.
            switch (changeReason)
            {
                case ActionChangeReason.Save:
                    LeaveTrailMark(changeReason);
                    break;

                case ActionChangeReason.TwoCcOnLevelChanged:
                    LeaveTrailMark(changeReason);
                    break;

                case ActionChangeReason.FrequencyCalibrationChanged:
                    LeaveTrailMark(changeReason);
                    break;

                case ActionChangeReason.Open:
                    // The given trail is placed at the start of the current trail.
                    LoadTrail(updatedTrail);
                    break;

                case ActionChangeReason.DeviceAvailabilityChanged:
                    //ignore, not reflected in trail
                    break;

                case ActionChangeReason.UnCalibratedMode:
                    //ignore, not reflected in trail
                    break;

                case ActionChangeReason.AutoSweepSummaryId:
                    //ignore, not reflected in trail
                    break;

                case ActionChangeReason.AutoSweepUserId:
                    //ignore, not reflected in trail
                    break;

                // Listed, but no mark is added for it in this method.
                case ActionChangeReason.MasterVolumeMode:
                    break;
            }

            // Read after the switch, so the caller receives the trail including any mark or
            // inserted trail.
            return AudioTrail.Trail;
        }

        private void LoadTrail(ITrail trail)
        {
            AudioTrail.InsertTrailAtStart(trail);
        }

        /// <summary>
        /// Records a store or delete of a measured point. The point source depends on the test
        /// mode: TonePoint, SisiPoint (SISI and TDT), MldPoint or DLIPoint.
        /// </summary>
        internal void LeaveTrailMark(MeasurementDataChangedEventArgs e)
        {
            // Without a trail service, point changes are dropped.
            if (AudioTrail == null)
            {
                return;
            }

            // A missing tone measurement type is treated as pure tone. Tone, Loudness and
            // LoudnessBalance tests then map to TestMode.PureTone.
            ToneMeasurementType audToneMeasType = e.MeasCond.ToneMeasurementType ?? ToneMeasurementType.PureTone;
            // For example, a ContinuousPlot test id becomes TestMode.BoneConduction and takes that
            // branch below.
            TestMode testMode = ConvertTestMode(e.TestId, audToneMeasType);
            // The stimulus channel decides which intensity is stimulus and which is masking in
            // every branch below. With Channel1 stimulating, Intensity1 is the stimulus level and
            // Intensity2 the masking level; otherwise the two swap.
            Channel stimulusChannel = e.MeasCond.GetStimulusChannel();
            DataModifyType modification = e.DataModifyType;

            // Each branch reads the point object that belongs to its test mode. The masking
            // transducer is always read from the channel opposite the stimulus.
            switch (testMode)
            {
                // Unmapped tests leave no mark.
                case TestMode.None:
                    break;

                case TestMode.PureTone:
                case TestMode.BekesySweep:
                case TestMode.BekesyManual:
                    // Frequency falls back from Freq1 to Freq2, then to Int32.MinValue when
                    // neither is set. The point status is converted from the tone point itself.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.TonePoint.Freq1 ?? e.TonePoint.Freq2 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity1) : ParseDb10(e.TonePoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity2) : ParseDb10(e.TonePoint.Intensity1)),
                                       status: Convert(e.TonePoint.Status));
                    break;

                // this version's SISI test reports its points as SISI points (e.SisiPoint), as TDT does
                case TestMode.Sisi:
                case TestMode.Tdt:
                    // Status is fixed at Normal here, and only Freq1 is read for the frequency,
                    // with Int32.MinValue when it is missing.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.SisiPoint.Freq1 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.SisiPoint.Intensity1) : ParseDb10(e.SisiPoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.SisiPoint.Intensity2) : ParseDb10(e.SisiPoint.Intensity1)),
                                       status: Status.Normal);
                    break;

                case TestMode.UserResponseControlled:
                    // Built the same way as the pure-tone branch, but the mark keeps
                    // UserResponseControlled as its test mode.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.TonePoint.Freq1 ?? e.TonePoint.Freq2 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity1) : ParseDb10(e.TonePoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity2) : ParseDb10(e.TonePoint.Intensity1)),
                                       status: Convert(e.TonePoint.Status));
                    break;

                case TestMode.BoneConduction:
                    // Reached for ContinuousPlot tests through ConvertTestMode. It reads the tone
                    // point like pure tone does.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.TonePoint.Freq1 ?? e.TonePoint.Freq2 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity1) : ParseDb10(e.TonePoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.TonePoint.Intensity2) : ParseDb10(e.TonePoint.Intensity1)),
                                       status: Convert(e.TonePoint.Status));
                    break;

                case TestMode.Mld:
                    // MLD points use Freq1 only and a fixed Normal status.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.MldPoint.Freq1 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.MldPoint.Intensity1) : ParseDb10(e.MldPoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.MldPoint.Intensity2) : ParseDb10(e.MldPoint.Intensity1)),
                                       status: Status.Normal);
                    break;

                case TestMode.Dli:
                    // DLI points are handled like MLD: Freq1 only and a fixed Normal status.
                    LeaveToneTrailMark(AudioTrail,
                                       modification,
                                       testMode,
                                       stimulusChannel,
                                       routing: GetRouting(e.MeasCond, true),
                                       stimulusTransducer: GetTransducer(e.MeasCond, stimulusChannel),
                                       maskingTransducer: GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),
                                       frequency: e.DLIPoint.Freq1 ?? Int32.MinValue,
                                       stimulusValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.DLIPoint.Intensity1) : ParseDb10(e.DLIPoint.Intensity2)),
                                       maskingValue: (stimulusChannel == Channel.Channel1 ? ParseDb10(e.DLIPoint.Intensity2) : ParseDb10(e.DLIPoint.Intensity1)),
                                       status: Status.Normal);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a DataUpdateMark when the reason has a mapping. Reasons outside GetUpdateReason's
        /// switch produce nothing, and so does a missing trail.
        /// </summary>
        internal void LeaveTrailMark(ActionChangeReason changeReason)
        {
            DataUpdateReason? reason = GetUpdateReason(changeReason);

            if (reason != null)
            {
                AudioTrail?.LeaveTrailMark(new DataUpdateMark() { UpdateReason = reason.Value });
            }
        }


        /// <summary>
        /// Maps action reasons one-to-one onto trail update reasons, with Open mapping to
        /// OpenedTrail. Null means the reason is not recorded.
        /// </summary>
        private DataUpdateReason? GetUpdateReason(ActionChangeReason changeReason)
        {
            switch (changeReason)
            {
                case ActionChangeReason.Save:
                    return DataUpdateReason.Save;


                case ActionChangeReason.TwoCcOnLevelChanged:
                    return DataUpdateReason.TwoCcOnLevelChanged;

                case ActionChangeReason.FrequencyCalibrationChanged:
                    return DataUpdateReason.FrequencyCalibrationChanged;

                case ActionChangeReason.Open:
                    return DataUpdateReason.OpenedTrail;

                case ActionChangeReason.DeviceAvailabilityChanged:
                    return DataUpdateReason.DeviceAvaiabilityChange;

                case ActionChangeReason.UnCalibratedMode:
                    return DataUpdateReason.UncalibratedModeChanged;

                case ActionChangeReason.AutoSweepSummaryId:
                    return DataUpdateReason.AutoSweepSummaryId;

                case ActionChangeReason.AutoSweepUserId:
                    return DataUpdateReason.AutoSweepUserId;

                case ActionChangeReason.MasterVolumeMode:
                    return DataUpdateReason.MasterVolumeMode;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds one speech mark, chosen by the kind of modification, and hands it to the given
        /// trail. Stimulus and masking levels are chosen from the stimulus channel exactly as in
        /// the tone path.
        /// </summary>
        private static void LeaveSpeechTrailMark(IAudioTrail audioTrail, MeasurementDataChangedEventArgs e)
        {
            ITrailMark mark;

            Channel stimulusChannel = e.MeasCond.GetStimulusChannel();
            DataModifyType modification = e.DataModifyType;

            switch (modification)
            {
                //Store,
                case DataModifyType.Store:

                    // A stored speech point records a full snapshot, including material and
                    // word-list names. A missing curve index becomes Int32.MinValue, and a score
                    // that is null or -32767 becomes NaN, matching ParseDb10's handling of levels.
                    mark = new StoreSpeechPointTrailMark
                    {
                        MeasurementType = Convert(e.MeasCond.SpeechMeasurementType),
                        CurveIndex = e.MeasCond.Index ?? Int32.MinValue,

                        Ear = GetRouting(e.MeasCond, true),

                        StimulusLevel = (stimulusChannel == Channel.Channel1 ? ParseDb10(e.SpeechPoint.Intensity1) : ParseDb10(e.SpeechPoint.Intensity2)),
                        MaskingLevel = (stimulusChannel == Channel.Channel1 ? ParseDb10(e.SpeechPoint.Intensity2) : ParseDb10(e.SpeechPoint.Intensity1)),

                        StimulusTransducer = GetTransducer(e.MeasCond, stimulusChannel),
                        MaskingTransducer = GetTransducer(e.MeasCond, stimulusChannel.GetOtherChannel()),

                        Score = (e.SpeechPoint.Score == null || e.SpeechPoint.Score.Value == -32767) ? Double.NaN : e.SpeechPoint.Score.Value,

                        Status = Convert(e.SpeechPoint.Status),

                        SpeechMaterial = e.SpeechPoint.InternalSpeechSentenceList.MaterialName,
                        WordList = e.SpeechPoint.InternalSpeechSentenceList.WordListName

                    };
                    break;
                //Delete PlotData
                case DataModifyType.DeletePlotData:
                    // A deleted point records only what identifies it: measurement type, curve
                    // index, ear, stimulus level and stimulus transducer.
                    mark = new DeleteSpeechPointTrailMark
                    {
                        MeasurementType = Convert(e.MeasCond.SpeechMeasurementType),
                        CurveIndex = e.MeasCond.Index ?? Int32.MinValue,

                        Ear = GetRouting(e.MeasCond, true),

                        StimulusLevel = (stimulusChannel == Channel.Channel1 ? ParseDb10(e.SpeechPoint.Intensity1) : ParseDb10(e.SpeechPoint.Intensity2)),
                        StimulusTransducer = GetTransducer(e.MeasCond, stimulusChannel)

                    };
                    break;
                //Delete Speech Curve
                case DataModifyType.DeleteSpeechCurve:
                    // A deleted curve is identified by measurement type, curve index, ear and
                    // stimulus transducer.
                    mark = new DeleteSpeechCurveTrailMark
                    {
                        MeasurementType = Convert(e.MeasCond.SpeechMeasurementType),
                        CurveIndex = e.MeasCond.Index ?? Int32.MinValue,

                        Ear = GetRouting(e.MeasCond, true),

                        StimulusTransducer = GetTransducer(e.MeasCond, stimulusChannel)

                    };
                    break;

                //Other speech modifications
                case DataModifyType.DeleteAll:
                case DataModifyType.DeleteCurve:
                case DataModifyType.DeleteData:
                case DataModifyType.ClearOperationalData:
                case DataModifyType.SpeechDataModified:
                    // Bulk changes record only the modification kind and the speech type. Convert
                    // has no case for SpeechDataModified, so that kind is recorded as
                    // ModifyType.Unknown.
                    mark = new SpeechDataModyfiedTrailMark
                    {
                        Modification = Convert(e.DataModifyType),
                        MeasurementType = Convert(e.MeasCond.SpeechMeasurementType)
                    };
                    break;

                default:
                    // Unlisted modifications give a null mark, and that null is still passed to
                    // the trail.
                    mark = null;
                    break;
            }

            audioTrail.LeaveTrailMark(mark);
        }


        /// <summary>
        /// Builds one tone mark from values already extracted by the caller. The detail shrinks
        /// from store (every value) to point delete (identifying values) to curve delete (ear,
        /// transducer and mode only).
        /// </summary>
        private static void LeaveToneTrailMark(IAudioTrail audioTrail,
                                               DataModifyType modification,
                                               TestMode testMode,
                                               Channel stimulusChannel,
                                               Routing routing,
                                               Transducer stimulusTransducer,
                                               Transducer maskingTransducer,
                                               Int32 frequency,
                                               Double stimulusValue,
                                               Double maskingValue,
                                               Status status)
        {
            ITrailMark mark;

            switch (modification)
            {
                //Store
                case DataModifyType.Store:

                    // A store keeps every value, including the masking level, the masking
                    // transducer and the point status.
                    mark = new StoreTonePointTrailMark
                    {
                        Ear = routing,
                        Frequency = frequency,
                        MaskingLevel = maskingValue,
                        PointStatus = status,
                        StimulusLevel = stimulusValue,
                        TestMode = testMode,
                        MaskingTransducer = maskingTransducer,
                        StimulusTransducer = stimulusTransducer
                    };
                    break;

                //Delete PlotData
                case DataModifyType.DeletePlotData:
                    mark = new DeleteTonePointTrailMark
                    {
                        Ear = routing,
                        Frequency = frequency,
                        StimulusLevel = stimulusValue,
                        StimulusTransducer = stimulusTransducer,
                        TestMode = testMode
                    };
                    break;
                //Delete Tone Curve
                case DataModifyType.DeleteToneCurve:
                    // Frequency and level are not recorded, because the whole curve for that ear,
                    // transducer and mode is removed.
                    mark = new DeleteToneCurveTrailMark
                    {
                        Ear = routing,
                        StimulusTransducer = stimulusTransducer,
                        TestMode = testMode
                    };
                    break;

                //Other tone modifications
                case DataModifyType.DeleteTestData:
                case DataModifyType.DeleteAll:

                case DataModifyType.DeleteCurve:
                case DataModifyType.DeleteData:
                case DataModifyType.ClearOperationalData:
                case DataModifyType.ClearHughsonWestlakeTestData:
                    // DeleteTestData has no case in Convert, so it is recorded as
                    // ModifyType.Unknown; the other kinds listed here keep their own type.
                    mark = new ToneDataModyfiedTrailMark()
                    {
                        TestMode = testMode,
                        Modification = Convert(modification)
                    };
                    break;

                default:
                    // Unlisted modifications give a null mark, which is still passed to the trail
                    // below.
                    mark = null;
                    break;
            }

            audioTrail.LeaveTrailMark(mark);
        }

        /// <summary>
        /// Records one settings update as a single batch. Marks are built in a fixed order: test
        /// mode, stimulus on/off, frequency, routing and transducer, responder selection, speech
        /// type. A creator with nothing to record returns null or an empty sequence, and the null
        /// entries stay in the list that is handed over.
        /// </summary>
        internal void LeaveTrailMarks(IMeasurementSettings full, IDeltaMeasurementSettings delta)
        {
            if (AudioTrail == null)
            {
                return;
            }

            List<ITrailMark> marks = new List<ITrailMark>();

            // With the force flag set, test mode, frequency, responder and speech type are taken
            // from the full settings; otherwise only values present in the delta produce marks.
            marks.Add(CreateTestModeTrailMark(full, delta, _doInitializeSettings));

            // The on/off mark is built only when an on or reverse flag is in the delta. It then
            // reads levels and on-states from the full settings.
            if (delta.Channel1On != null || delta.Channel2On != null || delta.Channel1Reverse != null || delta.Channel2Reverse != null)
            {
                marks.Add(CreateStimulusOnOffTrailMark(full));
            }

            //Frequency
            marks.Add(CreateFrequencyTrailMark(delta, full, _doInitializeSettings));

            //Routing / Transducer

            marks.AddRange(CreateTransducerAndRoutingMarks(full, delta, _prevTrailedSettings, _doInitializeSettings));

            // The routing and transducer marks added just before this compare against the previous
            // call's full settings, which are still stored at this point.
            marks.Add(CreatePatientResponderSelectionMark(full, delta, _doInitializeSettings));

            marks.Add(CreateSpeechTestTypeMark(full, delta, _doInitializeSettings));

            AudioTrail?.LeaveTrailMarks(marks);

            // Updated only after the marks are handed over, so this call's comparisons used the
            // previous settings and the next call compares against these.
            _prevTrailedSettings = full;
            _doInitializeSettings = false;
        }

        /// <summary>
        /// Returns null when the chosen source has no speech type, for example a delta that did not
        /// change it.
        /// </summary>
        private static SpeechTestTypeTrailMark CreateSpeechTestTypeMark(IMeasurementSettings full, IDeltaMeasurementSettings delta, Boolean forceMark)
        {
            SpeechMeasurementType? speechType = (forceMark == true) ? full.MeasCond.SpeechMeasurementType : delta.MeasCond.SpeechMeasurementType;

            if (!speechType.HasValue)
            {
                return null;
            }

            return new SpeechTestTypeTrailMark { TestType = Convert(speechType) };
        }

        /// <summary>
        /// Records only whether dual responders are selected; any other selection gives false.
        /// </summary>
        private static PatientResponderSelectionTrailMark CreatePatientResponderSelectionMark(IMeasurementSettings full, IDeltaMeasurementSettings delta, Boolean forceMark)
        {
            PatientResponderSelection? patientResponderSel = (forceMark == true) ? full.MeasCond.PatientResponderSelection : delta.MeasCond.PatientResponderSelection;

            if (!patientResponderSel.HasValue)
            {
                return null;
            }

            return new PatientResponderSelectionTrailMark
            {
                DualPatientResponders = patientResponderSel.Value == PatientResponderSelection.Dual
            };
        }

        /// <summary>
        /// The test mode comes from full or delta according to forceMark. The tone measurement type
        /// always comes from the full settings, so a Tone mode in the delta is refined by the
        /// current Bekesy type.
        /// </summary>
        private ITrailMark CreateTestModeTrailMark(IMeasurementSettings full, IDeltaMeasurementSettings delta, Boolean forceMark)
        {
            AudiometerTestMode? audTestMode = (forceMark == true) ? full.MeasCond.TestMode : delta.MeasCond.TestMode;

            if (audTestMode == null)
            {
                return null;
            }


            TestModeChangedTrailMark testModeMark = new TestModeChangedTrailMark
            {
                CurrentTestMode = ConvertTestMode(audTestMode.Value, full.MeasCond.ToneMeasurementType)
            };

            return testModeMark;
        }


        /// <summary>
        /// Snapshot of stimulus and masking levels and on-states for the current test mode, read
        /// from the full settings' point for that mode.
        /// </summary>
        private static ITrailMark CreateStimulusOnOffTrailMark(IMeasurementSettings full)
        {
            Channel stimulusChannel = full.MeasCond.GetStimulusChannel();
            Routing routing = GetRouting(full.MeasCond, true);
            TestMode testMode = ConvertTestMode(full.MeasCond.TestMode, full.MeasCond.ToneMeasurementType);

            switch (testMode)
            {
                // No test: both levels are NaN and both channels are reported off.
                case TestMode.None:
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,
                        TestMode = testMode,
                        StimulusLevel = Double.NaN,
                        StimulusOn = false,
                        MaskingLevel = Double.NaN,
                        MaskingOn = false
                    };

                case TestMode.PureTone:
                case TestMode.BekesySweep:
                case TestMode.BekesyManual:
                    // Levels come from the tone point. On-state is queried per channel, with
                    // masking on the channel opposite the stimulus.
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,
                        TestMode = testMode,

                        StimulusLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.TonePoint.Intensity1 : full.TonePoint.Intensity2),
                        StimulusOn = MeasCondHelper.IsChannelOn(full, stimulusChannel),

                        MaskingLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.TonePoint.Intensity2 : full.TonePoint.Intensity1),
                        MaskingOn = MeasCondHelper.IsChannelOn(full, stimulusChannel.GetOtherChannel())
                    };

                // SISI and TDT read their levels from SisiPoint.
                case TestMode.Sisi:
                case TestMode.Tdt:
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,

                        StimulusLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.SisiPoint.Intensity1 : full.SisiPoint.Intensity2),
                        StimulusOn = MeasCondHelper.IsChannelOn(full, stimulusChannel),

                        MaskingLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.SisiPoint.Intensity2 : full.SisiPoint.Intensity1),
                        MaskingOn = MeasCondHelper.IsChannelOn(full, stimulusChannel.GetOtherChannel())
                    };

                // UserResponseControlled and bone conduction read TonePoint, as pure tone does.
                case TestMode.UserResponseControlled:
                case TestMode.BoneConduction:
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,

                        StimulusLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.TonePoint.Intensity1 : full.TonePoint.Intensity2),
                        StimulusOn = MeasCondHelper.IsChannelOn(full, stimulusChannel),

                        MaskingLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.TonePoint.Intensity2 : full.TonePoint.Intensity1),
                        MaskingOn = MeasCondHelper.IsChannelOn(full, stimulusChannel.GetOtherChannel())
                    };

                // MLD levels are read from MldPoint.
                case TestMode.Mld:
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,

                        StimulusLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.MldPoint.Intensity1 : full.MldPoint.Intensity2),
                        StimulusOn = MeasCondHelper.IsChannelOn(full, stimulusChannel),

                        MaskingLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.MldPoint.Intensity2 : full.MldPoint.Intensity1),
                        MaskingOn = MeasCondHelper.IsChannelOn(full, stimulusChannel.GetOtherChannel())
                    };

                // DLI levels are read from DLIPoint.
                case TestMode.Dli:
                    return new AudStimulusOnOffTrailMark()
                    {
                        Ear = routing,

                        StimulusLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.DLIPoint.Intensity1 : full.DLIPoint.Intensity2),
                        StimulusOn = MeasCondHelper.IsChannelOn(full, stimulusChannel),

                        MaskingLevel = ParseDb10(stimulusChannel == Channel.Channel1 ? full.DLIPoint.Intensity2 : full.DLIPoint.Intensity1),
                        MaskingOn = MeasCondHelper.IsChannelOn(full, stimulusChannel.GetOtherChannel())
                    };

                // Unmapped modes: no ear is set, both levels are NaN and both channels are
                // reported off.
                default:
                    return new AudStimulusOnOffTrailMark()
                    {
                        TestMode = TestMode.None,
                        StimulusLevel = Double.NaN,
                        StimulusOn = false,
                        MaskingLevel = Double.NaN,
                        MaskingOn = false
                    };
            }
        }

        /// <summary>
        /// Returns a frequency mark when forced (using the full settings' Freq1) or when the delta
        /// carries a new Freq1; otherwise it returns null. Example: in pure tone, with forceMark
        /// false and a delta Freq1 of 1000, the mark holds 1000; with a delta Freq1 of null,
        /// nothing is recorded.
        /// </summary>
        private static ITrailMark CreateFrequencyTrailMark(IDeltaMeasurementSettings delta, IMeasurementSettings full, Boolean forceMark)
        {
            Channel stimulusChannel = full.MeasCond.GetStimulusChannel();

            TestMode testMode = ConvertTestMode(full.MeasCond.TestMode, full.MeasCond.ToneMeasurementType);

            switch (testMode)
            {
                case TestMode.None:
                    return null;

                case TestMode.PureTone:
                case TestMode.BekesySweep:
                case TestMode.BekesyManual:
                case TestMode.UserResponseControlled:
                case TestMode.BoneConduction:
                    if (forceMark)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = full.TonePoint.Freq1
                        };
                    }
                    if (delta.TonePoint.Freq1 != null)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = delta.TonePoint.Freq1.Value
                        };
                    }

                    break;
                // TDT reads SisiPoint. TestMode.Sisi has no case here and reaches the default, so
                // it yields no frequency mark.
                case TestMode.Tdt:
                    if (forceMark)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = full.SisiPoint.Freq1
                        };
                    }
                    if (delta.SisiPoint.Freq1 != null)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = delta.SisiPoint.Freq1.Value
                        };
                    }
                    break;

                case TestMode.Mld:
                    if (forceMark)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = full.MldPoint.Freq1
                        };
                    }
                    if (delta.MldPoint.Freq1 != null)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = delta.MldPoint.Freq1.Value
                        };
                    }
                    break;

                case TestMode.Dli:
                    if (forceMark)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = full.DLIPoint.Freq1
                        };
                    }
                    if (delta.DLIPoint.Freq1 != null)
                    {
                        return new FrequencyChangedTrailMark
                        {
                            Frequency = delta.DLIPoint.Freq1.Value
                        };
                    }
                    break;

                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Produces at most two marks, one for a routing change and one for a transducer change.
        /// Both are forced when forceMarks is set or the stimulus channel differs from
        /// prevSettings. Otherwise, each signal output present in the delta is compared with
        /// prevSettings.
        /// </summary>
        private static IEnumerable<ITrailMark> CreateTransducerAndRoutingMarks(IMeasurementSettings full, IDeltaMeasurementSettings delta, IMeasurementSettings prevSettings, Boolean forceMarks)
        {
            // prevSettings is null only right after initialization, and LeaveTrailMarks then
            // passes forceMarks true. The skipped comparisons are therefore not needed to emit
            // marks in that case.
            if (prevSettings != null)
            {
                var prevStimChannel = prevSettings.MeasCond.GetStimulusChannel();
                var newStimChannel = full.MeasCond.GetStimulusChannel();

                // A swap of the stimulus channel changes which output counts as stimulus, so both
                // marks are emitted with the new assignment even when no output changed.
                if (prevStimChannel != newStimChannel)
                {
                    forceMarks = true;
                }
            }

            List<ITrailMark> marks = new List<ITrailMark>();
            // An empty list is returned unless an output changed in the delta or marks are forced.
            if (delta.MeasCond.SignalOutput1 != null || delta.MeasCond.SignalOutput2 != null || forceMarks)
            {
                Boolean routingsChanged = false;
                Boolean transducerChanged = false;

                if (forceMarks)
                {
                    routingsChanged = true;
                    transducerChanged = true;
                }

                // Example: if output 1's routing differs from before while its transducer values
                // compare equal, only routingsChanged becomes true and a single
                // RoutingChangedTrailMark is added.
                if (delta.MeasCond.SignalOutput1 != null && prevSettings != null)
                {
                    var prevRouting = prevSettings.MeasCond.SignalOutput1.GetRoutingSelection();
                    var newRouting = delta.MeasCond.SignalOutput1.Value.GetRoutingSelection();
                    routingsChanged |= (prevRouting != newRouting);
                    var prevTransducer = prevSettings.MeasCond.SignalOutput1.TSignalOutput2AirBoneFreefield();
                    var newTransducer = delta.MeasCond.SignalOutput1.Value.TSignalOutput2AirBoneFreefield();
                    transducerChanged |= (prevTransducer != newTransducer);
                }
                // Output 2 is checked the same way. Results are OR-ed, so a change on either
                // output is enough.
                if (delta.MeasCond.SignalOutput2 != null && prevSettings != null)
                {
                    var prevRouting = prevSettings.MeasCond.SignalOutput2.GetRoutingSelection();
                    var newRouting = delta.MeasCond.SignalOutput2.Value.GetRoutingSelection();
                    routingsChanged |= (prevRouting != newRouting);
                    var prevTransducer = prevSettings.MeasCond.SignalOutput2.TSignalOutput2AirBoneFreefield();
                    var newTransducer = delta.MeasCond.SignalOutput2.Value.TSignalOutput2AirBoneFreefield();
                    transducerChanged |= (prevTransducer != newTransducer);
                }


                // Mark contents come from the full settings, so they describe the resulting state
                // rather than the delta.
                if (routingsChanged)
                {
                    marks.Add(new RoutingChangedTrailMark()
                    {
                        StimChannelRouting = GetRouting(full.MeasCond, true),
                        MaskingChannelRouting = GetRouting(full.MeasCond, false)
                    });
                }

                // The transducer mark names both transducers, with masking taken from the channel
                // opposite the stimulus.
                if (transducerChanged)
                {
                    Channel stimulusChannel = full.MeasCond.GetStimulusChannel();
                    marks.Add(new TranducerChangedTrailMark()
                    {
                        StimulusTransducer = GetTransducer(full.MeasCond, stimulusChannel),
                        MaskingTransducer = GetTransducer(full.MeasCond, stimulusChannel.GetOtherChannel())
                    });
                }
            }

            return marks;
        }

        /// <summary>
        /// Records the transition from the previous to the new response state on each side, then
        /// remembers the new state. The remembered state is updated even when no trail exists.
        /// </summary>
        internal void LeavePatientResponseTrailMark(PatientResponseEventArgs newResponse)
        {
            AudioTrail?.LeaveTrailMark(new PatientResponseTrailMark(newResponse.LeftResponseOn, newResponse.RightResponseOn, _prevPatientResponse.LeftResponseOn, _prevPatientResponse.RightResponseOn));

            _prevPatientResponse = newResponse;
        }

        /// <summary>
        /// Maps the routing selection of the chosen channel to a trail routing. Passing false reads
        /// the masking channel, which is the one opposite the stimulus.
        /// </summary>
        public static Routing GetRouting(IMeasCond measCond, Boolean getStimulusRouting)
        {
            Channel channel = measCond.GetStimulusChannel();

            if (getStimulusRouting == false)
            {
                channel = channel.GetOtherChannel();
            }

            switch (channel == Channel.Channel1 ? measCond.SignalOutput1.GetRoutingSelection() : measCond.SignalOutput2.GetRoutingSelection())
            {
                // this version's routings: left is channel 1's, right channel 2's (611 TrailWalker)
                case RoutingSelection.Left:
                case RoutingSelection.Route1:
                    return Routing.Ch1;
                case RoutingSelection.Right:
                case RoutingSelection.Route2:
                    return Routing.Ch2;
                case RoutingSelection.Left_and_Right:
                case RoutingSelection.RouteCombined:
                    return Routing.Ch1Ch2;
            }

            // Reached only for unlisted selections. The message names the channel rather than the
            // routing value.
            throw new ArgumentException($"Unexpected value: {channel}");
        }

        /// <summary>
        /// Maps the given channel's transducer selection. Headphone and InsertEarphone both become
        /// Air.
        /// </summary>
        public static Transducer GetTransducer(IMeasCond measCond, Channel channel)
        {
            switch (channel == Channel.Channel1 ? measCond.SignalOutput1.GetTransducer() : measCond.SignalOutput2.GetTransducer())
            {
                case TransducerSelection.BoneConductor:
                case TransducerSelection.Bone:
                    return Transducer.Bone;
                case TransducerSelection.Headphone:
                    return Transducer.Air;
                case TransducerSelection.InsertEarphone:
                    return Transducer.Air;
                case TransducerSelection.SoundField:
                case TransducerSelection.Freefield:
                    return Transducer.Freefield;
                case TransducerSelection.Extended:
                    return Transducer.Extended;
            }

            // Unlisted selections fall back to Air instead of throwing, unlike GetRouting.
            return Transducer.Air;
        }



        /// <summary>
        /// Tone, Loudness and LoudnessBalance are refined by the tone measurement type; the
        /// dedicated Bekesy modes map directly, whatever that type is. ContinuousPlot maps to
        /// BoneConduction. Unlisted modes give None, which callers turn into no point mark, no
        /// frequency mark or an empty on/off snapshot.
        /// </summary>
        public static TestMode ConvertTestMode(AudiometerTestMode audTestMode, ToneMeasurementType toneMeasurementType)
        {
            switch (audTestMode)
            {
                // Tone: this version's pure-tone mode
                case AudiometerTestMode.Tone:
                case AudiometerTestMode.Loudness:
                case AudiometerTestMode.LoudnessBalance:

                    switch (toneMeasurementType)
                    {
                        case ToneMeasurementType.BekesySweep:
                            return TestMode.BekesySweep;

                        case ToneMeasurementType.BekesyManual:
                            return TestMode.BekesyManual;

                        default:
                            return TestMode.PureTone;
                    }

                case AudiometerTestMode.Sisi:
                    return TestMode.Sisi;

                case AudiometerTestMode.Tdt:
                    return TestMode.Tdt;

                case AudiometerTestMode.UserResponseControlled:
                    return TestMode.UserResponseControlled;

                case AudiometerTestMode.ContinuousPlot:
                    return TestMode.BoneConduction;

                case AudiometerTestMode.BekesySweep:
                    return TestMode.BekesySweep;

                case AudiometerTestMode.BekesyManual:
                    return TestMode.BekesyManual;

                case AudiometerTestMode.Mld:
                    return TestMode.Mld;

                case AudiometerTestMode.Dli:
                    return TestMode.Dli;

                default:
                    return TestMode.None;
            }
        }

        /// <summary>
        /// Maps point modification kinds onto trail modify types. Kinds without a case here, such
        /// as DeleteTestData and SpeechDataModified, become Unknown.
        /// </summary>
        public static ModifyType Convert(DataModifyType modification)
        {
            switch (modification)
            {
                case DataModifyType.Store:
                    return ModifyType.Store;

                case DataModifyType.DeletePlotData:
                    return ModifyType.DeletePlotData;

                case DataModifyType.ClearOperationalData:
                    return ModifyType.ClearOperationalData;

                case DataModifyType.ClearHughsonWestlakeTestData:
                    return ModifyType.ClearHughsonWestlakeTestData;

                case DataModifyType.DeleteToneCurve:
                    return ModifyType.DeleteToneCurve;

                case DataModifyType.DeleteSpeechCurve:
                    return ModifyType.DeleteSpeechCurve;

                case DataModifyType.DeleteData:
                    return ModifyType.DeleteData;

                case DataModifyType.DeleteCurve:
                    return ModifyType.DeleteCurve;

                case DataModifyType.DeleteAll:
                    return ModifyType.DeleteAll;

                default:
                    return ModifyType.Unknown;
            }
        }

        /// <summary>
        /// Null and unlisted statuses both give Status.None.
        /// </summary>
        public static Status Convert(TPointStatus? status)
        {
            if (status == null)
            {
                return Status.None;
            }

            switch (status.Value)
            {
                case TPointStatus.Normal:
                    return Status.Normal;
                case TPointStatus.DataStored:
                    return Status.DataStored;
                case TPointStatus.DeletePlotData:
                    return Status.DeletePlotData;
                case TPointStatus.ClearHughsonWestlakeTestData:
                    return Status.ClearHughsonWestlakeTestData;
                case TPointStatus.ClearOperationalData:
                    return Status.ClearOperationalData;
                case TPointStatus.DeleteStimulus:
                    return Status.DeleteStimulus;
                default:
                    return Status.None;
            }
        }

        /// <summary>
        /// OnlineSpeechList is grouped with the default, so it is recorded as None, like null.
        /// </summary>
        public static SpeechTestType Convert(SpeechMeasurementType? speechMeasurementType)
        {
            if (speechMeasurementType == null)
            {
                return SpeechTestType.None;
            }

            switch (speechMeasurementType.Value)
            {
                case SpeechMeasurementType.Sisi:
                    return SpeechTestType.Sisi;
                case SpeechMeasurementType.SpeechAudiometry:
                    return SpeechTestType.SpeechAudiometry;
                case SpeechMeasurementType.AdaptiveSitology:
                    return SpeechTestType.Adaptive;
                case SpeechMeasurementType.CustomSpeechAudiometry:
                    return SpeechTestType.CustomSpeechAudiometry;
                case SpeechMeasurementType.Live:
                    return SpeechTestType.Live;
                case SpeechMeasurementType.OnlineSpeechList:
                default:
                    return SpeechTestType.None;
            }
        }

        /// <summary>
        /// Levels are held in tenths, so 355 gives 35.5 and -5 gives -0.5. The value -32767 is
        /// treated as empty and gives NaN.
        /// </summary>
        internal static Double ParseDb10(Int16 db10)
        {
            if (db10 == -32767)
            {
                return Double.NaN;
            }

            return db10 / 10.0;
        }

        /// <summary>
        /// Null also gives NaN, so in the trail a missing level and an empty level look the same.
        /// </summary>
        internal static Double ParseDb10(Int16? db10)
        {
            if (db10 == null)
            {
                return Double.NaN;
            }

            return ParseDb10(db10.Value);
        }
    }
}
