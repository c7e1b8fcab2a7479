/*
 * Declares index enums for the Impedance100_1 format: five deflection marks numbered 0 to 4, and
 * ETFP result indices taken from the Impedance100_2_XPort enum.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Impedance100_1
{
  public enum TDeflectionMarkIndex : int
  {
  edmiDeflectionMarkPct0 = 0,
  edmiDeflectionMarkPct10 = 1,
  edmiDeflectionMarkPct50 = 2,
  edmiDeflectionMarkPct90 = 3,
  edmiDeflectionMarkPct100 = 4
  }

  public enum TETFPResultIndex : int
  {
  /// <summary>
  /// The casts copy the XPort values, etfpri_Open 0 up to etfpri_4 5, so reordering that enum
  /// renumbers these as well; only Undefined is fixed here.
  /// </summary>
  etfpri_Open = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_Open,
  etfpri_Close = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_Close,
  etfpri_1 = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_1,
  etfpri_2 = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_2,
  etfpri_3 = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_3,
  etfpri_4 = (int)BriteMex.Data.Impedance100_2_XPort.TETFPResultIndex.etfpri_4,
  Undefined = -32767
  }
}
