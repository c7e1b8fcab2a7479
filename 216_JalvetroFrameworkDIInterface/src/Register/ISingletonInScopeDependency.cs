namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Lifetime marker for the container: one instance is created per scope (IScope) and shared inside it.</summary>
    public interface ISingletonInScopeDependency
    {
    }
}
