/*
 * Holds a window's visibility, size and top-left position, which default to visible, 100 by 100,
 * at the origin. Initialize copies all three values from another instance.
 */
using System.Drawing;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    // Used to store data about a 'may-be-shown' window
    public class WindowAppearance
    {
        bool visible = true;
        Size size = new Size(100, 100);
        Point upperLeftCorner = new Point(0, 0);

        public WindowAppearance() {}
        /// <summary>
        /// Size and Point are structs, so the copy shares no state with the source. A null argument
        /// throws NullReferenceException.
        /// </summary>
        public void Initialize(WindowAppearance initialObject)
        {
            visible = initialObject.visible;
            size = initialObject.size;
            upperLeftCorner = initialObject.upperLeftCorner;
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public Size Size
        {
            get { return size; }
            set { size = value; }
        }

        public Point UpperLeftCorner
        {
            get { return upperLeftCorner; }
            set { upperLeftCorner = value; }
        }
    }
}
