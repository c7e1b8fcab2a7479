/*
 * A single callback; SpinqGraph.Update passes its argument to it.
 */
namespace BriteMex.Plugin.Aud.UILibrary
{
    public interface IUpdater
    {
        void Update(object updatingObject);
    }
}
