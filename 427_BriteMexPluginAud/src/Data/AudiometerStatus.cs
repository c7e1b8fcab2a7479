/*
 * Event argument classes that carry measurement changes, VU levels, sound status and patient
 * responses from whatever raises them to their handlers. Each holds only readonly fields, set once
 * in its constructor and exposed through getters, so a handler cannot reassign what other handlers
 * of the same event receive. No constructor checks its arguments.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Every constructor assigns the measurement condition, test mode and modify type. Of the five
    /// point fields, only the one matching the chosen constructor is set, and the other four keep
    /// their default value.
    /// </summary>
    public class MeasurementDataChangedEventArgs : EventArgs
    {
        private readonly MeasCond measCond;
        private readonly TonePoint tonePoint;
        private readonly SpeechPoint speechPoint;
        private readonly SisiPoint sisiPoint;
        private readonly DLIPoint dliPoint;
        private readonly MldPoint mldPoint;
        private readonly AudiometerTestMode testId;
        private readonly DataModifyType dataModifyType;

        /// <summary>
        /// The overload is picked by the static type of the second argument. For example, a
        /// TonePoint argument fills tonePoint, and SpeechPoint, SisiPoint, DLIPoint and MldPoint
        /// then read their default. Nothing checks that testId matches the kind of point passed.
        /// </summary>
        public MeasurementDataChangedEventArgs(MeasCond measCond, TonePoint tonePoint, AudiometerTestMode testId, DataModifyType dataModifyType)
        {
            this.measCond = measCond;
            this.tonePoint = tonePoint;
            this.testId = testId;
            this.dataModifyType = dataModifyType;
        }

        public MeasurementDataChangedEventArgs(MeasCond measCond, SpeechPoint speechPoint, AudiometerTestMode testId, DataModifyType dataModifyType)
        {
            this.measCond = measCond;
            this.speechPoint = speechPoint;
            this.testId = testId;
            this.dataModifyType = dataModifyType;
        }

        public MeasurementDataChangedEventArgs(MeasCond measCond, SisiPoint sisiPoint, AudiometerTestMode testId, DataModifyType dataModifyType)
        {
            this.measCond = measCond;
            this.sisiPoint = sisiPoint;
            this.testId = testId;
            this.dataModifyType = dataModifyType;
        }

        public MeasurementDataChangedEventArgs(MeasCond measCond, DLIPoint dliPoint, AudiometerTestMode testId, DataModifyType dataModifyType)
        {
            this.measCond = measCond;
            this.dliPoint = dliPoint;
            this.testId = testId;
            this.dataModifyType = dataModifyType;
        }

        public MeasurementDataChangedEventArgs(MeasCond measCond, MldPoint mldPoint, AudiometerTestMode testId, DataModifyType dataModifyType)
        {
            this.measCond = measCond;
            this.mldPoint = mldPoint;
            this.testId = testId;
            this.dataModifyType = dataModifyType;
        }

        public MeasCond MeasCond
        {
            get { return measCond; }
        }

        public TonePoint TonePoint
        {
            get { return tonePoint; }
        }

        public SpeechPoint SpeechPoint
        {
            get { return speechPoint; }
        }

        public SisiPoint SisiPoint
        {
            get { return sisiPoint; }
        }

        public DLIPoint DLIPoint
        {
            get { return dliPoint; }
        }

        public MldPoint MldPoint
        {
            get { return mldPoint; }
        }

        public AudiometerTestMode TestId
        {
            get { return testId; }
        }

        public DataModifyType DataModifyType
        {
            get { return dataModifyType; }
        }
    }

    /// <summary>
    /// Holds three float levels, for channel 1, channel 2 and the microphone, passed through
    /// without scaling or range checks.
    /// </summary>
    public class VuDataEventArgs : EventArgs
    {
        private readonly float vuCh1;
        private readonly float vuCh2;
        private readonly float vuMic;

        public VuDataEventArgs(float vuCh1, float vuCh2, float vuMic)
        {
            this.vuCh1 = vuCh1;
            this.vuCh2 = vuCh2;
            this.vuMic = vuMic;
        }

        public float VuCh1
        {
            get { return vuCh1; }
        }

        public float VuCh2
        {
            get { return vuCh2; }
        }

        public float VuMic
        {
            get { return vuMic; }
        }
    }

    public class SoundStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Stores two SoundStatus values and an int timestamp exactly as given; the class attaches
        /// no unit or epoch to the timestamp.
        /// </summary>
        public SoundStatusEventArgs(SoundStatus soundStatus1, SoundStatus soundStatus2, int timeStamp)
        {
            this.soundStatus1 = soundStatus1;
            this.soundStatus2 = soundStatus2;
            this.timeStamp = timeStamp;
        }
        private readonly SoundStatus soundStatus1;
        private readonly SoundStatus soundStatus2;
        private readonly int timeStamp;

        public SoundStatus SoundStatus1 { get { return soundStatus1; } }
        public SoundStatus SoundStatus2 { get { return soundStatus2; } }
        public int TimeStamp { get { return timeStamp; } }

    }

    public class PatientResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Each side is nullable, so a null stays distinct from false. This class gives null no
        /// meaning of its own and leaves that to the code that raises and handles the event.
        /// </summary>
        private readonly bool? leftResponseOn;
        private readonly bool? rightResponseOn;
        private readonly int timeStamp;

        public PatientResponseEventArgs(bool? onLeft, bool? onRight, int timeStamp)
        {
            this.leftResponseOn = onLeft;
            this.rightResponseOn = onRight;
            this.timeStamp = timeStamp;
        }

        public bool? LeftResponseOn { get { return leftResponseOn; } }
        public bool? RightResponseOn { get { return rightResponseOn; } }
        public int TimeStamp { get { return timeStamp; } }
    }
}
