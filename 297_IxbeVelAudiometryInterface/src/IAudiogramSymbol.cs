using System.Windows.Media;

namespace IxbeVel.Audiometry.Interface
{
    /// <summary>
    /// Chart symbols expose their line dash style for drawing.
    /// </summary>
    public interface IAudiogramSymbol
    {
        /// <summary>
        /// The dash style. Uses the default settings of wpf for collection and offset.
        /// </summary>
        DashStyle DashStyle { get; }
    }
}
