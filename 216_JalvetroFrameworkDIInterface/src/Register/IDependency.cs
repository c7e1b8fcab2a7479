namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Lifetime marker for the container: a new instance is created for each resolve.</summary>
    public interface IDependency
    {
    }
}
