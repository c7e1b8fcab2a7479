/*
 * Describes a data change carrying both a tester name and a date.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudiometricPropertiesChange : IDataChange {
        string Tester { get; set; }
        DateTime Date { get; set; }
    }
}
