/*
 * Owner-draws a list of ListBoxImageItem entries, each a text paired with a PlayerButtonID. For
 * each item OnDrawItem looks up an image whose ImageList key equals the button ID's name, draws it
 * in a column as wide as the image size, and draws the text to its right. A frame and white fill
 * mark the selected item and special entries. The WordListForLiveVoice flag changes how two
 * special entries are framed, and setting it repaints only the image column of the selected item
 * through RedrawItem.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.GuiTools;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI
{
    public class ListBoxImages : ListBoxNoShortCutKeys
    {
        private ImageList imageList;
        private bool wordListForLiveVoice;

        /// <summary>
        /// Returning true for every message reports each key message routed here as handled, so the
        /// base list box does not act on it.
        /// </summary>
        protected override bool ProcessKeyEventArgs(ref Message m)
        {
            // Stop the List box from processing Enter and space
            // keys.
            return true;
        }

        public ListBoxImages()
        {
            // A default empty list gives RedrawItem and OnDrawItem an ImageSize before a caller
            // assigns another list.
            this.imageList = new ImageList();

            // Fixed owner draw makes every item the same height and leaves all painting to
            // OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DoubleBuffered = true;

        }

        public bool WordListForLiveVoice
        {
            get
            {
                return this.wordListForLiveVoice;
            }

            set
            {
                this.wordListForLiveVoice = value;
                this.RedrawItem(this.SelectedIndex);
            }
        }

        /// <summary>
        /// Redraws the item
        /// </summary>
        public void RedrawItem(int index)
        {
            // Check for nothing selected
            if (index == -1)
                return;

            Rectangle rect = this.GetItemRectangle(index);
            // Only the image column is invalidated, since the flag affects the frame and fill
            // drawn there and not the text.
            Rectangle redrawRect = new Rectangle(
                rect.Left,
                rect.Top,
                this.imageList.ImageSize.Width,
                rect.Height);
            this.Invalidate(redrawRect);
        }

        public ImageList ImageList
        {
            get
            {
                return this.imageList;
            }

            set
            {
                this.imageList = value;
            }
        }

        /// <summary>
        /// Keys are compared with the enum name, so PlayerButtonID.Start matches the key "Start";
        /// when no key matches, index 0 is returned and the first image is drawn.
        /// </summary>
        private int GetImageIndex(PlayerButtonID button)
        {
            for (int j = 0; j < this.imageList.Images.Count; j++)
            {
                if (this.imageList.Images.Keys[j] == button.ToString())
                {
                    return j;
                }
            }
            return 0;
        }


        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            try
            {
                // An index of -1, which Windows Forms passes when the list has no items, makes
                // this indexer throw; the catch then leaves only the background and focus
                // rectangle.
                ListBoxImageItem item = (ListBoxImageItem)this.Items[e.Index];

                Size imageSize = this.imageList.ImageSize;
                Rectangle bounds = e.Bounds;
                // These two entries draw no image; their column holds only the frame and fill
                // below.
                if (item.PlayerButtonID != PlayerButtonID.LevelLimitsActiveSymbol && item.PlayerButtonID != PlayerButtonID.WordListForLiveVoice)
                {
                    e.Graphics.DrawImage(this.ImageList.Images[
                        GetImageIndex(item.PlayerButtonID)],
                        new RectangleF(bounds.Left, bounds.Top, imageSize.Width, imageSize.Height + 1));
                }

                if (((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    || item.PlayerButtonID == PlayerButtonID.WordListForLiveVoice)
                {
                    // r1 is the outline one pixel inside the image column, and r2 the area one
                    // pixel inside r1, so the white fill does not cover the outline.
                    Rectangle r1 = new Rectangle(
                        bounds.Left,
                        bounds.Top,
                        imageSize.Width - 1,
                        bounds.Height - 1);
                    Rectangle r2 = new Rectangle(
                        bounds.Left + 1,
                        bounds.Top + 1,
                        imageSize.Width - 2,
                        bounds.Height - 2);

                    // Because && binds tighter than ||, Start and LevelLimitsActiveSymbol items
                    // get no outline unless the flag is set, while every other item reaching here
                    // gets one.
                    if (item.PlayerButtonID != PlayerButtonID.Start &&
                        item.PlayerButtonID != PlayerButtonID.LevelLimitsActiveSymbol
                        || this.wordListForLiveVoice == true)
                    {
                        e.Graphics.DrawRectangle(new Pen(Color.Black), r1);
                    }

                    // The white fill applies to the WordListForLiveVoice entry whenever it is
                    // drawn and to LevelLimitsActiveSymbol only while the flag is set.
                    if (item.PlayerButtonID == PlayerButtonID.WordListForLiveVoice ||
                        this.wordListForLiveVoice == true && item.PlayerButtonID == PlayerButtonID.LevelLimitsActiveSymbol)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Color.White), r2);
                    }
                }

                // Text starts at the right edge of the image column, one pixel below the item top.
                e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor),
                    bounds.Left + imageSize.Width, bounds.Top + 1);

                // Raising the base event last lets DrawItem subscribers draw over this item.
                base.OnDrawItem(e);
            }
            catch
            {
                // Swallow exception
            }

        }



    }


    class ListBoxImageItem
    {
        string text;
        PlayerButtonID playerButtonID;

        public ListBoxImageItem(string _text, PlayerButtonID _playerButtonID)
        {
            this.text = _text;
            this.playerButtonID = _playerButtonID;
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        public PlayerButtonID PlayerButtonID
        {
            get
            {
                return this.playerButtonID;
            }
            set
            {
                this.playerButtonID = value;
            }
        }


        /// <summary>
        /// Returns Text so any string conversion of an item by the list box, such as in its search
        /// methods, yields the shown text.
        /// </summary>
        public override string ToString()
        {
            return this.text;
        }


    }


}
