namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using IxbeVel.Oae.Interface;

    /// <summary>
    /// Interface for DP Gram Symbol Configuration Model.
    /// </summary>
    public interface IDpGramSymbolConfiguration
    {
        /// <summary>
        /// Null means no point symbol type is set.
        /// </summary>
        DpPointSymbolType? DpPointSymbolType { get; }
    }
}
