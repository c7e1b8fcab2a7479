using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.ClientShell.Interface;

/// <summary>
/// Registered through dependency injection as an IDependency; it supplies the window title, the
/// size limits and the close check.
/// </summary>
public interface IMainWindowViewModel : IDependency
{
    string Title { get; }
    double MinWidth { get; }
    double MinHeight { get; }
    /// <summary>
    /// The initial sizes are meant to stay at or above MinWidth and MinHeight, which this interface
    /// does not enforce.
    /// </summary>
    double InitialWidth { get; }
    double InitialHeight { get; }
    /// <summary>
    /// Called when the owner window tries to close itself.
    /// </summary>
    /// <returns>True, if the owner window can close </returns>
    bool CanWindowClose();
}
