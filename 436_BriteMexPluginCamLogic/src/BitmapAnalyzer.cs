/*
 * Crops near-white margins off camera pictures. GetOldPictureSize scans a bitmap pixel by pixel to
 * find the first and last columns and the first row that hold real content, and stores them with
 * the bitmap's size in an OldPictureSize. GetImageWithoutBlanks later uses those bounds, or fixed
 * ones for 720x576 frames, to cut a square region starting at that column and row. The crop is
 * then rebuilt as a new Image through a GDI bitmap handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Cam.Logic
{
    internal class BitmapAnalyzer
    {
        internal static Image GetImageWithoutBlanks(Image image, OldPictureSize oldPictureSize)
        {
            var is_SD = image.Width == 720 && image.Height == 576; // old Cam can capture video in SD.
            // For SD frames the measured bounds are ignored, so oldPictureSize is only read for
            // other sizes.
            var desired_first_column = is_SD ? 72 : oldPictureSize.IndexOfFirstNonBlankColumn;
            var desired_last_column = is_SD ? 632 : oldPictureSize.IndexOfLastNonBlankColumn;
            var desired_first_row = is_SD ? 6 : oldPictureSize.IndexOfFirstNonBlankRow;
            return GetImageFrom(GetClippedBitmap(new Bitmap(image), desired_first_column, desired_last_column, desired_first_row));
        }


        /// <summary>
        /// Each scan reads every pixel through GetPixel, so cost grows with width times height per
        /// bound.
        /// </summary>
        internal static OldPictureSize GetOldPictureSize(Bitmap bitmap)
        {
            var indexOfFirstNonBlankColumn = GetIndexOfFirstNonBlankColumn(bitmap);
            var indexOfLastNonBlankColumn = GetIndexOfLastNonBlankColumn(bitmap);
            var indexOfFirstNonBlankRow = GetIndexOfFirstNonBlankRow(bitmap);
            return new OldPictureSize(bitmap.Width, bitmap.Height, indexOfFirstNonBlankColumn, indexOfLastNonBlankColumn, indexOfFirstNonBlankRow);
        }


        private static int GetIndexOfFirstNonBlankColumn(Bitmap bitmap)
        {
            var indexOfFirstNonBlankColumn = Enumerable.Range(0, bitmap.Width)
                                                .Select(i => GetBitmapColumn(bitmap, i))
                                                .Select((c, i) => new { Col = c, Index = i })
                                                .FirstOrDefault(colIndex => ! IsBlank(colIndex.Col));
            // A bitmap whose columns are all blank yields 0 rather than failing.
            return indexOfFirstNonBlankColumn == null ? 0 : indexOfFirstNonBlankColumn.Index;
        }
        private static int GetIndexOfLastNonBlankColumn(Bitmap bitmap)
        {
            // LastOrDefault walks every column, even after content is found.
            var indexOfLastNonBlankColumn = Enumerable.Range(0, bitmap.Width)
                                                .Select(i => GetBitmapColumn(bitmap, i))
                                                .Select((c, i) => new { Col = c, Index = i })
                                                .LastOrDefault(colIndex => ! IsBlank(colIndex.Col));
            // An all-blank bitmap gives 0 here too, so first and last column are then both 0.
            return indexOfLastNonBlankColumn == null ? 0 : indexOfLastNonBlankColumn.Index;
        }
        private static int GetIndexOfFirstNonBlankRow(Bitmap bitmap)
        {
            var indexOfFirstNonBlanwRow = Enumerable.Range(0, bitmap.Height)
                                                .Select(i => GetBitmapRow(bitmap, i))
                                                .Select((r, i) => new { Row = r, Index = i })
                                                .FirstOrDefault(rowAndIndex => ! IsBlank(rowAndIndex.Row));
            return indexOfFirstNonBlanwRow == null ? 0 : indexOfFirstNonBlanwRow.Index;
        }
        private static int GetIndexOfLastNonBlankRow(Bitmap bitmap)
        {
            var indexOfLastNonBlankRow = Enumerable.Range(0, bitmap.Height)
                                                .Select(i => GetBitmapRow(bitmap, i))
                                                .Select((r, i) => new { Row = r, Index = i })
                                                .LastOrDefault(rowAndIndex => ! IsBlank(rowAndIndex.Row));
            return indexOfLastNonBlankRow == null ? 0 : indexOfLastNonBlankRow.Index;
        }

        /// <summary>
        /// ToList reads the whole column at once, so IsBlank can count it without rereading pixels.
        /// </summary>
        private static IEnumerable<Color> GetBitmapColumn(Bitmap bitmap, int columnIndex) { return Enumerable.Range(0, bitmap.Height).Select(rowIndex => bitmap.GetPixel(columnIndex, rowIndex)).ToList(); }
        private static IEnumerable<Color> GetBitmapRow(Bitmap bitmap, int rowIndex)       { return Enumerable.Range(0, bitmap.Width).Select(columnIndex => bitmap.GetPixel(columnIndex, rowIndex)).ToList(); }
        /// <summary>
        /// A line counts as blank when it has at most 10 non-white pixels, so a few stray dots do
        /// not end a margin.
        /// </summary>
        private static bool IsBlank(IEnumerable<Color> columnOrRow) { return columnOrRow.Where(pixel => ! IsBlank(pixel)).Count() <= 10; }
        /// <summary>
        /// Only pixels with every channel in 252–255 count as white.
        /// </summary>
        private static bool IsBlank(Color pixel)                    { return pixel.R > 251 && pixel.G > 251 && pixel.B > 251; }

        private static Bitmap GetClippedBitmap(Bitmap bitmap, int firstColumn, int lastColumn, int firstRow)
        {
            // lastColumn is inclusive, hence the added 1.
            var unboundedWidth = 1 + (lastColumn - firstColumn);
            // Clamping keeps the rectangle inside the bitmap, for example when firstColumn lies
            // past the right edge.
            var width = Math.Min(Math.Max(0, bitmap.Width - firstColumn), unboundedWidth);
            var unboundedHeight = unboundedWidth; // the clipped picture is square
            // SD trace: columns 72..632 give width 561, which fits in 720−72=648, and height
            // min(576−6, 561)=561.
            var height = Math.Min(Math.Max(0, bitmap.Height - firstRow), unboundedHeight);
            var rectangle = new Rectangle(firstColumn, firstRow, width, height);
            return bitmap.Clone(rectangle, bitmap.PixelFormat);
        }
        private static Image GetImageFrom(Bitmap bitmap)
        {
            // GetHbitmap creates a separate GDI bitmap that FromHbitmap copies into the returned
            // Image, so the handle can be freed afterwards.
            var hbitmap = bitmap.GetHbitmap();
            try { return Image.FromHbitmap(hbitmap); }
            // Only Windows hands out a GDI handle here that DeleteObject frees; Mono's gdi32 has no
            // DeleteObject.
            finally { if (Environment.OSVersion.Platform == PlatformID.Win32NT) DeleteObject(hbitmap); }
        }
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    } // class
} // namespace
