namespace Jalvetro.Framework.DI.Interface.Register
{
    ///<summary>Lifetime marker for the container: each resolve creates the instance in a new child scope of the container.</summary>
    public interface IRequiresNewScope
    {
    }
}
