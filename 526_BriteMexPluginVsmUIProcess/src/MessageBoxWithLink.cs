using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// A message with a link in it (a missing component and where to get it): the leading text,
    /// the link, the trailing text; clicking the link opens its address.
    /// </summary>
    public class MessageBoxWithLink : Form
    {
        public MessageBoxWithLink(string title, string leadingText, string linkText, string trailingText, Uri url)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 140);

            var link = new LinkLabel { Dock = DockStyle.Top, Height = 90, Padding = new Padding(8) };
            link.Text = leadingText + linkText + trailingText;
            link.LinkArea = new LinkArea((leadingText ?? string.Empty).Length, (linkText ?? string.Empty).Length);
            link.LinkClicked += delegate { System.Diagnostics.Process.Start(url.AbsoluteUri); };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Location = new Point(ClientSize.Width - ok.Width - 10, ClientSize.Height - ok.Height - 10);
            Controls.Add(ok);
            Controls.Add(link);
            AcceptButton = ok;
        }
    }
}
