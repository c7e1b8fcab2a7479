using System;
using System.Windows;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Position, size and state of the floating live picture window.
    /// </summary>
    [Serializable]
    public struct WindowPositionAndState
    {
        public static readonly WindowPositionAndState Empty = new WindowPositionAndState();

        public WindowPositionAndState(double left, double top, double width, double height, WindowState windowState)
            : this()
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            WindowState = windowState;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public WindowState WindowState { get; set; }
    }
}
