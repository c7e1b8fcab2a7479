namespace NorsaVel.BinarySerializer
{
    /// <summary>
    /// Lists whose size is fixed ahead of loading.
    /// </summary>
    public interface IConstantList
    {
        /// <summary>
        /// Gets the maximum number of items that the container can hold without resizing.
        /// </summary>
        int Capacity { get; }
    }
}
