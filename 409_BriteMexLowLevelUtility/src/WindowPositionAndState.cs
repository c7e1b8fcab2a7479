using System;
using System.Windows;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Where a window was and how it was shown, to open it there again.
    /// </summary>
    [Serializable]
    public struct WindowPositionAndState
    {
        /// <summary>No position known: the window opens where it opens by default.</summary>
        public static readonly WindowPositionAndState Empty = new WindowPositionAndState();

        public WindowPositionAndState(double left, double top, double width, double height, WindowState windowState)
            : this()
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            WindowState = windowState;
            IsValid = true;
        }

        public double Left { get; private set; }

        public double Top { get; private set; }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public WindowState WindowState { get; private set; }

        /// <summary>False for Empty.</summary>
        public bool IsValid { get; private set; }

        public Rect Rect
        {
            get { return new Rect(Left, Top, Math.Max(0, Width), Math.Max(0, Height)); }
        }
    }
}
