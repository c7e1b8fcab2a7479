/*
 * Builds a snapshot icon recolored to a caller-chosen color. Both embedded EMF resources are
 * opened on every call, but only the selected or the deselected one is used. That stream is cast
 * to a Metafile and recolored by a shared helper, with black as the key color and the background
 * left opaque.
 */
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Rem.Utility
{
    public static class SnapshotImage
    {
        private static Stream snapshotDeselectedStream;
        private static Stream snapshotSelectedStream;

        public static Image GetSnapshotImage(Color color, bool selected)
        {
            snapshotDeselectedStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BriteMex.Plugin.Rem.Utility.Resources.SnapshotDeselected.emf");
            snapshotSelectedStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BriteMex.Plugin.Rem.Utility.Resources.SnapshotSelected.emf");
            if(selected)
            {
                return CreateImageFromStream(snapshotSelectedStream, color, Color.Black, false);
            }
            return CreateImageFromStream(snapshotDeselectedStream, color, Color.Black, false);
        }

        /// <summary>
        /// GetSnapshotImage always passes false, so the default of true for transparentBackground
        /// is never used there. The stream must hold a metafile, or the cast fails.
        /// </summary>
        private static Image CreateImageFromStream(Stream stream, Color color, Color colorKey, bool transparentBackground = true)
        {
           return BriteMex.Utility.MetaFileHelper.CreateColoredMetafile(
                              (Metafile)System.Drawing.Image.FromStream(stream), 
                              color, 
                              colorKey, 
                              transparentBackground);
        }
    }
}
