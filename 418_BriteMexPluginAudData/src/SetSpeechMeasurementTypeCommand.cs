/*
 * Sends nothing; instead it reads and updates the speech measurement fields of the MeasCond it was
 * built with. The getter copies the current values out. The setter merges only the non-null fields
 * back in and then raises MeasurementSettingsChanged.
 */
using System;
using System.Linq;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    class SetSpeechMeasurementTypeCommand : IteraCommand, ISetSpeechMeasurementTypeCommand
    {
        internal SharedMembers sharedMembers;
        internal MeasCond measCond;
        internal TonePoint tonePoint;
        internal SpeechPoint speechPoint;
        internal InterCom interCom;

        internal SetSpeechMeasurementTypeCommand(
            SharedMembers sharedMembers,
            MeasCond measCond,
            TonePoint tonePoint,
            SpeechPoint speechPoint,
            InterCom interCom)
        {
            this.sharedMembers = sharedMembers;
            this.measCond = measCond;
            this.tonePoint = tonePoint;
            this.speechPoint = speechPoint;
            this.interCom = interCom;
        }

        #region IDeviceCommand Members

        public override byte[] GetCommand()
        {           
            return null;
        }

        /// <summary>
        /// Raised by the setter after every assignment, even when every field in the value was null
        /// and nothing changed.
        /// </summary>
        internal event EventHandler<EventArgs> MeasurementSettingsChanged;

        public SpeechTypeMeasurementSettings SpeechTypeMeasurementSettings
        {
            get
            {
                // Each nullable field is unwrapped with Value, which throws
                // InvalidOperationException if it is unset. Type, SNR, SNR mode and Condition1
                // must therefore hold values before this is read. Only Condition1 is reported.
                return new SpeechTypeMeasurementSettings(measCond.SpeechMeasurementType.Value,
                    measCond.SpeechMeasurementSNRinDB.Value,
                    measCond.SpeechMeasurementSnrMode.Value,
                    measCond.Condition1.Value,
                    measCond.Index,
                    measCond.SpeechStimulusSourceSelection);
            }
            set
            {
                if (value.SpeechMeasurementType != null)
                {
                    measCond.SpeechMeasurementType = value.SpeechMeasurementType;                    
                    // The threshold type is derived from the new measurement type, which keeps the
                    // two fields in step.
                    measCond.SpeechThresType = MeasCondHelper.TSpeechThresholdTypeFromSpeechMeasurementType(measCond.SpeechMeasurementType.Value);

                }

                if (value.SpeechMeasurementSNRinDB != null)
                {
                    measCond.SpeechMeasurementSNRinDB = (short)value.SpeechMeasurementSNRinDB;
                }
                if (value.SpeechMeasurementSnrMode != null)
                {
                    measCond.SpeechMeasurementSnrMode = (SnrMode)value.SpeechMeasurementSnrMode;
                }
                if (value.Condition != null)
                {
                    // Both conditions receive the same value, while the getter reports Condition1
                    // only.
                    measCond.Condition1 = measCond.Condition2 = value.Condition;
                }
                if (value.Index != null)
                {
                    measCond.Index = (int)value.Index;
                }
                if (value.SpeechStimulusSourceSelection != null)
                {
                    measCond.SpeechStimulusSourceSelection = value.SpeechStimulusSourceSelection;
                }
                if (MeasurementSettingsChanged != null)
                {
                    MeasurementSettingsChanged(this, new EventArgs());
                }
            }
        }

        #endregion
    }
}
