/*
 * Read-only view of a named norm, exposing its areas as an enumerable sequence.
 */
using System.Collections.Generic;

namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  public interface IDpIoNormativeData
  {
    string                    Name       { get; }
    IEnumerable<INormArea>    NormAreas  { get; }
  }
}
