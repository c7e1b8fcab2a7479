/*
 * Holds the notification objects sent through the notification engine and the undo/redo commands
 * that change an AudioMeasurement. Query notifications store whatever their Response overrides
 * receive, and callers read it back through properties once the engine has executed them. Commands
 * derive from CommandNotificationBase, which targets only the audiogram data type and
 * MeasurementBase.ModuleId. AudioCommandNotificationBase checks the array and hands its first
 * element to the typed Invoke. Refresh commands replace the Tone and Speech parts, and
 * UpdateEraSettingsCommand shifts air-conduction thresholds and then runs the transducer update in
 * its base class.
 */
using System;
using System.Diagnostics;

using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

using IxbeVel.MeasurementMetaData.Interface;

using BriteMex.Plugin.Aud.Data.Configuration;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;

using NorsaVel.NoahDataTypeCodes;


namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Notification class for getting whether data of a data type is available
    /// </summary>
    [DebuggerStepThrough]
    sealed internal class MyGetActionListNotification : GetActionListNotification
    {
        internal MyGetActionListNotification(DataType dataType)
            : base(dataType) { }

        /// <summary>
        /// Stores the list the responder supplies; ActionList stays null until this is called.
        /// </summary>
        public override void Response(IAction[] actionList)
        {
            this.actionList = actionList;
        }

        public IAction[] ActionList
        {
            get { return actionList; }
        }

        IAction[] actionList = null;
    }

    /// <summary>
    /// Inherits BeginEditingNotification, added Response method for use 
    /// when sent using the NotificationEngine
    /// </summary>
    sealed internal class MyBeginEditingNotification : BeginEditingNotification
    {
        internal MyBeginEditingNotification(ActionData actionData, ICloneable measurementData, bool enableUndo)
            : base(actionData, measurementData)
        {
            // The base type exposes the inverse flag, so enableUndo is negated here.
            this.InhibitUndo = !enableUndo;
        }

        /// <summary>
        /// Accepted keeps the bool default false until a response arrives.
        /// </summary>
        public override void Response(bool accepted)
        {
            this.accepted = accepted;
        }

        public bool Accepted { get { return accepted; } }

        private bool accepted;
    }

    #region UndoNotifications
    /// <summary>
    /// Base class for undo/redo command notifications
    /// </summary>
    abstract internal class CommandNotificationBase : ICommandNotification
    {
        /// <summary>
        /// Base class constructor
        /// </summary>
        /// <param name="commandName">Should be a description of the action,
        /// suitable for displaying in an "undo"/"redo" menu item.</param>
        protected CommandNotificationBase(string commandName)
        {
            // A null name is rejected because ToString returns it unchanged as the command's
            // display text.
            if (commandName == null)
                throw new ArgumentNullException("commandName");

            this.commandName = commandName;
        }

        public override string ToString()
        {
            return commandName;
        }

        #region ICommandNotification & INotification Members

        public abstract void Invoke(ICloneable[] measurementData);

        public DataType[] GetDataTypeList()
        {
            // Always a one-element list holding audiogram data type code 1, so every command
            // applies only to audiogram data.
            return new DataType[] { (DataType)MeasurementBase.AudiogramDataTypeCode };
        }

        public int DestinationModuleId { get { return MeasurementBase.ModuleId; } }

        #endregion

        readonly string commandName;
    }

    /// <summary>
    /// Notification for refresh on tone thresholds from audiotrail
    /// </summary>
    internal abstract class RefreshToneAudiogramCommand : AudioCommandNotificationBase
    {
        /// <summary>
        /// newMeasurement supplies the values that Invoke writes into the measurement passed in
        /// later.
        /// </summary>
        internal RefreshToneAudiogramCommand(AudioMeasurement newMeasurement,
            string description)
            : base(description)
        {
            this.newMeasurement = newMeasurement;
        }

        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Only the Tone part is replaced; Speech and the rest of the target are left as they
            // were.
            audioMeasurement.Tone = this.newMeasurement.Tone;
        }

        protected internal readonly AudioMeasurement newMeasurement;
    }

    /// <summary>
    /// Notification for refresh on audiogram from audiotrial
    /// </summary>
    sealed internal class RefreshAudiogramCommand : RefreshToneAudiogramCommand
    {
        internal RefreshAudiogramCommand(AudioMeasurement newMeasurement)
            : base(newMeasurement, ResourceStrings.RefreshAudiogram) { }

        /// <summary>
        /// Sets Speech first and then lets the base replace Tone, so both parts come from
        /// newMeasurement.
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            audioMeasurement.Speech = this.newMeasurement.Speech;

            base.Invoke(audioMeasurement);
        }
    }

    /// <summary>
    /// Notification for change of ERA conversion table
    /// </summary>
    sealed internal class UpdateEraSettingsCommand : UpdateACTransducerCommand
    {
        /// <summary>
        /// Sentinel for an undefined threshold: values equal to it are not shifted, and Intensity2
        /// on air curves is reset to it.
        /// </summary>
        private const short UndefinedThreshold = -32767;

        // new settings

        private ERAConversionTable newTable;
        private ERAConversionTable deltaTable;
        private ERAType newEraType;
        private ERAConversionSelection newConversionSelection;


        /// <summary>
        /// The base is built with TM.EarReferenceAccepted, so base.Invoke always runs the tone
        /// branch of the transducer update.
        /// </summary>
        internal UpdateEraSettingsCommand(ERAConversionTable newTable,
            ERAConversionTable deltaTable,
            ERAType newEraType,
            ERAConversionSelection newConversionSelection,
            IConfiguration configuration)
            : base(TM.EarReferenceAccepted,  configuration)
        {
            this.newTable = newTable;
            this.deltaTable= deltaTable;
            this.newEraType = newEraType;
            this.newConversionSelection = newConversionSelection;
        }

        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The conversion table is applied before base.Invoke, so thresholds are shifted while
            // each curve still has its old signal outputs.
            UpdateEraSettingsCommand.UpdateMeasurementForNewConversionTable(audioMeasurement, this.newTable, this.deltaTable, this.newEraType, this.newConversionSelection);

            base.Invoke(audioMeasurement);
        }

        private static void UpdateMeasurementForNewConversionTable(
            AudioMeasurement audioMeasurement,
            ERAConversionTable newTable,
            ERAConversionTable deltaTable,
            ERAType newEraType,
            ERAConversionSelection newConversionSelection)
        {
            audioMeasurement.Tone.ERAConversionSelection = newConversionSelection;
            audioMeasurement.Tone.EraConversionTable = newTable;
            audioMeasurement.Tone.EraType = newEraType;

            // Only curves whose stimulus output is air conduction change; the stimulus output is
            // SignalOutput1 for the left channel and SignalOutput2 otherwise.
            foreach (ToneAudiogramData data in audioMeasurement.Tone.Audiograms.Values)
            {
                if (MeasCondHelper.IsAir((MeasCondHelper.GetStimulusChannel(data.MeasCond) == Channel.Left) ? data.MeasCond.SignalOutput1.Value : data.MeasCond.SignalOutput2.Value))
                {
                    foreach (int frequency in data.Curve.Keys)
                    {
                        // Frequencies missing from deltaTable keep Intensity1 unchanged.
                        if (deltaTable.ContainsKey(frequency))
                        {
                            if (data.Curve[frequency].Intensity1 != UndefinedThreshold)
                            {
                                // Adds the delta to the stored level, for example 40 plus a delta
                                // of 5 gives 45; a null Intensity1 stays null.
                                data.Curve[frequency].Intensity1 = (short?)(data.Curve[frequency].Intensity1 + (short)deltaTable[frequency]);
                            }
                        }
                        // Runs for every frequency of an air curve, including those missing from
                        // deltaTable.
                        data.Curve[frequency].Intensity2 = UndefinedThreshold;
                    }
                }
            }

        }
    }

    /// <summary>
    /// If SignalOutput no longer works with selected ccnfiguration transducer, it will be changed
    /// if possible
    /// </summary>
    internal class UpdateACTransducerCommand : AudioCommandNotificationBase
    {
        /// <summary>
        /// Every instance uses the EraConversionChanged text, including UpdateEraSettingsCommand,
        /// whose ToString therefore returns it.
        /// </summary>
        internal UpdateACTransducerCommand(TM testModality, IConfiguration configuration)
            : base(ResourceStrings.EraConversionChanged)
        {
            this.configuration = configuration;
            this.testModality = testModality;
        }

        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            this.ApplyTransducerUpdate(this.testModality, audioMeasurement, this.configuration);
        }

        /// <summary>
        /// This will change incorrect transducers in addition to transducers that
        /// do not correspond to the configured settings.
        /// </summary>
        /// <param name="testModality"></param>
        /// <param name="audioMeasurement"></param>
        private void ApplyTransducerUpdate(TM testModality, AudioMeasurement audioMeasurement, IConfiguration configuration)
        {
            // Only EarReferenceAccepted and SpeechLevelAccepted change anything; any other
            // modality leaves the measurement untouched.
            if (testModality == TM.EarReferenceAccepted)
            {
                foreach (ToneAudiogramData data in audioMeasurement.Tone.Audiograms.Values)
                {
                    // The stimulus channel decides which output is checked for air conduction.
                    TSignalOutput signalOutput = (MeasCondHelper.GetStimulusChannel(data.MeasCond) == Channel.Left) ? data.MeasCond.SignalOutput1.Value : data.MeasCond.SignalOutput2.Value;

                    if (MeasCondHelper.IsAir(signalOutput))
                    {
                        // Both outputs get the configured transducer on their own current side, so
                        // the side of each output is kept.
                        data.MeasCond.SignalOutput1 = MeasCondHelper.GetACTransducer(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer, MeasCondHelper.GetSide(data.MeasCond.SignalOutput1.Value));
                        data.MeasCond.SignalOutput2 = MeasCondHelper.GetACTransducer(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer, MeasCondHelper.GetSide(data.MeasCond.SignalOutput2.Value));
                        // Applied after the configured transducer has been set, so it also
                        // corrects a transducer that configuration just produced.
                        CorrectAcTransducers(data.MeasCond);

                        // for ERA if manual entry is in dB ERA use ERA transducer type.
                        if(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer == TransducerSelection.EarReference && configuration.GeneralMeasurementSettings.ManualEntryType == ManualEntryType.dBERA)
                        {
                            // Both transducer types get the same value.
                            data.MeasCond.TransType1 = data.MeasCond.TransType2 = MeasCondHelper.GetERATransType(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.ERATransducer);
                        }
                        else
                        {
                            data.MeasCond.TransType1 = data.MeasCond.TransType2 = MeasCondHelper.GetACTransType(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer);
                        }
                    }
                }
            }
            else if (testModality == TM.SpeechLevelAccepted)
            {
                foreach (SpeechMeasurement data in audioMeasurement.Speech.SpeechMeasurements)
                {
                    // Speech measurements with no curve points are skipped.
                    if (data.Curve.Count > 0)
                    {
                        if (MeasCondHelper.IsAir(MeasCondHelper.GetStimulusOutput(data.MeasCond)))
                        {
                            data.MeasCond.SignalOutput1 = MeasCondHelper.GetACTransducer(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer, MeasCondHelper.GetSide(data.MeasCond.SignalOutput1.Value));
                            data.MeasCond.SignalOutput2 = MeasCondHelper.GetACTransducer(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer, MeasCondHelper.GetSide(data.MeasCond.SignalOutput2.Value));
                            CorrectAcTransducers(data.MeasCond);
                            // Speech always uses the AC transducer type here; the dB ERA choice
                            // applies only to tone curves.
                            data.MeasCond.TransType1 = data.MeasCond.TransType2 = MeasCondHelper.GetACTransType(configuration.GeneralMeasurementSettings.MeasurementSelection.StimulusChannel.MEACTransducer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Correct faulty transducers
        /// </summary>
        /// <param name="measCond"></param>
        private static void CorrectAcTransducers(MeasCond measCond)
        {
            // corrects any faulty transducers in the list. 
            if (measCond.SignalOutput1.Value == TSignalOutput.TDH58)
            {
                // None of the replacement values are tested by a later check, so the order of
                // these checks does not change the result.
                measCond.SignalOutput1 = TSignalOutput.TDH39;
            }
            if (measCond.SignalOutput1.Value == TSignalOutput.TDH50)
            {
                measCond.SignalOutput1 = TSignalOutput.TDH49;
            }
            if (measCond.SignalOutput1.Value == TSignalOutput.TDH51)
            {
                measCond.SignalOutput1 = TSignalOutput.TDH49P;
            }

            if (measCond.SignalOutput2.Value == TSignalOutput.TDH58)
            {
                measCond.SignalOutput2 = TSignalOutput.TDH39;
            }
            if (measCond.SignalOutput2.Value == TSignalOutput.TDH50)
            {
                measCond.SignalOutput2 = TSignalOutput.TDH49;
            }
            if (measCond.SignalOutput2.Value == TSignalOutput.TDH51)
            {
                measCond.SignalOutput2 = TSignalOutput.TDH49P;
            }
        }

        private IConfiguration configuration;
        private TM testModality;
    }

    /// <summary>
    /// Notification class for fetching action info
    /// </summary>
    sealed internal class MyGetActionInfoNotification : GetActionInfoNotification
    {
        internal MyGetActionInfoNotification(ActionData actionData) : base(actionData) { }

        /// <summary>
        /// The response reports availability and editability, which are stored inverted as in-use
        /// and write-protected.
        /// </summary>
        public override void Response(bool dataTypeAvailable, bool sessionEditable)
        {
            this._actionInUse = !dataTypeAvailable;
            this._actionWriteProtected = !sessionEditable;
        }

        public override void Response(ActionVerificationStatus status)
        {
            this._status = status;
        }

        internal bool ActionInUse { get { return this._actionInUse; } }
        internal bool ActionWriteProtected { get { return this._actionWriteProtected; } }
        internal ActionVerificationStatus Status { get { return this._status; } }

        private ActionVerificationStatus _status;
        /// <summary>
        /// Both flags start true, so an action info query that gets no response reads as in use and
        /// write-protected, and MeasurementBase.Editable then reports false.
        /// </summary>
        private bool _actionInUse = true;
        private bool _actionWriteProtected = true;
    }
    #endregion
}
