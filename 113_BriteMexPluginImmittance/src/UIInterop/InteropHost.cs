/*
 * Holds an empty InteropHost class with no members or behavior.
 */
namespace UIInterop
{
    public class InteropHost
    {
    }
}
