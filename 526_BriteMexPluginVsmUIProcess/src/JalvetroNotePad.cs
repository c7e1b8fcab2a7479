using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// The "text to read" window of the simulators and the speech map: a text file shown in the
    /// font the user chose, for the client to read aloud. The view keeps the file, font and
    /// window position in its settings (ActualFile, TextFont, Rectangle).
    /// </summary>
    public class JalvetroNotePad : Form
    {
        private readonly RichTextBox text = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None };
        private readonly MenuStrip menu = new MenuStrip();
        private string actualFile;

        public JalvetroNotePad()
        {
            var file = new ToolStripMenuItem(OdsResourceManager.Instance.GetString("strNotePadFile"));
            file.DropDownItems.Add(OdsResourceManager.Instance.GetString("strNotePadOpen"), null, delegate { OpenFile(); });
            file.DropDownItems.Add(OdsResourceManager.Instance.GetString("strNotePadFont"), null, delegate { ChooseFont(); });
            menu.Items.Add(file);
            Controls.Add(text);
            Controls.Add(menu);
            MainMenuStrip = menu;
            Text = OdsResourceManager.Instance.GetString("strNotePadTitle");
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            KeyPreview = true;
            KeyDown += JalvetroNotePad_KeyDown;
        }

        public string HelpNamespace { get; set; }

        public string HelpKeyword { get; set; }

        public Font TextFont
        {
            get { return text.Font; }
            set
            {
                if (value != null)
                    text.Font = value;
            }
        }

        /// <summary>The text file shown (empty: none); setting it loads the file.</summary>
        public string ActualFile
        {
            get { return actualFile; }
            set
            {
                actualFile = value;
                text.Text = !string.IsNullOrEmpty(value) && File.Exists(value) ? File.ReadAllText(value) : string.Empty;
            }
        }

        /// <summary>The window's place on the screen (empty: where Windows puts it).</summary>
        public Rectangle Rectangle
        {
            get { return Bounds; }
            set
            {
                if (!value.IsEmpty)
                    Bounds = value;
            }
        }

        private void OpenFile()
        {
            using (var dialog = new OpenFileDialog { Filter = "Text (*.txt)|*.txt|*.*|*.*" })
            {
                if (!string.IsNullOrEmpty(actualFile))
                    dialog.InitialDirectory = Path.GetDirectoryName(actualFile);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ActualFile = dialog.FileName;
            }
        }

        private void ChooseFont()
        {
            using (var dialog = new FontDialog { Font = TextFont })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    TextFont = dialog.Font;
            }
        }

        private void JalvetroNotePad_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1 && HelpNamespace != null)
                Help.ShowHelp(this, HelpNamespace, HelpNavigator.KeywordIndex, HelpKeyword);
        }
    }
}
