using System.Drawing;

namespace IxbeVel.Immittance.Zodiac.Presentation
{
    /// <summary>
    /// Images of this assembly; the logo is not in the tree, so it is a blank placeholder.
    /// </summary>
    internal static class ImageResource
    {
        internal static Bitmap JaltatecLogo { get { return new Bitmap(1, 1); } }
    }
}
