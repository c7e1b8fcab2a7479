/*
 * Converts audiometry sessions between the plugin's editable model and the NOAH stored formats,
 * and routes every edit of a loaded session through the notification engine. On load, FromNoah
 * picks either an XML path (FromTAudioSessionXml) or a binary path (FromTAudioSession) from the
 * action's module id, format and extension and the runtime type of its public data; the binary
 * path then normalises conditions and signal types with fixupPoorNOAHdata. On save, ToNoah builds
 * a full Aud200_13 session in GetSession, embeds an XML copy of the same data in its XmlData, and
 * hands back either that session or one converted to the older Aud200 layout. Edits require
 * OpenForWrite first, which checks locks and starts NOAH editing; EndEditing closes the edit and
 * clears CanWrite. The ModifyData overloads only package each change into a command notification,
 * and the engine's handlers perform the actual change.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using NorsaVel.BinarySerializer;
    using NorsaVel.GenericXmlSerializer;
    using NorsaVel.NoahDataTypeCodes;
    using IxbeVel.MeasurementMetaData.Interface;
    using IxbeVel.XmlActionSerializer.Interface;
    using ValdaVan.Modules.Common.JalvetroStateMachine.Interface;
    using BriteMex.Data.Audiogram;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Data.Audiogram.Aud100;
    using BriteMex.Data.Audiogram.Aud200;
    using BriteMex.Data.Audiogram.Aud200_1;
    using BriteMex.Data.Audiogram.Aud200_10;
    using BriteMex.Data.Audiogram.Aud200_11;
    using BriteMex.Data.Audiogram.Aud200_12;
    using BriteMex.Data.Audiogram.Aud200_12XML;
    using BriteMex.Data.Audiogram.Aud200_13;
    using BriteMex.Data.Audiogram.Aud200_2;
    using BriteMex.Data.Audiogram.Aud200_3;
    using BriteMex.Data.Audiogram.Aud200_4;
    using BriteMex.Data.Audiogram.Aud200_5;
    using BriteMex.Data.Audiogram.Aud200_6;
    using BriteMex.Data.Audiogram.Aud200_7;
    using BriteMex.Data.Audiogram.Aud200_8;
    using BriteMex.Data.Audiogram.Aud200_9;
    using BriteMex.Data.Audiogram.Aurical_Aud100_8;
    using BriteMex.Data.Common;
    using BriteMex.Diagnostics;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin.Aud.Audiotrail.Interface;
    using BriteMex.Plugin.Aud.Data;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using TAudioSession = BriteMex.Data.Audiogram.Aud200_12.TAudioSession;
    using TAudioSessionXml = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
    using TMeasCond = BriteMex.Data.Audiogram.Aud200.TMeasCond;
    using IMeasCond = BriteMex.Plugin.Aud.IMeasCond;
    using BaseAudiogram = BriteMex.Data.Audiogram.Aud200.BaseAudiogram;
    using TABLBAudiogram1 = BriteMex.Data.Audiogram.Aud200.TABLBAudiogram1;
    using TToneTHRAudiogram = BriteMex.Data.Audiogram.Aud200.TToneTHRAudiogram;
    using TToneUCLAudiogram = BriteMex.Data.Audiogram.Aud200.TToneUCLAudiogram;
    using TToneMCLAudiogram = BriteMex.Data.Audiogram.Aud200.TToneMCLAudiogram;
    using TSiSiAudiogram = BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram;
    using TDLIAudiogram = BriteMex.Data.Audiogram.Aud200.TDLIAudiogram;
    using TABLBAudiogram = BriteMex.Data.Audiogram.Aud200.TABLBAudiogram;

    public sealed class AudioMeasurement : AudioMeasurementBase, INoahConverter
    {
        /// <summary>
        /// Lazily built read-only wrapper over eraConversionFrequencies, shared by all instances;
        /// it is filled on first read of EraConversionFrequencies and reused afterwards.
        /// </summary>
        private static System.Collections.ObjectModel.ReadOnlyCollection<short> eraConversionFrequenciesROCCache;

        #region Constructors

        /// <summary>
        /// Both constructors hand every argument unchanged to AudioMeasurementBase;
        /// notificationEngine may be left out, in which case null is passed on.
        /// </summary>
        public AudioMeasurement(short deviceType, IDeviceInfo toneDevice, ToneAudiogramSortedList thrAudiograms, SpeechMeasurementAll speechAudiograms, INotificationEngine notificationEngine = null) :
            base(deviceType, toneDevice, thrAudiograms, speechAudiograms, notificationEngine)
        {
        }

        public AudioMeasurement(ActionData actionData, IDeviceInfo toneDevice, ToneAudiogramSortedList thrAudiograms, SpeechMeasurementAll speechAudiograms, INotificationEngine notificationEngine = null) :
            base(actionData, toneDevice, thrAudiograms, speechAudiograms, notificationEngine)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Casts the given instance to an AudioMeasurement instance.
        /// </summary>
        /// <param name="cwis"></param>
        /// <returns></returns>
        internal static AudioMeasurement FromIPluginMeasurementData(IPluginMeasurementData cwis)
        {
            // A PluginMeasurementData wrapper is unwrapped to its Cloneable payload before the
            // cast; any other implementation is cast as it stands, and CastWithErrorLog does the
            // conversion to AudioMeasurement.
            var tmp = cwis as PluginMeasurementData;
            return OdsTrace.Instance.CastWithErrorLog<AudioMeasurement>( tmp == null ? cwis : tmp.Cloneable);
        }

        /// <summary>
        /// Is this session empty?
        /// An empty session is one in which neither tone nor speech has any data.
        /// </summary>
        public override bool IsEmpty
        {
            // Both parts must be empty, so a session with only speech results, or only tone
            // results, is not empty.
            get { return this.Tone.IsEmpty && this.Speech.IsEmpty; }
        }


        // Internal methods

        internal void OpenForWrite(bool enableUndo)
        {
            // Once CanWrite is true the whole lock and begin-editing sequence is skipped, so
            // repeated calls during one edit send no further notifications.
            if (!CanWrite)
            {
                OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);
                // First, can we write?
                // Requirement: ActionInUse
                MyGetActionInfoNotification lockNote = new MyGetActionInfoNotification(this.ActionData);
                // The engine fills lockNote with the action's lock state; the in-use check runs
                // before the write-protect check, so an action that is both in use and protected
                // reports ActionInUseException.
                this.MyNotificationEngine.Execute(lockNote);
                if (lockNote.ActionInUse)
                {
                    throw new ActionInUseException(ResourceStrings.ActionInUse);
                }

                if (lockNote.ActionWriteProtected)
                {
                    throw new ActionWriteProtectedException(ResourceStrings.ActionWriteProtected);
                }

                // CanWrite is set before the begin-editing notification goes out, because handlers
                // of that notification may already see this measurement as writable; it is reset
                // to false if NOAH refuses the edit.
                this.CanWrite = true;
                // Third, tell NOAH we are starting to modify this action
                // Without this a real NOAH repository would get messed up
                MyBeginEditingNotification note = new MyBeginEditingNotification(this.ActionData, this,enableUndo);
                this.MyNotificationEngine.Execute(note);
                if (!note.Accepted)
                {
                    this.CanWrite = false;
                    // A refused begin-editing leaves CanWrite false, so the next OpenForWrite
                    // repeats the full lock check.
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Closes the edit that OpenForWrite opened; the result is whether the engine accepted the
        /// end-editing notification.
        /// </summary>
        internal bool EndEditing(bool doNotShowPopup)
        {
            // The notification names only the NoahAction data type and carries doNotShowPopup
            // through to the handler; the third argument is passed as an empty string.
            EndEditingNotification note = new EndEditingNotification(new DataType[] { DataType.NoahAction }, doNotShowPopup, "");
            this.MyNotificationEngine.Execute(note);
            if (note.Accepted)
            {
                // CanWrite drops back to false only on acceptance; a refused end leaves the
                // measurement writable, so a caller can retry EndEditing.
                this.CanWrite = false;
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // Null tone data and a null audiogram list each get their own marker text instead of
            // an exception, so the method can be used in trace output at any stage.
            if (this.Tone == null)
                return "[Tone is null]"; 

            if (this.Tone.AudiogramList == null)
                return "[Tone.AudiogramList is null]";

            // Sums the curve point counts of all tone audiograms; for example, two audiograms with
            // 3 and 5 points give "[tonePointCount: 8]".
            return String.Format("[tonePointCount: {0}]", this.Tone.AudiogramList.Select(ta => ta.CurvePoints.Count).Sum());
        }

        /// <summary>
        /// Turns one tone edit into a VisitToneAudiogramCommandNotification whose visitor kind is
        /// chosen by DataModifyType; a DataModifyType not handled by any branch below sends nothing
        /// and changes nothing.
        /// </summary>
        internal void ModifyData(ToneDataChange toneDataChange, MaskingAssistantLevels maskingAssistantLevels, AmbientNoiseStatus ambientNoiseStatus)
        {
            // Separate non-masked curves are only honoured for threshold (Search) measurements;
            // for UCL, MCL and any other type the flag stays false, whatever the measurement
            // condition says.
            bool storeSeparateNonMaskingCurves = false;

            // Computed once and shared by all branches; for swap operations it is a side-swapped
            // condition, otherwise the change's own condition.
            IMeasCond measCondForMaskingScanner = GetMeasCondForMaskingScanner(toneDataChange);

            if (toneDataChange.MeasCond.ToneMeasurementType == ToneMeasurementType.Search)
            {
                storeSeparateNonMaskingCurves = toneDataChange.MeasCond.StoreSeparateNonMaskingCurves;
            }

            if (toneDataChange.DataModifyType == DataModifyType.SetDataPoint)
            {
                // The current ambient noise status is stamped onto the point before it is stored,
                // so a point set here records the noise state at the time it was set.
                toneDataChange.TonePoint.AmbientNoiseStatus = ambientNoiseStatus;

                // The masking scanner receives the possibly side-swapped condition, while the
                // notification itself always carries the change's original MeasCond, point and
                // extra info.
                MyNotificationEngine.Execute(new VisitToneAudiogramCommandNotification(
                    new SetPointVisitor(storeSeparateNonMaskingCurves),
                    new SetPointMaskingScanner(measCondForMaskingScanner, toneDataChange.TonePoint, maskingAssistantLevels),
                    toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo));
            }
            else if (toneDataChange.DataModifyType == DataModifyType.DeleteDataPoint)
            {
                MyNotificationEngine.Execute(new VisitToneAudiogramCommandNotification(
                    new DeletePointVisitor(storeSeparateNonMaskingCurves),
                    new SetPointMaskingScanner(measCondForMaskingScanner, toneDataChange.TonePoint, maskingAssistantLevels),
                    toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo));
            }
            else if (toneDataChange.DataModifyType == DataModifyType.DeleteCurve)
            {
                // Deleting a whole curve uses a visitor that takes no flag, so
                // storeSeparateNonMaskingCurves has no effect on this branch.
                MyNotificationEngine.Execute(new VisitToneAudiogramCommandNotification(
                    new DeleteCurveVisitor(),
                    new SetPointMaskingScanner(measCondForMaskingScanner, toneDataChange.TonePoint, maskingAssistantLevels),
                    toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo));
            }
            else if (toneDataChange.DataModifyType == DataModifyType.SwapCurve)
            {
                VisitToneAudiogramCommandNotification note =
                    new VisitToneAudiogramCommandNotification(
                        new SwapCurvesVisitor(),
                        new SetPointMaskingScanner(measCondForMaskingScanner, toneDataChange.TonePoint, maskingAssistantLevels),
                        toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo);
                MyNotificationEngine.Execute(note);
            }
            else if (toneDataChange.DataModifyType == DataModifyType.SwapAllCurves)
            {
                // Same flow as SwapCurve, but with a visitor that swaps all curves instead of one.
                SwapAllCurvesVisitor v = new SwapAllCurvesVisitor();
                SetPointMaskingScanner scanner = new SetPointMaskingScanner(measCondForMaskingScanner, toneDataChange.TonePoint, maskingAssistantLevels);
                VisitToneAudiogramCommandNotification note =
                    new VisitToneAudiogramCommandNotification(
                        v,
                        scanner,
                        toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo);
                MyNotificationEngine.Execute(note);
            }
            else if (toneDataChange.DataModifyType == DataModifyType.SetMaskingThreshold)
            {
                // Masking threshold edits pass null as scanner, so no masking scan runs for
                // SetMaskingThreshold or DeleteMaskingThreshold.
                MyNotificationEngine.Execute(new VisitToneAudiogramCommandNotification(
                    new SetMaskingThresholdPointVisitor(),
                    null,
                    toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo));
            }
            else if (toneDataChange.DataModifyType == DataModifyType.DeleteMaskingThreshold)
            {
                MyNotificationEngine.Execute(new VisitToneAudiogramCommandNotification(
                    new DeleteMaskingThresholdPointVisitor(),
                    null,
                    toneDataChange.MeasCond, toneDataChange.TonePoint, toneDataChange.ToneExtraInfo));
            }
        }
/// <summary>
/// Supplies the condition that the masking scanner should evaluate; only SwapCurve and
/// SwapAllCurves get a modified one.
/// </summary>
private IMeasCond GetMeasCondForMaskingScanner(ToneDataChange dataChange)
        {
            DataModifyType dmt = dataChange.DataModifyType;
            switch (dmt)
            {
                case DataModifyType.SwapCurve:
                case DataModifyType.SwapAllCurves:
                    // A new MeasCond is built from the change's condition and ChangeRoutingSides
                    // is called on that new object, not on dataChange.MeasCond, so the condition
                    // the visitor receives keeps its original routing.
                    var measCond = new MeasCond(dataChange.MeasCond);
                    measCond.ChangeRoutingSides();
                    return measCond;

                default:
                    // All other change types, including ones that never use a scanner, get the
                    // change's own condition object.
                    return dataChange.MeasCond;

            }
        }

        internal void ModifyData(ISpeechDataChange speechDataChange, AmbientNoiseStatus ambientNoiseStatus)
        {
            // A speech change must name a single ear or both; EarStates.All and
            // EarStates.Unchanged are rejected before any notification is sent.
            if (speechDataChange.Ear == EarStates.All
                ||
                speechDataChange.Ear == EarStates.Unchanged)
            {
                throw new System.ArgumentOutOfRangeException("Ear must be left, right or both");
            }

            // The ambient noise status travels with the speech change, mirroring how tone points
            // get it in the tone overload.
            MyNotificationEngine.Execute(new SetSpeechDataCommandNotification(speechDataChange, ambientNoiseStatus));
        }

        internal void ModifyData(ISpeechDescriptionChange speechDescriptionChange)
        {
            MyNotificationEngine.Execute(new SetSpeechDescriptionNotification(speechDescriptionChange));
        }

        internal void ModifyData(SisiDataChange sisiDataChange)
        {
            // A change flagged as a SISI comment goes to the comment command; every other SISI
            // change type is treated as a data change.
            if (sisiDataChange.DataModifyType == DataModifyType.SetSISIComment)
            {
                MyNotificationEngine.Execute(new SetSisiCommentCommandNotification(sisiDataChange));
            }
            else
                MyNotificationEngine.Execute(new SetSisiCommandNotification(sisiDataChange));
        }

        internal void ModifyData(DLIDataChange dliDataChange)
        {
            // Same split as for SISI: only SetDLIComment reaches the comment command, and every
            // other type is sent as DLI data.
            if (dliDataChange.DataModifyType == DataModifyType.SetDLIComment)
            {
                MyNotificationEngine.Execute(new SetDliCommentCommandNotification(dliDataChange));
            }
            else
                MyNotificationEngine.Execute(new SetDLICommandNotification(dliDataChange));
        }

        internal void ModifyData(MLDDataChange mldDataChange)
        {
            MyNotificationEngine.Execute(new SetMLDCommandNotification(mldDataChange));
        }

        /// <summary>
        /// The parameter is named sisiDataChange but carries an ABLB change and is sent as an ABLB
        /// command.
        /// </summary>
        internal void ModifyData(ABLBDataChange sisiDataChange)
        {
            MyNotificationEngine.Execute(new SetABLBCommandNotification(sisiDataChange));
        }

        internal void ModifyData(ISimpleWeberChange simpleWeberChange)
        {
            MyNotificationEngine.Execute(new SetSimpleWeberCommandNotification(simpleWeberChange));
        }

        internal void ModifyData(IWeberChange weberChange)
        {
            MyNotificationEngine.Execute(new SetWeberCommandNotification(weberChange));
        }

        internal void ModifyData(IStengerChange stengerChange)
        {
            MyNotificationEngine.Execute(new SetStengerCommandNotification(stengerChange));
        }

        internal void ModifyData(IAudMethodChange audMethodChange)
        {
            MyNotificationEngine.Execute(new SetAudMethodCommandNotification(audMethodChange));
        }

        internal void ModifyData(IReliabilityChange reliabilityChange)
        {
            MyNotificationEngine.Execute(new SetReliabilityCommandNotification(reliabilityChange));
        }

        internal void ModifyData(IRinneChange rinneChange)
        {
            MyNotificationEngine.Execute(new SetRinneCommandNotification(rinneChange));
        }

        internal void ModifyData(IToneDecayChange tonedecayChange)
        {
            MyNotificationEngine.Execute(new SetToneDecayCommandNotification(tonedecayChange));
        }

        internal void ModifyData(IAudiometricPropertiesChange dataChange)
        {
            MyNotificationEngine.Execute(new SetAudiometricPropertiesCommandNotification(dataChange));
        }

        internal void ModifyData(IAudiometerSNChange dataChange)
        {
            MyNotificationEngine.Execute(new SetAudiomerSNCommandNotification(dataChange));
        }

        internal void ModifyData(IAudiometricPropertiesTesterChange dataChange)
        {
            MyNotificationEngine.Execute(new SetAudiometricPropertiesTesterCommandNotification(dataChange));
        }

        internal void ModifyData(IAudiometricPropertiesTestDateChange dataChange)
        {
            MyNotificationEngine.Execute(new SetAudiometricPropertiesTestDateCommandNotification(dataChange));
        }

        internal void ModifyData(IAudiometricPropertiesCalibrationDateChange dataChange)
        {
            MyNotificationEngine.Execute(new SetAudiometricPropertiesCalibrationDateCommandNotification(dataChange));
        }


        // Internal methods that make models from NOAH data

        internal static void fixupPoorNOAHdata(AudioMeasurement meas)
        {
            // Runs on models loaded from binary NOAH data; every tone audiogram and every speech
            // measurement is normalised in place.
            foreach (ToneAudiogramData audiogram in meas.Tone.Audiograms.Values)
            {
                // When an output is not routed one-to-one, a stimulus transducer type on that
                // channel is relabelled as a masking transducer; one-to-one channels keep their
                // type.
                if (audiogram.MeasCond.SignalOutput1 != TSignalOutput.OneToOne)
                {
                    if (audiogram.MeasCond.TransType1 == TTransType.Stimulus_signal)
                    {
                        audiogram.MeasCond.TransType1 = TTransType.Masking_signal;
                    }
                }
                if (audiogram.MeasCond.SignalOutput2 != TSignalOutput.OneToOne)
                {
                    if (audiogram.MeasCond.TransType2 == TTransType.Stimulus_signal)
                    {
                        audiogram.MeasCond.TransType2 = TTransType.Masking_signal;
                    }
                }
                // Unknown hearing conditions on tone audiograms become Monaural_Unaided;
                // IsToneAudiogramSupported lets CONDITIONUNKNOWN through on load, and this step
                // replaces it.
                if (audiogram.MeasCond.Condition1 == THICondition.CONDITIONUNKNOWN)
                {
                    audiogram.MeasCond.Condition1 = THICondition.Monaural_Unaided;
                }
                if (audiogram.MeasCond.Condition2 == THICondition.CONDITIONUNKNOWN)
                {
                    audiogram.MeasCond.Condition2 = THICondition.Monaural_Unaided;
                }
                // Every tone audiogram gets the ASHA speech threshold type, whatever was stored;
                // speech measurements below only replace an unknown type.
                audiogram.MeasCond.SpeechThresType = TSpeechThresholdType.ASHA;

                // find out if we have signal data but no noise type
                int signalNumber = 0;
                // signalNumber names the channel opposite the stimulus: a stimulus on channel 1
                // makes channel 2 the one to check, a stimulus only on channel 2 makes it channel
                // 1, and no stimulus on either leaves 0 and skips the check.
                if (MeasCondHelper.IsStimulusSignal(audiogram.MeasCond.SignalType1.Value))
                {
                    signalNumber = 2;
                }
                else
                {
                    if (MeasCondHelper.IsStimulusSignal(audiogram.MeasCond.SignalType2.Value))
                    {
                        signalNumber = 1;
                    }
                }
                bool needToCorrectBadNoiseType = false;
                if (signalNumber != 0)
                {
                    // The scan stops at the first curve point whose intensity on the checked
                    // channel differs from -32767; a null intensity also compares unequal, so it
                    // counts as present too.
                    foreach (TonePoint tp in audiogram.Curve.Values)
                    {
                        int? intensity;
                        if (signalNumber == 1)
                        {
                            intensity = (int?)tp.Intensity1;
                            if (intensity != -32767)
                            {
                                needToCorrectBadNoiseType = true;
                                break;
                            }
                        }

                        if (signalNumber == 2)
                        {
                            intensity = (int?)tp.Intensity2;
                            if (intensity != -32767)
                            {
                                needToCorrectBadNoiseType = true;
                                break;
                            }
                        }
                    }
                    // Worked case: channel 1 carries a stimulus, so channel 2 is checked; one
                    // point has Intensity2 = 40, so needToCorrectBadNoiseType becomes true, and if
                    // SignalType2 is not a noise signal or is Off it is set to NoSignal.
                    if (needToCorrectBadNoiseType)
                    {
                        // if the noise type is NOT one of the OWN noise types -
                        // then we set it NONE
                        TSignalType noiseType = (signalNumber == 1) ? audiogram.MeasCond.SignalType1.Value : audiogram.MeasCond.SignalType2.Value;
                        // A channel that already carries a recognised noise type other than Off
                        // keeps that type; only non-noise or Off types are replaced.
                        if (!MeasCondHelper.IsNoiseSignal(noiseType) || noiseType == TSignalType.Off)
                        {
                            if (signalNumber == 1)
                            {
                                audiogram.MeasCond.SignalType1 = TSignalType.NoSignal;
                            }

                            if (signalNumber == 2)
                            {
                                audiogram.MeasCond.SignalType2 = TSignalType.NoSignal;
                            }
                        }
                    }
                }
            }

            // Speech measurements get ASHA only when their threshold type is unknown, and unknown
            // conditions become Unaided, not Monaural_Unaided as for tone.
            foreach (SpeechMeasurement sa in meas.Speech.SpeechMeasurements)
            {
                if (sa.MeasCond.SpeechThresType == TSpeechThresholdType.SpeechThresUnknown)
                {
                    sa.MeasCond.SpeechThresType = TSpeechThresholdType.ASHA;
                }
                if (sa.MeasCond.Condition1 == THICondition.CONDITIONUNKNOWN)
                {
                    sa.MeasCond.Condition1 = THICondition.Unaided;
                }
                if (sa.MeasCond.Condition2 == THICondition.CONDITIONUNKNOWN)
                {
                    sa.MeasCond.Condition2 = THICondition.Unaided;
                }
            }

        }

        /// <summary>
        /// Entry point for loading; it returns the model built by one of the two converters and
        /// only logs on entry and exit.
        /// </summary>
        internal static IAudioMeasurement FromNoah(NoahAction noahAction)
        {
            AudioMeasurement result = null;

            OdsTrace.Instance.WriteVerbose("AudioMeasurement.FromNoah says hello");

            // Both the action and its public data must be present; the second check reuses the
            // "noahAction" parameter name with a resource message.
            if (noahAction == null)
            {
                throw new System.ArgumentNullException("noahAction");
            }
            if (noahAction.PublicData == null)
            {
                throw new ArgumentNullException("noahAction", ResourceStrings.PublicDataNull);
            }

            // Only actions whose module id, format and format extension match all three values
            // shown here are read from XML; every other action goes through the binary session
            // types.
            if (noahAction.ActionData.ModuleId == 9651 && noahAction.ActionData.Format == 200 && noahAction.ActionData.FormatExt == 13)
            {
                string xmlString = null;

                // The XML text is taken from a Aud200_13 session when the public data is one;
                // otherwise the public data is cast to XmlMeasurementData, and that cast throws
                // InvalidCastException for any other type.
                var xTAudioSession = noahAction.PublicData as BriteMex.Data.Audiogram.Aud200_13.TAudioSession;
                if (xTAudioSession != null)
                {
                    xmlString = xTAudioSession.XmlData;
                }
                else
                {
                    xmlString = ((XmlMeasurementData)noahAction.PublicData).XmlData;
                }

                TAudioSessionXml audioSessionFromXml;
                // The whole session model is rebuilt from the XML string; the binary fields of a
                // Aud200_13 session are not read on this path.
                audioSessionFromXml = GenericXmlSerializer.XmlStringToObject<TAudioSessionXml>(xmlString);


                result = FromTAudioSessionXml(noahAction.ActionData, audioSessionFromXml);

            }
            else
            {
                TAudioSession audioSession = null;

                // The type tests run in this order and the first match decides how the public data
                // is lifted to the Aud200_12 session layout.
                if (noahAction.PublicData is BriteMex.Data.Audiogram.Aud200.TAudioSession)
                {
                    audioSession = TAudioSession.FromFormat200_X((BriteMex.Data.Audiogram.Aud200.TAudioSession)noahAction.PublicData);
                }
                else if (noahAction.PublicData is BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession)
                {
                    // Sessions in this older layout also need the private data, which is cast to
                    // its matching private type and combined with the public data into the 200_2
                    // layout before lifting.
                    audioSession = BriteMex.Data.Audiogram.Aud200_12.TAudioSession.FromFormat200_X(BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession.ToFormat200_2((BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession)noahAction.PublicData, (BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private)noahAction.PrivateData));
                }
                else if (noahAction.PublicData is BriteMex.Data.Audiogram.Aud100.TAudioSession)
                {
                    // The older Aud100 session is first converted to the Aud200 session type by an
                    // explicit cast, then lifted with FromFormat200.
                    audioSession = BriteMex.Data.Audiogram.Aud200_12.TAudioSession.FromFormat200((BriteMex.Data.Audiogram.Aud200.TAudioSession)(BriteMex.Data.Audiogram.Aud100.TAudioSession)noahAction.PublicData);
                }
                // fixupPoorNOAHdata runs inside FromTAudioSession, so only this binary path gets
                // the normalisation; the XML path above does not.
                result = FromTAudioSession(noahAction.ActionData, audioSession);
            }

            OdsTrace.Instance.WriteVerbose("AudioMeasurement.FromNoah says goodbye");
            return result;
        }

        /// <summary>
        /// Builds a model from a binary Aud200_12 session; several fields are read through casts of
        /// the same object to the Aud200_5 and Aud200_6 session types, which succeed only if the
        /// runtime object is one of those types.
        /// </summary>
        internal static AudioMeasurement FromTAudioSession(ActionData actionData, TAudioSession tAudioSession)
        {
            TAudioSession audioSession = tAudioSession;

            ToneAudiogramSortedList tAudiograms = new ToneAudiogramSortedList();
            // Only threshold audiograms carry extension, secondary frequency and ambient noise
            // data, matched to each audiogram by index; UCL and MCL audiograms pass null for all
            // three.
            AddAudiograms(tAudiograms, audioSession.ToneTHRAudiogramAll, audioSession.ToneTHRAudiogramExtension, audioSession.SecondaryFrequencyCurves, audioSession.ToneTHRAmbientNoiseExtension);
            AddAudiograms(tAudiograms, audioSession.ToneUCLAudiogramAll, null, null, null);
            AddAudiograms(tAudiograms, audioSession.ToneMCLAudiogramAll, null, null, null);

            // The speech and tone device infos are each built from the session's own notes, so
            // make, serial number and calibration date are kept separately for speech and tone.
            SpeechMeasurementAll sAudiograms = new SpeechMeasurementAll(new DeviceInfo(audioSession.SpeechNotes.MakeModel, audioSession.SpeechNotes.SerialNo, audioSession.SpeechNotes.DateOfLastCalibration.DateAndTime));
            SpeechNoahConverter.ConvertFromNoah(audioSession, sAudiograms);

            DeviceInfo toneInfo = new DeviceInfo(audioSession.ToneNotes.MakeModel, audioSession.ToneNotes.SerialNo, audioSession.ToneNotes.DateOfLastCalibration.DateAndTime);

            AudioMeasurement response = new AudioMeasurement(actionData, toneInfo, tAudiograms, sAudiograms);
            // SISI and DLI audiograms go into the collections created by the constructor, together
            // with per-ear comments stored in the Aud200_6 fields.
            AddSisiAudiograms((SisiAudiograms)response.SisiAudiograms, audioSession.SiSiAudiogram, ((BriteMex.Data.Audiogram.Aud200_6.TAudioSession)tAudioSession).SISICommentLeft, ((BriteMex.Data.Audiogram.Aud200_6.TAudioSession)tAudioSession).SISICommentRight);
            AddDLIAudiograms((DLIAudiograms)response.DLIAudiograms, audioSession.DLIAudiogram, ((BriteMex.Data.Audiogram.Aud200_6.TAudioSession)tAudioSession).DLICommentLeft, ((BriteMex.Data.Audiogram.Aud200_6.TAudioSession)tAudioSession).DLICommentRight);
            AddABLBAudiogram(response, audioSession.ABLBAudiogram);
            AddWeberAudiogram(response, ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).WeberAudiogram);

            // A stored simple Weber result is turned into a Weber point at 500 Hz, but only when
            // the Weber curve's entry at index 1 says NotDone, so existing Weber curve data wins.
            if (audioSession.SimpleWeber != WeberResult.NotDone)
            {
                if (((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).WeberAudiogram.Curve[1].Result == WeberResult.NotDone)
                {
                    var wp = new WeberPoint();
                    wp.Freq = 500;
                    wp.Result = audioSession.SimpleWeber;
                    response.WeberAudiogram.Curve.Add(wp.Freq.Value, wp);
                }
            }

            response.StengerTone = audioSession.StengerTone;
            response.StengerSpeech = audioSession.StengerSpeech;
            response.Rinne = audioSession.Rinne;
            response.Reliability = audioSession.Reliability;
            response.ToneDecay = new ToneDecay(audioSession.ToneDecay);
            response.AudiometricProperty = new OtoAudiometricProperty(audioSession.AudiometricProperty.Tester, audioSession.DateOfEvaluation.DateAndTime);
            response.AudMethod = audioSession.AudMethod;

            // A session without a test date takes the date and time from the action id instead of
            // keeping DateTime.MinValue.
            if (response.AudiometricProperty.DateTestPerformed == System.DateTime.MinValue)
            {
                response.AudiometricProperty.DateTestPerformed = actionData.ActionId.DateTime;
            }

            response.MLDAudiogram = (BriteMex.Plugin.Aud.MLDAudiogram)audioSession.MLDAudiogram;
            response.Tone.ERAConversionSelection = ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).ERAConversionSelection;
            response.Tone.ManualEntryType = ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).ManualEntryType;
            response.Tone.EraType = ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).EraType;
            // An ERA conversion table is built only for ManualEntryType.Level, using the frequency
            // list stored in the session; any other entry type leaves the table null.
            response.Tone.EraConversionTable = ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).ManualEntryType == BriteMex.Data.Audiogram.Aud200_5.ManualEntryType.Level ? FromNoah(((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).EraConversionTable, ((BriteMex.Data.Audiogram.Aud200_5.TAudioSession)tAudioSession).EraConversionFrequencies) : null;
            for (int q = 0; q < audioSession.QuickSinList.Count; q++)
            {
                QuickSinTestType testType = QuickSinTestType.QuickSIN;
                // Test types are stored in a parallel list; an index beyond that list falls back
                // to the entry's own flag. For example, three QuickSIN entries with two stored
                // types give the third entry SplitListQuickSINLowPredictability if it uses
                // separated lists, otherwise QuickSIN.
                if (tAudioSession.QuickSinTestTypeList.Count > q)
                {
                    testType = ConvertQuickSinTestTypeFromNoah(tAudioSession.QuickSinTestTypeList[q]);
                }
                else if (audioSession.QuickSinList[q].UsingSeparatedLists)
                {
                    testType = QuickSinTestType.SplitListQuickSINLowPredictability;
                }
                else { testType = QuickSinTestType.QuickSIN; }

                response.AddToQuickSinList(new QuickSINTestData(audioSession.QuickSinList[q], testType));
            }

            for (int k = 0; k < audioSession.LipReadList.Count; k++)
            {
                LipRead lipRead = audioSession.LipReadList[k];
                String listName = "";
                // The list name is the first stored name whose DateTime equals the lip-read test's
                // DateTime; GetLipReadListNames writes names keyed the same way.
                for (int i = 0; i < audioSession.LipReadListNames.Count; i++)
                {
                    LipReadListName lpd = audioSession.LipReadListNames[i];
                    if (lipRead.DateTime.Equals(lpd.DateTime))
                    {
                        listName = lpd.ListName;
                        break;
                    }
                }

                // With no matching or a blank stored name, the name is derived from the material
                // and list id.
                if ( string.IsNullOrWhiteSpace(listName) )
                {
                    listName = GetListNameFromListId(lipRead.MaterialName, lipRead.SentencesList.ListId);
                }

                LipReadTestData lipReadData = new LipReadTestData(lipRead, listName);

                // old versions of the measurement formats did not contain SNR...
                if (actionData.Format == 200 && actionData.FormatExt < 10)
                {
                    foreach (PotentialSentenceData k1 in lipReadData.SentencesList.RawSentenceList)
                    {
                        k1.Snr = -32767;
                    }
                }

                response.LipReadList.Add(lipReadData);
            }

            // serialization of AMTAS data not yet available
            response.AmtasTestData = new AmtasTestData();
            response.BekesyTestData = new BekesyTestData(audioSession.Bekesy);
            response.TinnitusData = TinnitusNoahConverter.From(audioSession.Tinnitus);

            response.PediatricResponseData = PediatricResponseNoahConverter.From(audioSession.PediatricResponse);

            // Normalisation runs after all tone and speech data are in place, because it walks the
            // finished model rather than the raw session.
            fixupPoorNOAHdata(response);

            response.MachineName = tAudioSession.MachineName;
            return response;
        }
        /// <summary>
        /// Builds the same model from the XML session type; unlike the binary path, audiograms are
        /// added without IsDefined or IsToneAudiogramSupported filtering, and fixupPoorNOAHdata is
        /// not called.
        /// </summary>
        public static AudioMeasurement FromTAudioSessionXml(ActionData actionData, TAudioSessionXml audioSessionXml)
        {
            ToneAudiogramSortedList tAudiograms = new ToneAudiogramSortedList();

            for (int itta = 0; itta < audioSessionXml.ToneTHRAudiogram.Count; itta++)
            {
                ToneAudiogramData ta = new ToneAudiogramData(audioSessionXml.ToneTHRAudiogram[itta]);
                // The measurement condition is the list key; there is no ArgumentException catch
                // here as in AddAudiograms, so anything Add throws leaves this method.
                tAudiograms.Add(ta.MeasCond, ta);
            }
            for (int itua = 0; itua < audioSessionXml.ToneUCLAudiogram.Count; itua++)
            {
                ToneAudiogramData ta = new ToneAudiogramData(audioSessionXml.ToneUCLAudiogram[itua]);
                tAudiograms.Add(ta.MeasCond, ta);
            }
            for (int itma = 0; itma < audioSessionXml.ToneMCLAudiogram.Count; itma++)
            {
                ToneAudiogramData ta = new ToneAudiogramData(audioSessionXml.ToneMCLAudiogram[itma]);
                tAudiograms.Add(ta.MeasCond, ta);
            }

            SpeechMeasurementAll sAudiograms = new SpeechMeasurementAll(new DeviceInfo(audioSessionXml.SpeechNotes.MakeModel, audioSessionXml.SpeechNotes.SerialNo, audioSessionXml.SpeechNotes.DateOfLastCalibration.DateAndTime));
            SpeechNoahConverter.ConvertFromXml(audioSessionXml, sAudiograms);

            DeviceInfo toneInfo = new DeviceInfo(audioSessionXml.ToneNotes.MakeModel, audioSessionXml.ToneNotes.SerialNo, audioSessionXml.ToneNotes.DateOfLastCalibration.DateAndTime);

            AudioMeasurement response = new AudioMeasurement(actionData, toneInfo, tAudiograms, sAudiograms);
            // In the XML layout the per-ear comments live on the SISI and DLI audiogram objects
            // themselves.
            AddSisiAudiograms((SisiAudiograms)response.SisiAudiograms, audioSessionXml.SiSiAudiogram, audioSessionXml.SiSiAudiogram.CommentLeft, audioSessionXml.SiSiAudiogram.CommentRight);
            AddDLIAudiograms((DLIAudiograms)response.DLIAudiograms, audioSessionXml.DLIAudiogram, audioSessionXml.DLIAudiogram.CommentLeft, audioSessionXml.DLIAudiogram.CommentRight);
            AddABLBAudiogram(response, audioSessionXml.ABLBAudiogram);
            AddWeberAudiogram(response, audioSessionXml.WeberAudiogram);

            // Same simple Weber rule as the binary path: a 500 Hz point is added only when the
            // curve's entry at index 1 is NotDone.
            if (audioSessionXml.SimpleWeber != WeberResult.NotDone)
            {
                if (audioSessionXml.WeberAudiogram.Curve[1].Result == WeberResult.NotDone)
                {
                    var wp = new WeberPoint();
                    wp.Freq = 500;
                    wp.Result = audioSessionXml.SimpleWeber;
                    response.WeberAudiogram.Curve.Add(wp.Freq.Value, wp);
                }
            }

            response.StengerTone = audioSessionXml.StengerTone.Value;
            response.StengerSpeech = audioSessionXml.StengerSpeech.Value;
            response.Rinne = audioSessionXml.Rinne;
            response.Reliability = audioSessionXml.Reliability;
            response.ToneDecay = new ToneDecay(audioSessionXml.ToneDecay);
            response.AudiometricProperty = new OtoAudiometricProperty(audioSessionXml.AudiometricProperty.Tester, audioSessionXml.DateOfEvaluation.DateAndTime);
            response.AudMethod = audioSessionXml.AudMethod;

            if (response.AudiometricProperty.DateTestPerformed == System.DateTime.MinValue)
            {
                response.AudiometricProperty.DateTestPerformed = actionData.ActionId.DateTime;
            }

            response.MLDAudiogram = (BriteMex.Plugin.Aud.MLDAudiogram)audioSessionXml.MLDAudiogram;
            response.Tone.ERAConversionSelection = audioSessionXml.ERAConversionSelection;
            response.Tone.ManualEntryType = audioSessionXml.ManualEntryType;
            response.Tone.EraType = audioSessionXml.EraType;
            // The XML layout has no stored frequency list, so the class's own
            // eraConversionFrequencies supplies the slot-to-frequency mapping.
            response.Tone.EraConversionTable = audioSessionXml.ManualEntryType == BriteMex.Data.Audiogram.Aud200_5.ManualEntryType.Level ? FromNoah(audioSessionXml.EraConversionTable, EraConversionFrequencies) : null;
            for (int q = 0; q < audioSessionXml.QuickSinList.Count; q++)
            {
                // The XML entry carries its own test type, converted by numeric cast to
                // QuickSinTestType, so no parallel list or fallback is needed.
                response.AddToQuickSinList(new QuickSINTestData(audioSessionXml.QuickSinList[q], (QuickSinTestType)audioSessionXml.QuickSinList[q].TestType));
            }

            for (int k = 0; k < audioSessionXml.LipReadExtList.Count; k++)
            {
                LipRead lipRead = audioSessionXml.LipReadExtList[k];
                // List names are stored on each lip-read entry in XML; a blank one is still
                // derived from material and list id.
                String listName = audioSessionXml.LipReadExtList[k].ListName;

                if (string.IsNullOrWhiteSpace(listName))
                {
                    listName = GetListNameFromListId(lipRead.MaterialName, lipRead.SentencesList.ListId);
                }

                LipReadTestData lipReadData = new LipReadTestData(lipRead, listName);

                // old versions of the measurement formats did not contain SNR...
                if (actionData.Format == 200 && actionData.FormatExt < 10)
                {
                    foreach (PotentialSentenceData k1 in lipReadData.SentencesList.RawSentenceList)
                    {
                        k1.Snr = -32767;
                    }
                }

                response.LipReadList.Add(lipReadData);
            }

            foreach (BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel xmlANLData in audioSessionXml.ANLMeasurements)
            {
                // Each ANL entry is copied field by field; the enum fields are converted by
                // numeric cast, so the plugin and XML enums must keep matching values.
                BriteMex.Plugin.Aud.ANLDataModel data = new BriteMex.Plugin.Aud.ANLDataModel()
                {
                    Aided = (BriteMex.Plugin.Aud.ANLAidedMode)xmlANLData.Aided,
                    BNL = xmlANLData.BNL,
                    Comment = xmlANLData.Comment,
                    Ear = (BriteMex.Plugin.Aud.ANLSide)xmlANLData.Ear,
                    MCLHigh = xmlANLData.MCLHigh,
                    MCLLow = xmlANLData.MCLLow,
                    MCLReal = xmlANLData.MCLReal,
                    Transducer = (BriteMex.Plugin.Aud.ANLTransducer)xmlANLData.Transducer
                };

                response.ANLMeasurements.Measurements.Add(data);
            }

            // serialization of AMTAS data not yet available
            response.AmtasTestData = new AmtasTestData();
            response.BekesyTestData = new BekesyTestData(audioSessionXml.Bekesy);
            response.TinnitusData = TinnitusNoahConverter.From(audioSessionXml.Tinnitus);

            response.PediatricResponseData = PediatricResponseNoahConverter.From(audioSessionXml.PediatricResponse);

            response.MachineName = audioSessionXml.MachineName;
            // The trail is converted only if an IAudioTrailConverter can be resolved; if
            // resolution yields null, Trail becomes null through the null-conditional call.
            response.Trail = DiContainerClass.Instance.TryResolve<IAudioTrailConverter>()?.FromContainer(audioSessionXml.TrailContainer);
            return response;
        }

        // Private methods

        private static TQuickSinTestType ConvertQuickSinTestTypeToNoahx(QuickSinTestType testType)
        {
            // Wraps the plugin test type in the NOAH struct by numeric enum cast;
            // GetQuickSinTestTypes uses this to build the list that
            // ConvertQuickSinTestTypeFromNoah reads back.
            return new TQuickSinTestType() { TestType = (TQuickSinTestTypeEnum)testType };
        }

        private static TQuickSinTestTypeEnum ConvertQuickSinTestTypeToNoah(QuickSinTestType testType)
        {
            return (TQuickSinTestTypeEnum)testType;
        }

        private static QuickSinTestType ConvertQuickSinTestTypeFromNoah(TQuickSinTestType testType)
        {
            // Reverse of ConvertQuickSinTestTypeToNoahx, again a plain numeric cast between the
            // two enums.
            return (QuickSinTestType)testType.TestType;
        }


        /// <summary>
        /// Returns a string for the lip read list name.  The software
        /// displays 'List 0' to 'List 14' for the list name selection, but stores in the
        /// database the list ids of 1 to 15.  So for the Cuny list, we subtract 1 when
        /// reading the list id.  After subtracting 1, the list name id can be 0 to 14.
        /// </summary>
        /// <param name="materialName"></param>
        /// <param name="listId"></param>
        /// <returns></returns>
        internal static String GetListNameFromListId(String materialName, int listId)
        {
            // Example: Cuny material with stored id 15 gives the List resource followed by 14; any
            // other material with id 15 keeps 15.
            if (materialName == LipReadMaterialNames.Cuny)
            {
                return AudStringResources.List + " " + (listId - 1);
            }
            else
                return AudStringResources.List + " " + listId;

        }

        /// <summary>
        /// Reads a NOAH ERA table slot by slot: slot i holds the value for supportedFrequencies[i],
        /// and slots holding -32767 are left out. For example, with frequencies 125 and 250 and
        /// slots 10 and -32767, the result holds only 125 mapped to 10.
        /// </summary>
        private static BriteMex.Plugin.Aud.Data.Configuration.ERAConversionTable FromNoah(BriteMex.Data.Audiogram.Aud200_5.Int19 noahTable, ReadOnlyCollection<Int16> supportedFrequencies)
        {
            BriteMex.Plugin.Aud.Data.Configuration.ERAConversionTable result = new ERAConversionTable();
            int count = supportedFrequencies.Count;
            for (int i = 0; i < count; i++)
            {
                int f = supportedFrequencies[i];

                if (noahTable[i] != -32767)
                {
                    result.Add(f, noahTable[i]);
                }
            }
            return result;
        }

        private static bool IsToneAudiogramSupported(TMeasCond measCond)
        {
            // Only channel 1 is checked; an audiogram whose channel-1 weighting is not dB HL is
            // logged and dropped.
            if (measCond.dBWeighting1 != TdBWeighting.dBHL)
            {
                OdsTrace.Instance.WriteWarning("Ignore audiogram with dB Weighting != HTL");
                return false;
            }
            // CONDITIONUNKNOWN is accepted here so that fixupPoorNOAHdata can later replace it
            // with Monaural_Unaided.
            var availableOptions = new System.Collections.Generic.List<THICondition>() { 
                THICondition.Binaural_Aided, 
                THICondition.Binaural_Unaided, 
                THICondition.Monaural_Aided, 
                THICondition.Monaural_Unaided, 
                THICondition.Unaided,
                THICondition.CONDITIONUNKNOWN};
            if (!availableOptions.Contains(measCond.Condition1))
            {
                OdsTrace.Instance.WriteWarning("Ignore audiogram with unknown aided condition");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies one group of session audiograms into destination; the three optional lists are
        /// indexed in step with audiograms, so entry i of each belongs to audiogram i.
        /// </summary>
        private static void AddAudiograms<T>(ToneAudiogramSortedList destination, IMaxList<T> audiograms, BriteMex.Data.Audiogram.Aud200_2.TToneTHRAudiogramExtension27 thrExtensions, BriteMex.Data.Audiogram.Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves, BriteMex.Data.Audiogram.Aud200_11.TToneTHRAmbientNoiseExtension27 ambientNoiseExtensionCurves) where T : BaseAudiogram
        {
            for (int i = 0; i < audiograms.Count; i++)
            {
                BaseAudiogram audiogram = audiograms[i];
                // A null list gives a null entry for every audiogram, which is how UCL and MCL
                // audiograms are added without threshold extras.
                BriteMex.Data.Audiogram.Aud200_2.TToneTHRAudiogramExtension thrExtension = thrExtensions == null ? null : thrExtensions[i];
                BriteMex.Data.Audiogram.Aud200_3.TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencyCurve = secondaryFrequencyCurves == null ? null : secondaryFrequencyCurves[i];
                BriteMex.Data.Audiogram.Aud200_11.TToneTHRAmbientNoiseExtension ambientNoiseExtensionCurve = ambientNoiseExtensionCurves == null ? null : ambientNoiseExtensionCurves[i];

                // it is possible that we can get an audiogram that has been allocated and thus is NOT null, but 
                // the data is set to the invalid values.  We need to skip those audiograms.
                // see task 48163
                if (ToneAudiogramData.IsDefined(audiogram) || (thrExtension != null && thrExtension.SecondaryCurve.Count > 0))
                {
                    if (IsToneAudiogramSupported(audiogram.MeasCond))
                    {
                        ToneAudiogramData d = new ToneAudiogramData(audiogram, thrExtension, secondaryFrequencyCurve, ambientNoiseExtensionCurve);

                        try
                        {
                            // The measurement condition is the sorted list's key; an
                            // ArgumentException from Add is logged and swallowed, so that
                            // audiogram is left out and the loop continues.
                            destination.Add(d.MeasCond, d);
                        }
                        catch (ArgumentException)
                        {
                            OdsTrace.Instance.WriteVerbose("AddAudiograms says: I caught an ArgumentException");
                        }
                    }
                }
            }
        }

        private static void AddSisiAudiograms(BriteMex.Plugin.Aud.SisiAudiograms destination, BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2 source, String leftComment, String rightComment)
        {
            for (int i = 0; i < source.Count; i++)
            {
                BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram audiogram = source[i];

                // it is possible that we can get an audiogram that has been allocated and thus is NOT null, but 
                // the data is set to the invalid values.  We need to skip those audiograms.
                // see task 48163
                if (SisiAudiogram.IsDefined(audiogram))
                {
                    // The ear comes from the channel-1 output, so a later defined audiogram for
                    // the same ear replaces an earlier one.
                    EarStates side = MeasCondHelper.GetSide(audiogram.MeasCond.SignalOutput1);
                    destination[side] = new SisiAudiogram(audiogram);
                }
            }
            // Comments are set on both ears after the loop even when no audiogram was defined, so
            // the destination must already hold an entry for left and right.
            destination[EarStates.Right].Comment = rightComment;
            destination[EarStates.Left].Comment = leftComment;
        }

        private static void AddDLIAudiograms(BriteMex.Plugin.Aud.DLIAudiograms destination, BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2 source, String leftComment, String rightComment)
        {
            for (int i = 0; i < source.Count; i++)
            {
                BriteMex.Data.Audiogram.Aud200.TDLIAudiogram audiogram = source[i];

                // it is possible that we can get an audiogram that has been allocated and thus is NOT null, but 
                // the data is set to the invalid values.  We need to skip those audiograms.
                // see task 48163
                if (DLIAudiogram.IsDefined(audiogram))
                {
                    // Same per-ear placement as SISI: channel-1 output picks the ear, and a later
                    // defined audiogram for that ear wins.
                    EarStates side = MeasCondHelper.GetSide(audiogram.MeasCond.SignalOutput1);
                    destination[side] = new DLIAudiogram(audiogram);
                }
            }
            destination[EarStates.Right].Comment = rightComment;
            destination[EarStates.Left].Comment = leftComment;
        }

        private static void AddABLBAudiogram(AudioMeasurement destination, TABLBAudiogram1 source)
        {
            // Every defined ABLB audiogram is assigned in turn, so only the last defined one
            // remains on destination.
            for (int i = 0; i < source.Count; i++)
            {
                BriteMex.Data.Audiogram.Aud200.TABLBAudiogram audiogram = source[i];

                // it is possible that we can get an audiogram that has been allocated and thus is NOT null, but 
                // the data is set to the invalid values.  We need to skip those audiograms.
                // see task 48163
                if (ABLBAudiogram.IsDefined(audiogram))
                {
                    ABLBAudiogram tmp = new ABLBAudiogram(audiogram);
                    destination.ABLBAudiogram = tmp;
                }
            }
        }

        private static void AddWeberAudiogram(AudioMeasurement destination, BriteMex.Data.Audiogram.Aud200_5.TWeberAudiogram source)
        {
            // The Weber audiogram is always replaced, even when the source holds no results.
            WeberAudiogram tmp = new WeberAudiogram(source);

            destination.WeberAudiogram = tmp;
        }

        public BriteMex.Plugin.NoahAction ToNoah(BriteMex.Plugin.IAction action)
        {
            object publicData;
            object privateData;
            // An action whose measurement data is not an IAudioMeasurement passes null, which the
            // static ToNoah rejects with ArgumentNullException.
            ToNoah(action.MeasurementData as IAudioMeasurement, out publicData, out privateData);
            return new BriteMex.Plugin.NoahAction(action.ActionData, publicData, privateData);
        }

        internal static void ToNoah(IAudioMeasurement measurementData, out object publicData, out object privateData)
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (measurementData == null)
            {
                throw new ArgumentNullException("measurementData");
            }
            // The direct cast throws InvalidCastException for any IAudioMeasurement other than
            // AudioMeasurement.
            var audioMeasurement = (AudioMeasurement)measurementData;
            // The full Aud200_13 session, including its embedded XML, is always built first, even
            // when an older layout is returned.
            var audioSession = GetSession(audioMeasurement);

            // Feature tracking runs on every save and catches its own exceptions, so it cannot
            // stop the save.
            TrackTonePointsAbove8KHz(audioMeasurement);

            // This format stores everything in the public data; private data is always null.
            privateData = null;

            // Actions of this plugin's own module get the full session; actions of any other
            // module get a copy in the older Aud200 session layout built from it.
            if (measurementData.ActionData.ModuleId == MeasurementBase.ModuleId)
            {
                publicData = audioSession;
            }
            else
            {
                BriteMex.Data.Audiogram.Aud200.TAudioSession tmpSession = new BriteMex.Data.Audiogram.Aud200.TAudioSession(audioSession);
                publicData = tmpSession;
            }
        }

        /// <summary>
        /// Fills a new Aud200_13 session from the model, then serialises an XML copy of the same
        /// data into XmlData, which FromNoah reads back for actions in the XML format.
        /// </summary>
        private static BriteMex.Data.Audiogram.Aud200_13.TAudioSession GetSession(AudioMeasurement measurement)
        {
            BriteMex.Data.Audiogram.Aud200_13.TAudioSession audioSession = new BriteMex.Data.Audiogram.Aud200_13.TAudioSession();

            int idx;
            for (idx = 0; idx < measurement.Tone.Audiograms.Count; idx++)
            {
                ToneAudiogramData audio = measurement.Tone.Audiograms.Values[idx];

                // our audiograms do not know if they are in LOL or HOL format
                // so we test the requested frequencies to determine this
                int TMeasCond1Count = -1;
                int TMeasCond2Count = -1;
                int TMeasCond3Count = -1;
                switch (audio.MeasCond.ToneMeasurementType)
                {
                    case ToneMeasurementType.Search:
                        {
                            if (TMeasCond1Count < 0)
                            {
                                TMeasCond1Count = audioSession.ToneTHRAudiogramAll.Count;
                            }

                            // check for overflow
                            if (TMeasCond1Count >= audioSession.ToneTHRAudiogramAll.Capacity)
                            {
                                continue;
                            }

                            TToneTHRAudiogram tTone = new TToneTHRAudiogram();
                            TToneTHRAudiogramExtension tToneExtension = new TToneTHRAudiogramExtension();
                            TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencyCurve = new TToneTHRAudiogramSecondaryFrequencyCurve();
                            TToneTHRAmbientNoiseExtension ambientNoiseExtension = new TToneTHRAmbientNoiseExtension();

                            // A threshold audiogram is split into four structures that share one
                            // index, matching how AddAudiograms reads them back by index.
                            ToneAudiogramData.ToNoah(tTone, tToneExtension, secondaryFrequencyCurve, ambientNoiseExtension, audio);
                            audioSession.ToneTHRAudiogramAll[TMeasCond1Count] = tTone;
                            audioSession.ToneTHRAudiogramExtension[TMeasCond1Count] = tToneExtension;
                            audioSession.SecondaryFrequencyCurves[TMeasCond1Count] = secondaryFrequencyCurve;
                            audioSession.ToneTHRAmbientNoiseExtension[TMeasCond1Count] = ambientNoiseExtension;
                            TMeasCond1Count++;
                        }
                        break;

                    case ToneMeasurementType.UCL:
                        {
                            if (TMeasCond2Count < 0)
                            {
                                TMeasCond2Count = audioSession.ToneUCLAudiogramAll.Count;
                            }

                            // check for overflow
                            if (TMeasCond2Count >= audioSession.ToneUCLAudiogramAll.Capacity)
                            {
                                continue;
                            }

                            // UCL and MCL audiograms have no extras and are written through an
                            // explicit conversion of the model to the NOAH audiogram type.
                            TToneUCLAudiogram tTone = (TToneUCLAudiogram)audio;
                            audioSession.ToneUCLAudiogramAll[TMeasCond2Count] = tTone;
                            TMeasCond2Count++;
                        }
                        break;

                    case ToneMeasurementType.MCL:
                        {
                            if (TMeasCond3Count < 0)
                            {
                                TMeasCond3Count = audioSession.ToneMCLAudiogramAll.Count;
                            }

                            // check for overflow
                            if (TMeasCond3Count >= audioSession.ToneMCLAudiogramAll.Capacity)
                            {
                                continue;
                            }

                            TToneMCLAudiogram tTone = (TToneMCLAudiogram)audio;
                            audioSession.ToneMCLAudiogramAll[TMeasCond3Count] = tTone;
                            TMeasCond3Count++;
                        }
                        // Audiograms of any other measurement type match no case and are not
                        // written.
                        break;
                }
            }
            audioSession.ToneNotes.MakeModel = measurement.Tone.DeviceInfo.MakeModel;
            audioSession.ToneNotes.SerialNo = measurement.Tone.DeviceInfo.SerialNumber;
            // The calibration date is wrapped in a new NOAH date-time object before being set on
            // the tone notes.
            TNOAHDateAndTime t = new TNOAHDateAndTime();
            t.DateAndTime = measurement.Tone.DeviceInfo.DateOfLastCalibration;
            audioSession.ToneNotes.DateOfLastCalibration = t;

            SpeechNoahConverter.ConvertToNoah(measurement.Speech, audioSession);

            // we only store left and right SISI audiograms
            if (!measurement.SisiAudiograms[EarStates.Left].MeasCond.IsEmpty())
            {
                audioSession.SiSiAudiogram.Add( (TSiSiAudiogram)measurement.SisiAudiograms[EarStates.Left]);
            }
            if (!measurement.SisiAudiograms[EarStates.Right].MeasCond.IsEmpty())
            {
                audioSession.SiSiAudiogram.Add( (TSiSiAudiogram)measurement.SisiAudiograms[EarStates.Right]);
            }

            // we only store left and right DLI audiograms
            if (!measurement.DLIAudiograms[EarStates.Left].MeasCond.IsEmpty())
            {
                audioSession.DLIAudiogram.Add( (TDLIAudiogram)measurement.DLIAudiograms[EarStates.Left]);
            }
            if (!measurement.DLIAudiograms[EarStates.Right].MeasCond.IsEmpty())
            {
                audioSession.DLIAudiogram.Add( (TDLIAudiogram)measurement.DLIAudiograms[EarStates.Right]);
            }
            // ABLB is stored only when its condition is not empty, so at most one ABLB audiogram
            // is written.
            if (!measurement.ABLBAudiogram.MeasCond.IsEmpty())
            {
                audioSession.ABLBAudiogram.Add( (TABLBAudiogram) measurement.ABLBAudiogram);
            }
            audioSession.StengerTone = measurement.StengerTone;
            audioSession.StengerSpeech = measurement.StengerSpeech;
            audioSession.Rinne = new Rinne(measurement.Rinne);
            audioSession.Reliability = measurement.Reliability;
            audioSession.ToneDecay = new ToneDecay(measurement.ToneDecay);
            // Only the tester is kept in the property object; the test date goes separately into
            // DateOfEvaluation, which the load path reads back.
            audioSession.AudiometricProperty = new AudiometricProperty(measurement.AudiometricProperty.Tester);
            audioSession.DateOfEvaluation.DateAndTime = measurement.AudiometricProperty.DateTestPerformed;
            audioSession.MLDAudiogram = (TMLDAudiogram)measurement.MLDAudiogram;
            // Every slot of the session's ERA table is rewritten from the model's table using the
            // session's own frequency list; a null model table fills every slot with -32767.
            ToNoah(audioSession.EraConversionTable, measurement.Tone.EraConversionTable, audioSession.EraConversionFrequencies);
            audioSession.ERAConversionSelection = measurement.Tone.ERAConversionSelection;
            audioSession.ManualEntryType = measurement.Tone.ManualEntryType;
            audioSession.EraType = measurement.Tone.EraType;
            audioSession.WeberAudiogram = (TWeberAudiogram)measurement.WeberAudiogram;
            audioSession.AudMethod = measurement.AudMethod;
            audioSession.Bekesy = measurement.BekesyTestData.ToExternalFormat();
            audioSession.Tinnitus = TinnitusNoahConverter.To(measurement.TinnitusData);
            audioSession.PediatricResponse = PediatricResponseNoahConverter.To(measurement.PediatricResponseData);

            // Comments are taken from the left and right entries even when the audiogram itself
            // was not stored above.
            audioSession.SISICommentLeft = measurement.SisiAudiograms[EarStates.Left].Comment;
            audioSession.SISICommentRight = measurement.SisiAudiograms[EarStates.Right].Comment;
            audioSession.DLICommentLeft = measurement.DLIAudiograms[EarStates.Left].Comment;
            audioSession.DLICommentRight = measurement.DLIAudiograms[EarStates.Right].Comment;

            audioSession.QuickSinList = measurement.GetNonEmptyQuickSins() ;
            // Test types are written at the same indices as QuickSinList, which the binary load
            // path relies on when matching them.
            audioSession.QuickSinTestTypeList = measurement.GetQuickSinTestTypes();
            audioSession.LipReadList = measurement.GetNonEmptyLipReads();
            audioSession.LipReadListNames = measurement.GetLipReadListNames();

            // The machine name recorded is the one doing the save, not the one stored when the
            // session was loaded.
            audioSession.MachineName = Environment.MachineName;

            TAudioSessionXml xmlData = audioSession;
            
            // XML-only data (speech XML fields, ANL measurements and the trail) is added here;
            // this and serialisation must come after all fields above are set, so that the XML
            // holds them.
            SpeechNoahConverter.ConvertToXml(measurement, xmlData);
            xmlData.ANLMeasurements = measurement.GetANLMeasurements();
            xmlData.TrailContainer = DiContainerClass.Instance.TryResolve<IAudioTrailConverter>()?.ToContainer(measurement.Trail);

            var x = GenericXmlSerializer.ObjectToXmlString<TAudioSessionXml>(xmlData);

            // The session carries both its binary fields and this XML text, so readers of either
            // layout can load it.
            audioSession.XmlData = x;

            return audioSession;
        }

        /// <summary>
        /// Converts every QuickSIN entry to its external form in list order; GetQuickSinTestTypes
        /// walks the same list, so the two results line up by index.
        /// </summary>
        private VarList<QuickSin> GetNonEmptyQuickSins()
        {
            VarList<QuickSin> result = new VarList<QuickSin>();

            foreach (QuickSINTestData data in this.QuickSinList)
            {
                result.Add(data.ToExternalFormat());
            }

            return result;
        }

        private VarList<TQuickSinTestType> GetQuickSinTestTypes()
        {
            VarList<TQuickSinTestType> result = new VarList<TQuickSinTestType>();

            foreach (QuickSINTestData data in this.QuickSinList)
            {
                result.Add(ConvertQuickSinTestTypeToNoahx(data.TestType));
            }

            return result;
        }

        /// <summary>
        /// Converts every lip-read entry to its external form; GetLipReadListNames walks the same
        /// list in the same order.
        /// </summary>
        private VarList<LipRead> GetNonEmptyLipReads()
        {
            VarList<LipRead> result = new VarList<LipRead>();

            foreach (LipReadTestData data in this.LipReadList)
            {
                result.Add(data.ToExternalFormat());
            }

            return result;
        }
        private VarList<LipReadListName> GetLipReadListNames()
        {
            VarList<LipReadListName> result = new VarList<LipReadListName>();

            foreach (LipReadTestData data in this.LipReadList)
            {
                // Each name is paired with its test's DateTime, the key FromTAudioSession matches
                // on when loading.
                result.Add(new LipReadListName()
                    { DateTime = data.DateTime, ListName = data.ListName });
            }

            return result;
        }

        private List<BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel> GetANLMeasurements()
        {
            List<BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel> xmlANLData = new List<BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel>();
            foreach (var measurement in this.ANLMeasurements.Measurements)
            {
                // Enum fields are converted by numeric cast, the reverse of the mapping in
                // FromTAudioSessionXml.
                BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel data = new BriteMex.Data.Audiogram.Aud200_12XML.ANLDataModel()
                {
                    Aided = (BriteMex.Data.Audiogram.Aud200_12XML.ANLAidedMode)measurement.Aided,
                    BNL = measurement.BNL,
                    Comment = measurement.Comment,
                    Ear = (BriteMex.Data.Audiogram.Aud200_12XML.ANLSide)measurement.Ear,
                    MCLHigh = measurement.MCLHigh,
                    MCLLow = measurement.MCLLow,
                    MCLReal = measurement.MCLReal,
                    Transducer = (BriteMex.Data.Audiogram.Aud200_12XML.ANLTransducer)measurement.Transducer
                };

                xmlANLData.Add(data);
            }

            return xmlANLData;
        }

        /// <summary>
        /// Writes every slot of the NOAH table: slot i gets the model value for
        /// supportedFrequencies[i], or -32767 when the table is null or lacks that frequency. For
        /// example, a table holding only 500 mapped to 20 fills the 500 Hz slot with 20 and all
        /// other slots with -32767.
        /// </summary>
        private static void ToNoah(Int19 noahTable, ERAConversionTable otoTable, ReadOnlyCollection<Int16> supportedFrequencies)
        {
            int count = supportedFrequencies.Count;
            for (int i = 0; i < count; i++)
            {
                int f = supportedFrequencies[i];
                if (otoTable != null && otoTable.ContainsKey(f))
                {
                    // Values are narrowed to Int16 on write.
                    noahTable[i] = (Int16)otoTable[f];
                }
                else
                {
                    noahTable[i] = (Int16)(-32767);
                }
            }
        }

        /// <summary>
        /// Reports one of two feature names per save: any tone point with a first or second
        /// frequency above 8000 Hz (for example 10000 Hz) gives the "PointAbove8KHz" name,
        /// otherwise the "NoPointsAbove8KHz" name is sent.
        /// </summary>
        private static void TrackTonePointsAbove8KHz(AudioMeasurement measurement)
        {
            try
            {
                if (measurement != null && measurement.Tone != null && measurement.Tone.Audiograms != null)
                {
                    bool pointAbove8KHzFound = false;
                    // The outer loop stops as soon as one audiogram yields a point above 8000 Hz.
                    foreach (var toneAudiogramData in measurement.Tone.Audiograms)
                    {
                        if (toneAudiogramData.Value.Curve != null)
                        {
                            foreach (var tonePoint in toneAudiogramData.Value.Curve)
                            {
                                if (tonePoint.Value != null && 
                                    tonePoint.Value.Freq1.HasValue && (int?)tonePoint.Value.Freq1 > 8000)
                                {
                                    pointAbove8KHzFound = true;
                                    break;
                                }
                                else if (tonePoint.Value.Freq2.HasValue && (int?)tonePoint.Value.Freq2 > 8000)
                                {
                                    pointAbove8KHzFound = true;
                                    break;
                                }
                            }
                        }
                        if (pointAbove8KHzFound)
                            break;
                    }

                    if (pointAbove8KHzFound)
                    {
                        TrackingAnalyst.Instance.TrackFeature("AudToneHighFrequencyAudiogram.PointAbove8KHz");
                    }
                    else
                    {
                        TrackingAnalyst.Instance.TrackFeature("AudToneHighFrequencyAudiogram.NoPointsAbove8KHz");
                    }
                }
            }
            catch
            {
                //nothing to do here
            }
        }
        #endregion Methods

        /// <summary>
        /// The array order defines the slot order of the ERA conversion table in the XML path; slot
        /// i always means the i-th frequency here, so reordering or inserting entries would shift
        /// the meaning of stored tables. The array holds 19 frequencies.
        /// </summary>
        private static readonly short[] eraConversionFrequencies = new short[] {
                    125, // 0
                    250, // 18
                    500, // 1
                    750, // 2, between 500 and 1000. Since this UCL selection is more rare, I finally decided to get them in closer to natural order in our lists.
                    1000, // 3
                    1500, // 4
                    2000, // 5
                    3000, // 6
                    4000, // 7
                    6000, // 8
                    8000, // 9
                    9000, // 10
                    10000, // 11
                    11200, // 12
                    12500, // 13
                    14000, // 14
                    16000, // 15
                    18000, // 17
                    20000}; // 16;

        /// <summary>
        /// Wraps the array once and reuses the wrapper, so callers get read-only access and cannot
        /// change the shared frequency order.
        /// </summary>
        private static System.Collections.ObjectModel.ReadOnlyCollection<Int16> EraConversionFrequencies
        {
            get
            {
                if (eraConversionFrequenciesROCCache == null)
                {
                    eraConversionFrequenciesROCCache = new System.Collections.ObjectModel.ReadOnlyCollection<Int16>(eraConversionFrequencies);
                }
                return eraConversionFrequenciesROCCache;
            }
        }
    }
}
