/*
 * Answers device questions for the demo plugin from fixed numbers and from a transducer table
 * built once in the constructor. The table has an entry for every named Transducers member, so
 * HasTransducerInfo returns true for each of them. A value outside the enum makes
 * GetTransducerInfo throw KeyNotFoundException. GetTransducerType answers from its own switch, not
 * from the table.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    public sealed class DemoTransducerInfoProvider : IHasDeviceInfo
    {
        private readonly Dictionary<Transducers, TransducerInfo> _transducerDict;

        public DemoTransducerInfoProvider()
        {
            _transducerDict = GetTransducerDict();
        }

        public TransducerInfo GetTransducerInfo(Transducers transducer)
        {
            return _transducerDict[transducer];
        }

        public bool HasTransducerInfo(Transducers transducer)
        {
            return _transducerDict.ContainsKey(transducer);
        }

        /// <summary>
        /// This is a fixed limit that does not depend on the transducers in the table.
        /// </summary>
        public int GetMaxNumberOfUncorrelatedNoiseChannels()
        {
            return 3;
        }

        /// <summary>
        /// The on and off minimums return the same constant, 65, and no unit is given here.
        /// </summary>
        public int GetMinPulseOnDuration()
        {
            return 65;
        }

        public int GetMinPulseOffDuration()
        {
            return 65;
        }

        public TTransType GetTransducerType(Transducers transducer)
        {
            // Speaker1 to Speaker5 map to Unknown. Any member not listed falls through to TDH39P,
            // so a newly added enum member is reported as TDH39P.
            switch (transducer)
            {
                case Transducers.Hda200Left:
                case Transducers.Hda200Right:
                    return TTransType.HDA300;
                case Transducers.InsertLeft:
                case Transducers.InsertRight:
                    return TTransType.EAR3A;
                case Transducers.Tdh39Left:
                case Transducers.Tdh39Right:
                    return TTransType.TDH39P;
                case Transducers.BoneLeft:
                case Transducers.BoneRight:
                    return TTransType.B71;
                case Transducers.Speaker1:
                case Transducers.Speaker2:
                case Transducers.Speaker3:
                case Transducers.Speaker4:
                case Transducers.Speaker5:
                    return TTransType.Unknown;
                default:
                    return TTransType.TDH39P;
            }
        }

        private Dictionary<Transducers, TransducerInfo> GetTransducerDict()
        {
            var transducerDict = new Dictionary<Transducers, TransducerInfo>();
            // Each pass starts from an Unknown type, serial and name, so members missing from the
            // switch below, the speakers among them, keep those three values. The four named pairs
            // get a type, a name and an empty serial.
            foreach (Transducers transducer in Enum.GetValues(typeof(Transducers)))
            {
                var transType = TTransType.Unknown;
                string serialNumber = "Unknown";
                string name = "Unknown";
                switch (transducer)
                {
                    case Transducers.Hda200Left:
                    case Transducers.Hda200Right:
                        transType = TTransType.HDA200;
                        name = "HDA200";
                        serialNumber = "";
                        break;
                    case Transducers.InsertLeft:
                    case Transducers.InsertRight:
                        transType = TTransType.EAR3A;
                        name = "Inserts 3A";
                        serialNumber = "";
                        break;
                    case Transducers.Tdh39Left:
                    case Transducers.Tdh39Right:
                        transType = TTransType.TDH39P;
                        name = "TDH39";
                        serialNumber = "";
                        break;
                    case Transducers.BoneLeft:
                    case Transducers.BoneRight:
                        transType = TTransType.B71;
                        name = "B71";
                        serialNumber = "";
                        break;
                }
                // Every entry shares the frequency range 125 to 20000, which matches minFreq and
                // maxFreq in the manual default settings; the calibration date is taken when the
                // provider is constructed.
                // Indexer, not Add: several member names share one value.
                transducerDict[transducer] = (new TransducerInfo(transType, serialNumber, name, TransducerStatus.Connected, 125, 20000, DateTime.Now, false, "1977", "demouser", 0, 1, 1, 0));
            }
            // The constructor keeps this table in a readonly field, and no later code in the class
            // adds or removes entries.
            return transducerDict;
        }
    }
}
