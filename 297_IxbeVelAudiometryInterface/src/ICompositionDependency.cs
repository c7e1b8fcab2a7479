/*
 * An empty internal class; IDataStore derives from the Jalvetro interface of this name.
 */
namespace IxbeVel.Audiometry.Interface
{
    internal class ICompositionDependency
    {
    }
}
