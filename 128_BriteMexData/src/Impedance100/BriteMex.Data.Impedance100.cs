/*
 * Declares the integer enumerations of the Impedance100 format: recording mode, reflex result,
 * reflex test type, signal output and type, tympanogram result and unit. Every enum here gives
 * -32767 to its Undefined or Unknown member, and explicit values keep each number fixed whatever
 * the member order.
 */
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Impedance100
{
  public enum TRecordMode : int
  {
  Compensated = 1,
  Non_Compensated = 2,
  UndefInt = -32767
  }

  public enum TReflexResult : int
  {
  ImpTRUE = 1,
  ImpFALSE = 0,
  // names Impedance100_2_XPort and 100_3 use
  PRESENT = ImpTRUE,
  ABSENT = ImpFALSE,
  Unknown = -32767
  }

  public enum TRflxTestType : int
  {
  FixedLevel = 1,
  AutoThresholdSearch = 2,
  Sequence = 3,
  Multiplexed = 4,
  Reflex = 5,
  Decay = 6,
  Latency = 7,
  Undefined = -32767
  }

  public enum TSignalOutput : int
  {
  Ipsilateral = 1,
  Contralateral = 2,
  Undefined = -32767
  }

  public enum TSignalType : int
  {
  PureTone = 1,
  MultiTone = 2,
  NarrowBandNoise = 3,
  BroadBandNoise = 4,
  LowPassNoise = 5,
  HighPassNoise = 6,
  Undefined = -32767
  }

  public enum TTympResult : int
  {
  TYPE_UNKNOWN = 0,
  TYPE_A = 1,
  TYPE_AD = 2,
  TYPE_AS = 3,
  TYPE_B = 4,
  TYPE_C = 5,
  TYPE_D = 6,
  TYPE_E = 7,
  Undefined = -32767
  }

  public enum TUnit : int
  {
  CubicCentiMetre_100 = 1,
  MilliLitre_100 = 2,
  Milli_mho = 3,
  Degree_3600 = 4,
  Deka_Pascal = 5,
  MicroLitre = 6,
  Micro_mho = 7,
  Undefined = -32767
  }
}
