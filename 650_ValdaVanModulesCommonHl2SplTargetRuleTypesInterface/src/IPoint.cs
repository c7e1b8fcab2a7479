namespace ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface
{
    /// <summary>
    /// One point of a curve: frequency in Hz and level in dB.
    /// </summary>
    public interface IPoint
    {
        double Frequency { get; }

        double Level { get; }
    }
}
