using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Wordlist interface.
    /// </summary>
    public interface IWordlist
    {
        /// <summary>Get description.</summary>
        string Description { get; }

        /// <summary>Get name.</summary>
        string Name { get; }

        /// <summary>List of word definitions.</summary>
        IList<IWordDefinition> Words { get; }
    }
}
