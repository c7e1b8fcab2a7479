/*
 * Declares an empty internal class with no members.
 */
namespace BriteMex.Plugin.Immittance.Data
{
    class Utility
    {
    }
}
