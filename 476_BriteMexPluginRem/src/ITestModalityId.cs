/*
 * Exposes a test modality identifier through a single read-only property.
 */
namespace BriteMex.Plugin.Rem
{
    internal interface ITestModalityId
    {
        Types.TestModality TestModalityId { get; }
    }
}
