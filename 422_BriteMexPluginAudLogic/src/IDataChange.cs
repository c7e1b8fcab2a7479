namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// One change of measurement data; AudService.ModifyData dispatches on its concrete type.
    /// </summary>
    public interface IDataChange {
    }
}
