using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// How an added tone point was entered (manual entry type and, for ERA, the conversion used);
    /// ToneMeasurements.Update takes it over.
    /// </summary>
    public class ToneExtraInfo {
        public ManualEntryType ManualEntryType { get; set; }
        public ERAType EraType { get; set; }
        public ERAConversionSelection ERAConversionSelection { get; set; }
        public ERAConversionTable EraConversionTable { get; set; }
    }
}
