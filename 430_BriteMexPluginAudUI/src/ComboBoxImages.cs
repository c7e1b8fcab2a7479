/*
 * An owner-drawn combo box draws each item as an optional ImageList image followed by its text.
 * ComboBoxImageItem carries the text, the image index and an optional file path, and also formats
 * TimeSpan values as strings. While the list is closed, the box consumes every key message except
 * the ALT key-down. Items that are not ComboBoxImageItem are drawn from their ToString text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Windows.Forms.ComponentModel;
using System.Globalization;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ComboBoxImages : GuiTools.ComboBoxNoShortCutKeys
    {
        /// <summary>
        /// 0x0104 is the Win32 WM_SYSKEYDOWN message, sent for keys pressed while ALT is held.
        /// </summary>
        private const int AltKeyDown = 0x0104;

        private ImageList imageList;

        #region Public Implementations

        protected override bool ProcessKeyEventArgs(ref Message m)
        {
            // While the dropped list is closed, only the ALT key-down message is passed on; all other key messages are swallowed.
            if (!DroppedDown && m.Msg != ComboBoxImages.AltKeyDown)
            {
                // Returning true marks the message as handled, so keys cannot change the selection
                // while the list is closed.
                return true;
            }

            return base.ProcessKeyEventArgs(ref m);
        }

        public ComboBoxImages()
        {
            // OwnerDrawFixed makes Windows call OnDrawItem for every item, each with the same
            // height.
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }

        public ImageList ImageList
        { 
            get { return imageList; }
            set { imageList = value; }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();

            e.DrawFocusRectangle();

            ComboBoxImageItem item;
            // ImageList must be set before any item is drawn; this line runs outside the try
            // block.
            Size imgSz = imageList.ImageSize;
            Rectangle rect = e.Bounds;

            // Used to draw curent selected item when droped list is closed - 
            if (e.Index == -1)
            {
                // Index -1 is the edit area while the list is closed, so the control's current
                // Text is drawn.
                e.Graphics.DrawString(this.Text, e.Font, new SolidBrush(e.ForeColor), rect.Left, rect.Top);
            }
            else
            {
                try
                {
                        // A non-ComboBoxImageItem makes this cast throw; the catch below draws it
                        // as plain text.
                        item = (ComboBoxImageItem)Items[e.Index];

                        if (item.ImageIndex != -1)
                        {
                            // The image sits at the item's left edge and the text is shifted right
                            // by the image width; for example, 16-px images put the text at Left +
                            // 16.
                            imageList.Draw(e.Graphics, rect.Left, rect.Top, item.ImageIndex);
                            e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor), rect.Left + imgSz.Width, rect.Top);
                        }
                        else
                        {
                            e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(e.ForeColor), rect.Left, rect.Top);
                        }
                }
                catch  // some items might be strings
                {
                    e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), rect.Left, rect.Top);
                }
            }
            
            base.OnDrawItem (e);
        }

        #endregion Public Implementations
    }

    internal class ComboBoxImageItem
    {
        private string filePath = null;
        private string text;
        private int imageIndex;
       
        /// <summary>
        /// The first argument is always stored as FilePath. With _addFilePath set, only its file
        /// name is shown, so "dir/sound.wav" displays as "sound.wav".
        /// </summary>
        public ComboBoxImageItem(string _text, int _imageIndex,bool _addFilePath) 
        {
            filePath = _text;
            if (_addFilePath)
            {
                text = Path.GetFileName (filePath);
            }
            else
            {
                text = _text;
            }
            imageIndex = _imageIndex;
        }

        public string Text 
        {
            get { return text; }
            set { text = value; }
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        public int ImageIndex 
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public override string ToString() 
        {
            return text;
        }

        /// <summary>
        /// Hours appear only when above zero and are not padded. Minutes and seconds are padded to
        /// two digits, and days are dropped. With ":" as separator, 1 h 5 min 3 s gives "1:05:03"
        /// and 7 min 42 s gives "07:42".
        /// </summary>
        public static string GetTimeSpanString(TimeSpan ts)
        {
            string ret = "";
            string ts_sep = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

            int hrs = ts.Hours;
            int mins = ts.Minutes;
            int secs = ts.Seconds;

            if (hrs > 0)
            {
                ret += hrs.ToString ();
                ret += ts_sep;
            }
            if (mins < 10)
                ret += "0";
            ret += mins.ToString();
            ret += ts_sep;
            if (secs < 10)
                ret += "0";
            ret += secs.ToString();

            return ret;
        }
    }
}
