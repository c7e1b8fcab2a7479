namespace BriteMex.Plugin.Rem.Logic.Interfaces
{
    /// <summary>
    /// The target-rule service of the REM service interface (489 RemServiceInterface.TargetRules,
    /// its data handler's TargetRules) as the IMC command handlers (486, 487) use it: they set the
    /// configured rule and read the current one. Written from those callers; it sits
    /// beside TargetRules, the service it hands out.
    /// </summary>
    public interface ITargetRules
    {
        TargetRules TargetRules { get; }
    }
}
