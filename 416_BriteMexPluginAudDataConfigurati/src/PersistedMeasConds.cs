/*
 * Keeps an ordered list of persisted measurement conditions, each identified by a SpeechRowId, and
 * raises OptionsChanged after each edit. The event carries the notification id given at
 * construction. Add assigns the next free id. Remove, AssignStimulus and AssignTransducer edit
 * rows in place. MoveUp and MoveDown reorder a row only when the caller's row ids match the
 * current order. GetIndex maps an id back to its position. Static helpers build the ten default
 * speech rows and copy the speech-related subset of a MeasCond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType;
using TSignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput;
using TSpeechThresholdType = BriteMex.Data.Audiogram.AudCommon.TSpeechThresholdType;
using TSignalType = BriteMex.Data.Audiogram.AudCommon.TSignalType;
using THICondition = BriteMex.Data.Audiogram.AudCommon.THICondition;
using System.Diagnostics.CodeAnalysis;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class PersistedMeasConds : ICloneable
    {
        /// <summary>
        /// Chains to the id-taking constructor with AudNotificationID.Unspecified; CloneTyped goes
        /// through here and then overwrites the id in its object initializer.
        /// </summary>
        public PersistedMeasConds() : this(AudNotificationID.Unspecified)
        {
        }

        /// <summary>
        /// Rows in display order; list position is what the index-based methods below use, while
        /// SpeechRowId is the stable identity.
        /// </summary>
        private VarList<PersistedMeasCond> _measConds = new VarList<PersistedMeasCond>();
        /// <summary>
        /// Sent as the payload of every OptionsChanged event, so listeners can tell which persisted
        /// set changed.
        /// </summary>
        private AudNotificationID _notificationId;

        public PersistedMeasConds(AudNotificationID notificationId)
        {
            _notificationId = notificationId;
        }

        /// <summary>
        /// Sent when the persisted measurement conditions change.
        /// </summary>
        public event EventHandler OptionsChanged;

        #region Serialized Properties
        /// <seealso cref="T:BriteMex.Plugin.Aud.Data.Configuration.PersistedMeasCond"/>
        /// <seealso cref="PersistedMeasCond.MeasCond"/>
        public VarList<PersistedMeasCond> MeasConds
        {
            get { return _measConds; }
            // Replacing the whole list raises no OptionsChanged; CloneTyped and Initialize assign
            // through this setter.
            set { _measConds = value; }
        }
        #endregion

        #region Functions

        private void Notify()
        {
            // With no subscribers the event field is null, so raising it unchecked would throw.
            if (OptionsChanged != null)
            { 
                var arg = new EventArgs<AudNotificationID>(_notificationId); 
                OptionsChanged(this, arg);
            }
        }

        private int GetNextPersistedMeasCondId()
        {
            // Max over an empty sequence of int throws, so the empty case needs its own starting
            // value of 300.
            if (!MeasConds.Any())
            {
                return 300;
            }
            // Ids grow from the current maximum, not the count: with the default rows 1 to 10 the
            // next Add gets 11, and after removing row 5 it is still 11. A removed id is reused
            // only if it was the highest one.
            var max = MeasConds.Max(pmc => pmc.SpeechRowId);
            return max + 1;
        }

        /// <summary>
        /// The new row gets a fresh id first and then takes its other fields from mc via
        /// SetFromMeasCond. It is appended at the end of the list, and listeners are notified.
        /// </summary>
        public void Add(IMeasCond mc)
        {
            PersistedMeasCond newPersistedMeasCond = new PersistedMeasCond() { SpeechRowId = GetNextPersistedMeasCondId() };
            newPersistedMeasCond.SetFromMeasCond(mc);
            MeasConds.Add(newPersistedMeasCond);
            Notify();
        }

        public void Remove(int speechRowId)
        {
            // Removes every row with that id; OptionsChanged fires even when no row matched.
            MeasConds.RemoveAll(pmc => pmc.SpeechRowId == speechRowId);
            Notify();
        }

        /// <summary>
        /// Copies only the stimulus-related fields from mc onto the row at that list position;
        /// transducer, speech-threshold and other fields stay as they were.
        /// </summary>
        public void AssignStimulus(int persistedMeasCondIndex, IMeasCond mc)
        {
            // An index at or past the end is ignored silently, and no event is raised.
            if (persistedMeasCondIndex >= MeasConds.Count)
            {
                return;
            }

            PersistedMeasCond pmc = MeasConds[persistedMeasCondIndex];
            pmc.FileSelection = mc.FileSelection;
            pmc.WordListName = mc.WordListName;
            pmc.SoundSourceSelection = mc.SoundSourceSelection;
            pmc.SignalType1 = mc.SignalType1;
            pmc.SignalType2 = mc.SignalType2;
            pmc.InputChannelNo1 = mc.InputChannelNo1;
            pmc.InputChannelNo2 = mc.InputChannelNo2;
            pmc.SpeechStimulusSourceSelection = mc.SpeechStimulusSourceSelection;
            Notify();
        }

        /// <summary>
        /// Counterpart of AssignStimulus for the transducer, signal-output and speaker fields, with
        /// the same bounds rule.
        /// </summary>
        public void AssignTransducer(int persistedMeasCondIndex, IMeasCond mc)
        {
            if (persistedMeasCondIndex >= MeasConds.Count)
            {
                return;
            }

            PersistedMeasCond pmc = MeasConds[persistedMeasCondIndex];
            pmc.TransType1 = mc.TransType1;
            pmc.TransType2 = mc.TransType2;
            pmc.TransDescr = mc.TransDescr;
            pmc.SignalOutput1 = mc.SignalOutput1;
            pmc.SignalOutput2 = mc.SignalOutput2;
            pmc.UseMultiSpeaker = mc.UseMultiSpeaker;
            pmc.MultiSpeakerSaveAs = mc.MultiSpeakerSaveAs;
            pmc.SpeakerSelection1 = mc.SpeakerSelection1;
            pmc.SpeakerSelection2 = mc.SpeakerSelection2;
            pmc.SpeakerSelectionTalkOver = mc.SpeakerSelectionTalkOver;
            Notify();
        }

        /// <summary>
        /// Moves the row at that position one place toward the front by removing it and reinserting
        /// it one slot earlier. Index 0 is left alone.
        /// </summary>
        public void MoveUp(int persistedMeasCondIndex, List<int> idsFromGui)
        {
            if (persistedMeasCondIndex <= 0)
            {
                return;
            }

            // The GUI's view of the row ids must match the model before reordering, so a stale
            // selection index cannot move the wrong row.
            if (!AllowMove(idsFromGui))
            {
                return;
            }

            PersistedMeasCond m = MeasConds[persistedMeasCondIndex];
            MeasConds.RemoveAt(persistedMeasCondIndex);
            MeasConds.Insert(persistedMeasCondIndex - 1, m);
            Notify();
        }

        /// <summary>
        /// Mirror of MoveUp: the last row, at Count - 1, cannot move down, and otherwise the row is
        /// reinserted one slot later.
        /// </summary>
        public void MoveDown(int persistedMeasCondIndex, List<int> idsFromGui)
        {
            if (persistedMeasCondIndex >= MeasConds.Count - 1)
            {
                return;
            }

            if (!AllowMove(idsFromGui))
            {
                return;
            }

            PersistedMeasCond m = MeasConds[persistedMeasCondIndex];
            MeasConds.RemoveAt(persistedMeasCondIndex);
            MeasConds.Insert(persistedMeasCondIndex + 1, m);
            Notify();
        }

        /// <summary>
        /// Returns true only when LinqUtil.AreEqual reports the model's SpeechRowIds and the first
        /// Count GUI ids as equal. A null id list is reported by throwing rather than by returning
        /// false.
        /// </summary>
        private bool AllowMove(List<int> idsFromGui)
        {
            if (idsFromGui == null)
            {
                throw new NullReferenceException("idsFromGui is null");
            }

            // Notice that we only check the first MeasConds.Count items of the GUI list.
            // This is because the GUI sometimes report more rows than there actually are in the
            // List, since the GUI appears to be half-delayed behind the actual model. eg. I
            // suspect the GUI will not be updated until when a user clicks on another tab or moves
            // the mouse over the list. Not exactly sure, but something like that. So GUI can report here:
            //      300, 300, 300
            // while the list can be:
            //      300
            // I haven't seen any negative consequence of this yet, but be alert in case the "extra"
            // items ever causes an issue.
            IEnumerable<int> idsFromGuiPruned = idsFromGui.Take(MeasConds.Count);

            return LinqUtil.AreEqual(MeasConds.Select(pmc => pmc.SpeechRowId), idsFromGuiPruned);
        }

        /// <summary>
        /// Pairs each row with its position and keeps the positions whose SpeechRowId matches, then
        /// returns the first. For ids [300, 301, 302], GetIndex(301) returns 1. An id not in the
        /// list throws ArgumentException.
        /// </summary>
        public int GetIndex(int persistedMeasCondId)
        {
            var selectedIndex = MeasConds.ToArray().Select((pmc, index) => new { SpeechRowId = pmc.SpeechRowId, Index = index }).
                Where(indexAndId => indexAndId.SpeechRowId == persistedMeasCondId).Select(indexAndId2 => indexAndId2.Index).ToList();
            if (!selectedIndex.Any())
            {
                throw new ArgumentException("I could not find this Id: " + persistedMeasCondId);
            }
            return selectedIndex.First();
        }
        #endregion

        #region Default data
        /// <summary>
        /// Builds a new instance with the same notification id and the list passed through
        /// VarList.Clone. OptionsChanged handlers are not carried over, so the copy starts with no
        /// subscribers.
        /// </summary>
        public PersistedMeasConds CloneTyped()
        {
            return new PersistedMeasConds
            {
                MeasConds = MeasConds.Clone() as VarList<PersistedMeasCond>, 
                _notificationId = _notificationId
            };
        }

        public object Clone()
        {
            return CloneTyped();
        }

        /// <summary>
        /// Replaces only the rows, taken from initialObject's list via Clone. The notification id
        /// and subscribers stay, and no OptionsChanged is raised.
        /// </summary>
        public void Initialize(PersistedMeasConds initialObject)
        {
            MeasConds = initialObject.MeasConds.Clone() as VarList<PersistedMeasCond>;
        }

        /// <summary>
        /// Template shared by every default speech row. Callers fill in SpeechRowId,
        /// SpeechThresType, SpeechMeasurementType and both signal outputs.
        /// </summary>
        private static PersistedMeasCond GetBasicSpeech()
        {
            return new PersistedMeasCond
            {
                TestMode = AudiometerTestMode.Speech, // 2
                SignalType1 = TSignalType.SpeechMic, // 1025
                SignalType2 = TSignalType.SpeechNoise, // 5
                Condition1 = THICondition.THICBinarschwelle, // 2
                Condition2 = THICondition.THICBinarschwelle, // 2

                SoundSourceSelection = SoundSource.None, // 0
                SpeechMeasurementSnrMode = SnrMode.Off, // 0
                SpeechMeasurementSNRinDB = 0, // 0
                UseMultiSpeaker = false,
                MultiSpeakerSaveAs = EarStates.BothEars, // 2
                SpeakerSelection1 = SpeakerSelection.Speaker1, // 1
                SpeakerSelection2 = SpeakerSelection.Speaker2, // 2
                SpeakerSelectionTalkOver = SpeakerSelection.Speaker3, // 3
                SpeechStimulusSourceSelection = SpeechStimulusSource.Default, // 0
                InputChannelNo1 = 1, // 1
                InputChannelNo2 = 1, // 1
                ContPlayback = false,
                Index = -1,
                PresentType1 = TPresentType.Continuous, // 2
                PresentType2 = TPresentType.Off, // 0
                AUXParmDescr = "",
                FileSelection = "",
                WordListName = "",

                HIDescr = "",
                TransDescr = "",
            };
        }

        /// <summary>
        /// Builds ten rows with ids 1 to 10, tagged for notification as
        /// SpeechTM_PersistedMeasConds. Rows come in five pairs with the same threshold and
        /// measurement type. Within each pair the two rows differ only in that SignalOutput1 and
        /// SignalOutput2 swap between Telephone and InsertEar.
        /// </summary>
        public static PersistedMeasConds GetDefaultSpeechTests()
        {
            var ret = new PersistedMeasConds(AudNotificationID.SpeechTM_PersistedMeasConds);

            PersistedMeasCond pmc1 = GetBasicSpeech();
            pmc1.SpeechRowId = 1;
            pmc1.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinaural; // 3
            pmc1.SpeechMeasurementType = SpeechMeasurementType.Word; // 0	
            pmc1.SignalOutput1 = TSignalOutput.Telephone; // 3
            pmc1.SignalOutput2 = TSignalOutput.InsertEar; // 2
            ret.MeasConds.Add(pmc1);

            PersistedMeasCond pmc2 = GetBasicSpeech();
            pmc2.SpeechRowId = 2;
            pmc2.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinaural; // 3
            pmc2.SpeechMeasurementType = SpeechMeasurementType.Word; // 0		
            pmc2.SignalOutput1 = TSignalOutput.InsertEar; // 2
            pmc2.SignalOutput2 = TSignalOutput.Telephone; // 3
            ret.MeasConds.Add(pmc2);

            PersistedMeasCond pmc3 = GetBasicSpeech();
            pmc3.SpeechRowId = 3;
            pmc3.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeSingleLeft; // 2
            pmc3.SpeechMeasurementType = SpeechMeasurementType.SpeechInNoise; // 1
            pmc3.SignalOutput1 = TSignalOutput.Telephone; // 3
            pmc3.SignalOutput2 = TSignalOutput.InsertEar; // 2
            ret.MeasConds.Add(pmc3);

            PersistedMeasCond pmc4 = GetBasicSpeech();
            pmc4.SpeechRowId = 4;
            pmc4.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeSingleLeft; // 2
            pmc4.SpeechMeasurementType = SpeechMeasurementType.SpeechInNoise; // 1
            pmc4.SignalOutput1 = TSignalOutput.InsertEar; // 2
            pmc4.SignalOutput2 = TSignalOutput.Telephone; // 3
            ret.MeasConds.Add(pmc4);

            PersistedMeasCond pmc5 = GetBasicSpeech();
            pmc5.SpeechRowId = 5;
            pmc5.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR; // 0
            pmc5.SpeechMeasurementType = SpeechMeasurementType.UluSentence; // 2
            pmc5.SignalOutput1 = TSignalOutput.Telephone; // 3
            pmc5.SignalOutput2 = TSignalOutput.InsertEar; // 2
            ret.MeasConds.Add(pmc5);

            PersistedMeasCond pmc6 = GetBasicSpeech();
            pmc6.SpeechRowId = 6;
            pmc6.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR; // 0
            pmc6.SpeechMeasurementType = SpeechMeasurementType.UluSentence; // 2
            pmc6.SignalOutput1 = TSignalOutput.InsertEar; // 2
            pmc6.SignalOutput2 = TSignalOutput.Telephone; // 3
            ret.MeasConds.Add(pmc6);

            PersistedMeasCond pmc7 = GetBasicSpeech();
            pmc7.SpeechRowId = 7;
            pmc7.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR; // 0
            pmc7.SpeechMeasurementType = SpeechMeasurementType.UluSentenceInNoise; // 3
            pmc7.SignalOutput1 = TSignalOutput.Telephone; // 3
            pmc7.SignalOutput2 = TSignalOutput.InsertEar; // 2
            ret.MeasConds.Add(pmc7);

            PersistedMeasCond pmc8 = GetBasicSpeech();
            pmc8.SpeechRowId = 8;
            pmc8.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR; // 0
            pmc8.SpeechMeasurementType = SpeechMeasurementType.UluSentenceInNoise; // 3
            pmc8.SignalOutput1 = TSignalOutput.InsertEar; // 2
            pmc8.SignalOutput2 = TSignalOutput.Telephone; // 3
            ret.MeasConds.Add(pmc8);

            PersistedMeasCond pmc9 = GetBasicSpeech();
            pmc9.SpeechRowId = 9;
            pmc9.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR;
            pmc9.SpeechMeasurementType = SpeechMeasurementType.UluPhrase;
            pmc9.SignalOutput1 = TSignalOutput.Telephone;
            pmc9.SignalOutput2 = TSignalOutput.InsertEar;
            ret.MeasConds.Add(pmc9);

            PersistedMeasCond pmc10 = GetBasicSpeech();
            pmc10.SpeechRowId = 10;
            pmc10.SpeechThresType = TSpeechThresholdType.SpeechThresholdTypeBinauralSNR;
            pmc10.SpeechMeasurementType = SpeechMeasurementType.UluPhrase;
            pmc10.SignalOutput1 = TSignalOutput.InsertEar;
            pmc10.SignalOutput2 = TSignalOutput.Telephone;
            ret.MeasConds.Add(pmc10);


            return ret;
        }
        #endregion

        #region Speech

        /// <summary>
        /// Copies only the speech, stimulus and transducer fields into a new MeasCond; other fields
        /// keep what MeasCond(initialize: false) sets.
        /// </summary>
        public static MeasCond GetApplySubsetForSpeech(MeasCond mc)
        {
            var ret = new MeasCond(initialize: false)
            {
                SpeechThresType = mc.SpeechThresType,
                SpeechMeasurementType = mc.SpeechMeasurementType,
                SpeechMeasurementSnrMode = mc.SpeechMeasurementSnrMode,
                SpeechMeasurementSNRinDB = mc.SpeechMeasurementSNRinDB,
                Condition1 = mc.Condition1,
                Condition2 = mc.Condition2,
                FileSelection = mc.FileSelection,
                WordListName = mc.WordListName,
                SoundSourceSelection = mc.SoundSourceSelection,
                SignalType1 = mc.SignalType1,
                SignalType2 = mc.SignalType2,
                InputChannelNo1 = mc.InputChannelNo1,
                InputChannelNo2 = mc.InputChannelNo2,
                SpeechStimulusSourceSelection = mc.SpeechStimulusSourceSelection,

                TransType1 = mc.TransType1,
                TransType2 = mc.TransType2,
                TransDescr = mc.TransDescr,
                UseMultiSpeaker = mc.UseMultiSpeaker,
                MultiSpeakerSaveAs = mc.MultiSpeakerSaveAs,
                SpeakerSelection1 = mc.SpeakerSelection1,
                SpeakerSelection2 = mc.SpeakerSelection2,
                SpeakerSelectionTalkOver = mc.SpeakerSelectionTalkOver,
            };

            // A stimulus signal type of StenPulsed or StenCont on either channel is replaced by
            // null. The returned subset therefore never carries those two types for speech.
            if (ret.SignalType1 == TSignalType.StenPulsed || ret.SignalType1 == TSignalType.StenCont)
            {
                ret.SignalType1 = null; // We do not support these for speech, as per WU-10570 req 1
            }
            if (ret.SignalType2 == TSignalType.StenPulsed || ret.SignalType2 == TSignalType.StenCont)
            {
                ret.SignalType2 = null;
            }

            return ret;
        }
        #endregion
    }
}
