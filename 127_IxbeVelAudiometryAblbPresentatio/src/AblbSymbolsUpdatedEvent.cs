/*
 * Declares an empty class with no members, so it carries no data.
 */
namespace IxbeVel.Audiometry.AblbPresentation.Interface
{
    public class AblbSymbolsUpdatedEvent
    {
    }
}
