using System;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public enum AudiogramCurveOperation
    {
        SetPoint,
        DeletePoint,
        ClearCurve,
        ClearAllCurves,
        ModifyCurve,
        ModifyDate,
        // names the vsm state store (509) uses
        RetrieveData,
        ReceivedData,
        TransferData,
        ConvertToInvisible,
        // operations the vsm data handler (180) sends once for both ears
        SetLegendText = 24576,
        SetAudiogramLevelOffset = 24577,
        // a click on the vsm audiogram graph (513) that asks for no change
        None = 24578,
        Changed = SetPoint,
        Remove = DeletePoint,
        // names the vsm audiogram data (521) uses
        Setpoint = SetPoint,
        Delete = DeletePoint,
        Clear = ClearCurve,
        ClearAll = ClearAllCurves,
        Replace = ModifyCurve,
        SetTimestamp = ModifyDate,
        // the name the vsm audiogram graph's context menu (513) uses
        DeleteCurve = ClearCurve,
        // Names the vsm simulators (525) use for deleting one or all curves
        DeleteSingleCurve = ClearCurve,
        DeleteAllCurves = ClearAllCurves
    }

    public delegate void AudiogramCurveChangedEventHandler(object sender, AudiogramCurveChangedEventArgs e);

    public class AudiogramCurveChangedEventArgs : EventArgs
    {
        private readonly ITonePoint point;
        private readonly AudiogramCurveOperation whatHappened;

        public AudiogramCurveChangedEventArgs(ITonePoint point, AudiogramCurveOperation whatHappened)
        {
            this.point = point;
            this.whatHappened = whatHappened;
        }

        public ITonePoint Point
        {
            get { return (point); }
        }

        public AudiogramCurveOperation WhatHappened
        {
            get { return (whatHappened); }
        }
    }

    public class AudiogramCurveSetChangedEventArgs : AudiogramCurveChangedEventArgs
    {
        private readonly AudiogramCurveType audiogramCurveType;

        public AudiogramCurveSetChangedEventArgs(AudiogramCurveType audiogramCurveType, ITonePoint point,
            AudiogramCurveOperation whatHappened)
            : base(point, whatHappened)
        {
            this.audiogramCurveType = audiogramCurveType;
        }

        public AudiogramCurveType AudiogramCurveType
        {
            get { return audiogramCurveType; }
        }
    }
}
