/*
 * Defines an EMFRecord subclass with no members of its own, so all its behavior is inherited from
 * EMFRecord.
 */
namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  public class EMF_NotImpl 
    : EMFRecord
  {
  }
}
