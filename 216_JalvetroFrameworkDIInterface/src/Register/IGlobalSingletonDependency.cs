namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Lifetime marker for the container: one instance is created for the whole container and shared by every scope.</summary>
    public interface IGlobalSingletonDependency
    {
    }
}
