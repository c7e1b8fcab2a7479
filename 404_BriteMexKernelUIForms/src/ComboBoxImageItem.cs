/*
 * Provides a combo box that draws each item as an optional image from an ImageList followed by its
 * text, along with the item type that carries the text, image index and a default flag. The
 * constructor switches to owner drawing so that OnDrawItem runs for every item. ImageList must be
 * set before any drawing happens, because OnDrawItem reads its ImageSize without a null check.
 * Items that are not ComboBoxImageItem fall back to their ToString text.
 */
using System;

namespace BriteMex.Kernel.UI.Forms
{
    internal class ComboBoxImages : BriteMex.GuiTools.ComboBoxNoShortCutKeys
    {
        #region Public Methods //===========================================

        public ComboBoxImages()
        {
            // OwnerDrawFixed makes the control call OnDrawItem for each item at a fixed height.
            // Without it, the custom drawing below never runs.
            base.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        }

        #endregion //Public Methods ============================================

        #region Public Parameters //========================================

        /// <summary>
        /// Source of the images that ComboBoxImageItem.ImageIndex indexes into. OnDrawItem
        /// dereferences it on every call, including for items that have no image.
        /// </summary>
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                m_imageList = value;
            }
        }

        private System.Windows.Forms.ImageList m_imageList;

        #endregion Public Parameters

        #region Overrides //================================================

        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            // The image width shifts the text to the right. For example, with 16x16 images the
            // text starts at rect.Left + 16.
            System.Drawing.Size size = m_imageList.ImageSize;
            System.Drawing.Rectangle rect = e.Bounds;

            // Index -1 means no list item is being drawn, so the control's own Text is drawn
            // instead.
            if (e.Index == -1)
            {
                e.Graphics.DrawString(this.Text, e.Font,
                    new System.Drawing.SolidBrush(e.ForeColor),
                    rect.Left, rect.Top);
            }
            else
            {
                // The cast throws for items that are not ComboBoxImageItem, and the catch then
                // draws their ToString text.
                try
                {
                    ComboBoxImageItem item = (ComboBoxImageItem)base.Items[e.Index];
                    // An ImageIndex of -1 marks an item without an image, so its text starts at
                    // the left edge with no gap.
                    if (item.ImageIndex != -1)
                    {
                        m_imageList.Draw(e.Graphics, rect.Left, rect.Top,
                            item.ImageIndex);
                        e.Graphics.DrawString(item.Text, e.Font,
                            new System.Drawing.SolidBrush(e.ForeColor),
                            rect.Left + size.Width, rect.Top);
                    }
                    else
                    {
                        e.Graphics.DrawString(item.Text, e.Font,
                            new System.Drawing.SolidBrush(e.ForeColor),
                            rect.Left, rect.Top);
                    }
                }
                catch
                {
                    // Try to draw the item as a string.
                    e.Graphics.DrawString(base.Items[e.Index].ToString(), e.Font,
                        new System.Drawing.SolidBrush(e.ForeColor),
                        rect.Left, rect.Top);
                }
            }
            // The base call raises the DrawItem event for any subscribers after the custom drawing
            // is done.
            base.OnDrawItem(e);
        }

        #endregion Overrides
    }

    /// <summary>
    /// The single-string and string-plus-bool constructors leave ImageIndex at -1, so those items
    /// draw as text only. IsDefault is stored here, but the drawing code never reads it.
    /// </summary>
    internal class ComboBoxImageItem
    {
        private string _text;
        private int _imageIndex;
        private bool _isDefault;


        public ComboBoxImageItem(string test)
        {
            this.Text = test;
            _imageIndex = -1;
        }
        public ComboBoxImageItem(string text, int imageIndex)
        {
            this.Text = text;
            _imageIndex = imageIndex;
        }
        public ComboBoxImageItem(string text, bool isDefault)
        {
            this.Text = text;
            _imageIndex = -1;
            _isDefault = isDefault;
        }
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }
        /// <summary>
        /// Null text yields an empty string, so the list display and the catch fallback never
        /// receive null.
        /// </summary>
        public override string ToString()
        {
            return _text != null ? _text : string.Empty;
        }
    }
}
