/*
 * Extends the common audiogram contract with a settable measurement-conditions object.
 */
using A100 = BriteMex.Data.Audiogram.Aud100;

namespace BriteMex.Data.Audiogram.Aud200
{
  public interface IAudiogram: AudCommon.IAudiogramCommon
  {
    TMeasCond MeasCond {
      get;
      set;
    }
  }
}
