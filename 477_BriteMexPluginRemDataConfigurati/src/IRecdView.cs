namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// View options of the RECD test: the common view options, fixed for RECD (RecdView).
    /// </summary>
    public interface IRecdView : ICommonView
    {
    }
}
