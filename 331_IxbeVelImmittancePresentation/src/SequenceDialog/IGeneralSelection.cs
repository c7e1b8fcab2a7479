/*
 * Declares a single callback, SelectionChanged, which takes no arguments and returns nothing, for
 * an implementer to be told that a selection changed.
 */
namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
  public interface IGeneralSelection
  {
    void SelectionChanged();
  }
}
