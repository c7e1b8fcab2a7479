/*
 * Groups tone audiograms with their device info, ERA conversion table, selection and type, and the
 * manual entry type; IsEmpty and HasStandardAudiogram summarise the list.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IToneMeasurements {
        IDeviceInfo DeviceInfo { get; set; }
        IList<IToneAudiogram> AudiogramList { get; }
        ERAConversionTable EraConversionTable { get; set; }
        ERAConversionSelection ERAConversionSelection { get; set; }
        ManualEntryType ManualEntryType { get; set; }
        ERAType EraType { get; set; }
        bool IsEmpty { get; }
        bool HasStandardAudiogram { get; }
    }
}
