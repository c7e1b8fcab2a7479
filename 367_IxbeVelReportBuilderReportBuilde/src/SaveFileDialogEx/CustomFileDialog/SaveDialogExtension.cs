/*
 * Builds a small WPF form of two labelled text boxes. They start with the constructor's title and
 * description, and their edited text is read back through ReportTitle and ReportDescription. Label
 * texts come from the assembly's resources through the nested Lang class.
 */
using System.Windows;
using System.Windows.Controls;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog
{
    /// <summary>
    /// The section shown beside the save dialog, where the report's title and description are
    /// typed; it starts with the values it is given.
    /// </summary>
    [GenerateLangText("TitleLabel", "Report title")]
    [GenerateLangText("DescriptionLabel", "Report description")]
    public class SaveDialogExtension : UserControl
    {
        private readonly TextBox _titleBox;
        private readonly TextBox _descriptionBox;

        public SaveDialogExtension(string reportTitle, string reportDescription)
        {
            // Null input gives an empty box rather than a null Text.
            _titleBox = new TextBox { Text = reportTitle ?? string.Empty, Margin = new Thickness(0, 2, 0, 8) };
            // The description box takes Enter as a new line, wraps, and stays 120 high, showing a
            // scroll bar once the text grows past that.
            _descriptionBox = new TextBox
            {
                Text = reportDescription ?? string.Empty,
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                Height = 120,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Margin = new Thickness(0, 2, 0, 0)
            };

            // The fixed width of 220 plus margins sets the section's width, and SaveFileDialog<T>
            // widens the dialog by that amount.
            var panel = new StackPanel { Margin = new Thickness(8), Width = 220 };
            panel.Children.Add(new Label { Content = Lang.TitleLabel(), Padding = new Thickness(0) });
            panel.Children.Add(_titleBox);
            panel.Children.Add(new Label { Content = Lang.DescriptionLabel(), Padding = new Thickness(0) });
            panel.Children.Add(_descriptionBox);
            Content = panel;
        }

        /// <summary>
        /// Returns the box's current text, so reading it after the dialog closes gives what the
        /// user typed.
        /// </summary>
        public string ReportTitle
        {
            get { return _titleBox.Text; }
        }

        public string ReportDescription
        {
            get { return _descriptionBox.Text; }
        }

        /// <summary>
        /// Looks up label texts by key in the SaveDialogExtension resources. A missing key throws
        /// InvalidOperationException, and since the constructor calls these methods, the control
        /// cannot be built without both texts.
        /// </summary>
        private static class Lang
        {
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.SaveFileDialogEx.CustomFileDialog.SaveDialogExtension", typeof(SaveDialogExtension).Assembly);

            public static string TitleLabel()
            {
                string s = _rm.GetString("TitleLabel");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: TitleLabel"); }
                return s;
            }

            public static string DescriptionLabel()
            {
                string s = _rm.GetString("DescriptionLabel");
                if (s == null) { throw new System.InvalidOperationException("Could not find string resource with key: DescriptionLabel"); }
                return s;
            }
        }
    }
}
