namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// Size of a picture of the old camera software and where its content lies inside the blank
    /// (white) border it was saved with.
    /// </summary>
    internal sealed class OldPictureSize
    {
        internal OldPictureSize(int width, int height, int indexOfFirstNonBlankColumn, int indexOfLastNonBlankColumn,
                                int indexOfFirstNonBlankRow)
        {
            Width = width;
            Height = height;
            IndexOfFirstNonBlankColumn = indexOfFirstNonBlankColumn;
            IndexOfLastNonBlankColumn = indexOfLastNonBlankColumn;
            IndexOfFirstNonBlankRow = indexOfFirstNonBlankRow;
        }

        internal int Width { get; private set; }
        internal int Height { get; private set; }
        internal int IndexOfFirstNonBlankColumn { get; private set; }
        internal int IndexOfLastNonBlankColumn { get; private set; }
        internal int IndexOfFirstNonBlankRow { get; private set; }
    }
}
