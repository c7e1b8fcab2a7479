/*
 * Exposes, read-only, the test modality an implementing object reports.
 */
namespace BriteMex.Plugin.Vsm
{
    public interface ITestModalityId
    {
        VsmTypes.TestModality TestModalityId { get; }   
    }
}
