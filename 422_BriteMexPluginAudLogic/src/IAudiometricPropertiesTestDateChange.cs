/*
 * Describes a data change carrying a new test date value.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudiometricPropertiesTestDateChange : IDataChange {
        DateTime TestDate { get; set; }
    }
}
