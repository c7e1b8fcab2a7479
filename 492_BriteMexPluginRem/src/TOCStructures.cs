/*
 * Describes how a module window is shown: a show command and a rectangle of short coordinates. The
 * extended form also carries owner and server window handles as ints. ToString reports the command
 * and rectangle as text.
 */
using System;

using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Rem
{
    public class TOCShowModuleEx : TOCShowModule
    {
        public int OwnerWindowHandle { get; set; }
        public int ServerWindowHandle { get; set; }
    }

    public class TOCShowModule
    {
        private ShowMode showCommmand;
        private MyRectangle rect;
        /// <summary>
        /// Creates the rectangle up front, so Rect and ToString work without a caller assigning
        /// one; setting Rect to null makes ToString throw.
        /// </summary>
        public TOCShowModule()
        {
            rect = new MyRectangle();
        }
        public ShowMode ShowCommmand
        {
            set { showCommmand = value; }
            get { return showCommmand; }
        }
        public MyRectangle Rect
        {
            get { return rect; }
            set { rect = value; }
        }
        /// <summary>
        /// Override Tostring function showing showCommands type
        /// </summary>
        public override String ToString()
        {
            return string.Format("ShowCommand: {0} Rect: Left: {1} Right: {2} Top: {3} Bottom: {4}",
                                 ShowCommmand.ToString(),Rect.Left.ToString(), Rect.Right.ToString(), Rect.Top.ToString(),
                                Rect.Bottom.ToString());
        }
    }

    /// <summary>
    /// The four edges are stored independently; nothing checks that Left is not greater than Right
    /// or Top not greater than Bottom.
    /// </summary>
    public class MyRectangle
    {
        private short left;
        private short top;
        private short right;
        private short bottom;

        public short Left
        {
            set { left = value; }
            get { return left; }
        }
        public short Top
        {
            set { top = value; }
            get { return top; }
        }
        public short Right
        {
            set { right = value; }
            get { return right; }
        }
        public short Bottom
        {
            set { bottom = value; }
            get { return bottom; }
        }
    }
}
