namespace NorsaVel.BinarySerializer
{
    /// <summary>
    /// Lists that grow as items are loaded.
    /// </summary>
    public interface IVariableList
    {
        /// <summary>
        /// Gets the number of items the container holds.
        /// </summary>
        int Count { get;}
    }
}
