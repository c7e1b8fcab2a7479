/*
 * Declares a short-sized boolean and the implicit 0-to-5 ETFP result order.
 */
namespace BriteMex.Data.Impedance100_2_XPort
{
  public enum TBool : short
  {
    False = 0,
    True = 1
  }

  enum TETFPResultIndex : int { etfpri_Open, etfpri_Close, etfpri_1, etfpri_2, etfpri_3, etfpri_4 };
}
