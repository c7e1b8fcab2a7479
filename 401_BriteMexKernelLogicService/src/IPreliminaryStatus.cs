namespace BriteMex.Kernel.Logic.Service
{
    /// <summary>
    /// Exposes whether an instance holds unsaved data.
    /// </summary>
    public interface IPreliminaryStatus
    {
        /// <summary>
        /// Gets a value indicating whether this instance has unsaved data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has unsaved data; otherwise, <c>false</c>.
        /// </value>
        bool HasUnsavedData { get; }

    }
}
