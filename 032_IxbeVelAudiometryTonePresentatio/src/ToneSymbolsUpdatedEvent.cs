/*
 * An empty class with no members, so only its type carries meaning.
 */
namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    public class ToneSymbolsUpdatedEvent
    {
    }
}
