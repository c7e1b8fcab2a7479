namespace BriteMex.Plugin.Aud
{
    /// <summary>Transducer interface.</summary>
    public interface ITransducer
    {
        /// <summary>
        /// Indices from 0 to Count - 1 are valid for the indexer.
        /// </summary>
        int Count { get; }
        IMinIA this[int index] { get; }

        /// <summary>Find minimum IA based on frequency.</summary>
        /// <param name="frequency">Balanced frequency.</param>
        /// <returns>Return minimum incremental audibility for 'frequency'.</returns>
        IMinIA GetMinIA(int frequency);
    }
}
