using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech Material Interface
    /// </summary>
    public interface ISpeechMaterial
    {
        /// <summary>Speech material id.</summary>
        int DiscID { get; }

        /// <summary>Speech material name.</summary>
        string Name { get; }

        /// <summary>Speech material description.</summary>
        string Description { get; }

        /// <summary>Speech material calibration value.</summary>
        int CalibrationValue { get; }

        /// <summary>List of wordlists included in speech material.</summary>
        IList<IWordlist> Wordlists { get; }
    }
}
