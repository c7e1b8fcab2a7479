using System.Windows.Media;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// A marker that draws itself into a picture being copied or exported.
    /// </summary>
    public interface IWithDrawOn
    {
        void DrawOn(DrawingContext drawingContext);
    }
}
