/*
 * Owner-drawn list box that shows file names while keeping their full paths in a parallel list,
 * and turns input into events for its host. InitListBox fills both lists, widens the horizontal
 * scroll extent and scales the row height for DPI. It also attaches the mouse and drawing
 * handlers, so nothing is raised or custom-drawn before it runs. Clicks on a row and Enter or
 * Space raise ChooseFileCommand. A mouse press raises ChangeFocusCommand, and navigation keys that
 * reach ProcessDialogKey go to ChangeIndexCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Kernel.UI.Forms
{

    public class TestSelectorListBox : ListBox
    {
        public delegate void ChangeIndexEventHandler(Keys key);
        public event ChangeIndexEventHandler ChangeIndexCommand = null;
        public event EventHandler ChooseFileCommand = null;

        public delegate void ChangeFocusEventHandler(TestSelectorListBox listbox, MouseEventArgs e);
        public event ChangeFocusEventHandler ChangeFocusCommand = null;

        /// <summary>
        /// Kept index-aligned with Items, because InitListBox adds each name and its path in the
        /// same step. An index at or past the end returns an empty string instead of throwing.
        /// </summary>
        private List<string> _filePaths = new List<string>(0);
        public string FilePath(int index)
        {
            if (index < _filePaths.Count)
                return _filePaths[index];
            else
                return "";
        }

        public TestSelectorListBox()
        {

        }

        public void InitListBox(List<TestSelectorItem> itemsList, int horizontalExtent)
        {
            DrawItem += new DrawItemEventHandler(drawItem);
            MouseClick += new MouseEventHandler(TestSelectorListBox_MouseClick);
            MouseDown += new MouseEventHandler(TestSelectorListBox_MouseDown);
            foreach (TestSelectorItem itemInfo in itemsList)
            {
                // HorizontalExtent only grows, so it ends at the widest measured name in pixels;
                // the 10 added after the loop widens it past that.
                horizontalExtent = (int)CreateGraphics().MeasureString(itemInfo.FileName, Font).Width;
                if (horizontalExtent > HorizontalExtent)
                    HorizontalExtent = horizontalExtent;

                Items.Add(itemInfo.FileName);
                _filePaths.Add(itemInfo.FilePath);
            }

            // TFS#46964, TFS#46966, エレメント選択ダイアログ、テンプレート選択ダイアログのリストボックス項目がきれいに表示されない
            HorizontalExtent += 10;

            if (Items.Count == 0)
            {
                BackColor = SystemColors.Control;
            }

            // OwnerDrawFixed makes the list call drawItem for every row, with all rows at the
            // single ItemHeight set below.
            DrawMode = DrawMode.OwnerDrawFixed;


            // TFS#46965: 大きなフォントの場合に選択リストの行間がつぶれて項目が一部見えない問題を修正
            float dpiScaleFactor = 0f;
            using (Graphics g = CreateGraphics())
            {
                // The factor is relative to 96 dpi. At 144 dpi it is 1.5, so an ItemHeight of 13
                // becomes 19 after truncation. The click check in TestSelectorListBox_MouseClick
                // uses this same ItemHeight.
                dpiScaleFactor = (g.DpiY / 96);
            }
            ItemHeight = (int)(ItemHeight * dpiScaleFactor);
        }

        private void TestSelectorListBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (ChangeFocusCommand != null && Items.Count > 0)
                ChangeFocusCommand(this, e);
        }

        private void TestSelectorListBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Integer division of the click's Y by ItemHeight gives a row number; for example, Y
            // 40 with a height of 19 gives row 2. A click whose row number reaches Items.Count
            // does not raise ChooseFileCommand.
            if (Items.Count > 0 && e.Y / ItemHeight < Items.Count && ChooseFileCommand != null)
                ChooseFileCommand(sender, e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Returning false makes the key a dialog key, so it goes to ProcessDialogKey instead
            // of the list's own key handling. This applies to Up only on the first row, Down only
            // on the last, and Left, Right, PageUp and PageDown always. Elsewhere, Up and Down
            // still move the selection normally.
            if (keyData == Keys.Up && SelectedIndex == 0)
                return false;

            if (keyData == Keys.Down && SelectedIndex == Items.Count - 1)
                return false;

            if ((keyData == Keys.Left) ||
                (keyData == Keys.Right) ||
                (keyData == Keys.PageUp) ||
                (keyData == Keys.PageDown))
            {
                return false;
            }

            return base.IsInputKey(keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData == Keys.Up) ||
                (keyData == Keys.Down) ||
                (keyData == Keys.Left) ||
                (keyData == Keys.Right) ||
                (keyData == Keys.PageUp) ||
                (keyData == Keys.PageDown))
            {
                if (ChangeIndexCommand != null)
                {
                    ChangeIndexCommand(keyData);
                }
                return true;
            }

            if (keyData == Keys.Enter || keyData == Keys.Space)
            {
                if (Items.Count > 0 && ChooseFileCommand != null)
                {
                    // The key is consumed even when the list is empty. Handlers get this control
                    // and null event args here, unlike the click path, which passes the
                    // MouseEventArgs.
                    ChooseFileCommand(this, null);
                }
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        private void drawItem(object sender, DrawItemEventArgs e)
        {
            // TFS#46668：リストボックス項目がなくても選択が可能な問題を修正
            // TFS#46965：大きなフォントの場合にアイテムが表示されない問題を修正
            //     スクロールバーの左側の選択誤差部分を表示項目として表示し、
            //     スクロールバーを右↔左に移動すると項目が表示される状態になるﾊﾞｸﾞを修正
            if ((sender as ListBox).Items.Count > 0)
            {
                // An empty list draws nothing. A selected row gets the highlight fill, white text
                // and a focus rectangle.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);
                    e.Graphics.DrawString(
                        ((ListBox)sender).Items[e.Index].ToString(),
                        e.Font, Brushes.White, e.Bounds, StringFormat.GenericDefault);
                    e.DrawFocusRectangle();
                }
                else
                {
                    // Unselected rows are striped by index parity: even indexes use the control
                    // colour and odd ones use white.
                    if (e.Index % 2 == 0)
                        e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                    else
                        e.Graphics.FillRectangle(Brushes.White, e.Bounds);

                    e.Graphics.DrawString(
                        ((ListBox)sender).Items[e.Index].ToString(),
                        e.Font, SystemBrushes.WindowText, e.Bounds, StringFormat.GenericDefault);
                }
            }
        }
    }
}
