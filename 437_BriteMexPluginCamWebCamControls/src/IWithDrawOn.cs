using System.Windows.Media;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// A marker that draws itself into a picture being copied or exported.
    /// </summary>
    internal interface IWithDrawOn
    {
        void DrawOn(DrawingContext drawingContext);
    }
}
