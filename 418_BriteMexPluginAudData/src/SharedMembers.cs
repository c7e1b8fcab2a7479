namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// State of the Itera/Xeta audiometer as its replies report it, written by the token handlers
    /// and read by the commands that asked for it.
    /// </summary>
    internal class SharedMembers
    {
        internal Brands brand;
        internal string brandStr;
        internal string version;
        internal Version minimumVersion;
        internal Version diskVersion;
        internal int serialNo;
        internal DateTime lastCalibration;

        internal AudiometerTestMode testId;
        internal MeasurementState measurementState;
        internal MeasurementState measurementPlayState;
        internal short totalWordCount;
        internal bool channel1On;
        internal bool channel2On;
        internal bool channel1Reverse;
        internal bool channel2Reverse;

        internal Transducer ACTransducer;
        internal Transducer SPTransducer;
        internal Transducer FFTransducer;
        internal Transducer BCTransducer;
        internal Dictionary<Transducers, TransducerInfo> transducerInfo = new Dictionary<Transducers, TransducerInfo>();

        internal string clientID;
        internal string lastName;
        internal string firstName;
        internal int recordNumber;
        internal List<string> testedClients;
    }
}
