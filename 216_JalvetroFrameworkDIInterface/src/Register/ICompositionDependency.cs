namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Lifetime marker for the container: any number of classes may register for the interface; they are fetched together through ILazyResolve.ResolveComposition.</summary>
    public interface ICompositionDependency
    {
    }
}
