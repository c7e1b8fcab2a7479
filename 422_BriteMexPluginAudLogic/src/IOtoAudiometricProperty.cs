/*
 * Holds the tester name and the date the test was performed.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IOtoAudiometricProperty {
        string Tester { get; set; }
        DateTime DateTestPerformed { get; set; }
    }
}
