/*
 * Supplies a transducer table covering every value of the Transducers enum, built freshly on each
 * read. Speakers, inserts, headphones and bone transducers map to fixed types and names, with both
 * members of each pair getting identical entry contents. Any member the switch does not name keeps
 * the Normal type and the Unknown name and prefix.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data
{
    internal class GetTransducerInfoCommandDemo : IGetTransducerInfoCommand
    {
        public Dictionary<Transducers, TransducerInfo> TransducerInfo
        {
            get
            {
                // Callers get a new dictionary and new TransducerInfo objects each time, so
                // changes they make do not carry into the next read.
                var dict = new Dictionary<Transducers, TransducerInfo>();
                foreach(Transducers t in Enum.GetValues(typeof(Transducers))){
                    // These are fallback values for members the switch does not name; every
                    // matched case clears the prefix to an empty string.
                    var transType = TTransType.Normal;
                    var transPrefix = "Unknown";
                    var transName = "Unknown";
                    switch (t)
                    {
                        case Transducers.Speaker_1:
                        case Transducers.Speaker_2:
                            transType = TTransType.HDA200;
                            transName = "HDA200";
                            transPrefix = "";
                            break;
                        // Insert_1 is the entry DemoFrequencyCalculator reads for both channels
                        // when an insert output is selected.
                        case Transducers.Insert_1:
                        case Transducers.Insert_2:
                            transType = TTransType.Inserts3A;
                            transName = "Inserts 3A";
                            transPrefix = "";
                            break;
                        // Example: Headphone_2 falls into this case and yields type TDH39 with
                        // name TDH39 and an empty prefix, the same contents as Headphone_1.
                        case Transducers.Headphone_1:
                        case Transducers.Headphone_2:
                            transType = TTransType.TDH39;
                            transName = "TDH39";
                            transPrefix = "";
                            break;
                        case Transducers.BoneTransducer_1:
                        case Transducers.BoneTransducer_2:
                            transType = TTransType.B71;
                            transName = "B71";
                            transPrefix = "";
                            break;
                    }
                    // Every transducer gets status Ok and a range of 125 to 20000 Hz;
                    // DemoFrequencyCalculator reads these bounds for inserts. The time stamp is
                    // taken at each read, so it changes between calls.
                    // Indexer, not Add: several member names share one value.
                    dict[t] = (new BriteMex.Plugin.Aud.TransducerInfo(transType,
                                                                       transPrefix,
                                                                       transName,
                                                                       TransducerStatus.Ok,
                                                                       125,
                                                                       20000,
                                                                       System.DateTime.Now,
                                                                       false,
                                                                       "1977",
                                                                       "demouser",
                                                                       0,
                                                                       1,
                                                                       1,
                                                                       0
                                                                       ));
                }
                // Every enum value gets an entry, so a lookup by any Transducers member succeeds.
                return dict;
            }
        }

}
}
