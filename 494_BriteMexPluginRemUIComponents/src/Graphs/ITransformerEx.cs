/*
 * Extends the base graph transformer with a frequency-weighting on/off switch.
 */
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Rem.UI.Components.Graphs
{
    public interface ITransformerEx : ITransformer
    {
        bool UseFrequencyWeighting { get; set; }
    }
}
