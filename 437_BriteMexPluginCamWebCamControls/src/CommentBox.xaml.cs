/*
 * A comment editor: a wrapping multi-line TextBox inside a scrolling GroupBox, with a context menu
 * of standard editing commands. SetComments loads text without it counting as an edit. Typing
 * afterwards raises TextChanged and sets TextHasBeenChangedManually. Keyboard focus entering the
 * text box is reported through CommentBoxGotFocus.
 */
using System;
using BriteMex.Plugin.Cam.Common;
using BriteMex.MeasureControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BriteMex.Plugin.Cam.WebCamControls
{
    // WPF's Visibility, not BriteMex.Plugin.Visibility of the enclosing namespace
    using Visibility = System.Windows.Visibility;

    public partial class CommentBox : BriteMex.MeasureControl.MeasureControl
    {
        readonly TextBox textbox;
        readonly GroupBox groupbox;
        readonly ScrollViewer commentScrollViewer;

        public string Text
        {
            get { return textbox.Text;  }
            set { textbox.Text = value; }
        }

        public bool IsReadOnly                  { get { return textbox.IsReadOnly; } }
        /// <summary>
        /// Becomes true on the first forwarded text change and is reset to false only by
        /// SetComments.
        /// </summary>
        public bool TextHasBeenChangedManually  { get; private set; }

        /// <summary>
        /// Empty default handlers let these events be raised without a null check.
        /// </summary>
        public event TextChangedEventHandler TextChanged = delegate { };
        /// <summary>
        /// SetComments clears this while it assigns Text, so its own change is neither forwarded
        /// nor counted as manual.
        /// </summary>
        bool isTextChangedActive = true;

        public event EventHandler CommentBoxGotFocus = delegate { };

        public CommentBox()
        {
            // Must run first: it creates mainGrid, which the groupbox is added to at the end of
            // the constructor.
            InitializeComponent();

            textbox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                FontFamily = new FontFamily("Microsoft Sans Serif"),
                FontSize = 11f,
                ContextMenu = CreateContextMenu(),
                IsReadOnlyCaretVisible = false
            };
            // Display mode uses GDI-compatible text metrics, which keep small text sharper.
            TextOptions.SetTextFormattingMode(textbox, TextFormattingMode.Display);
            textbox.TextChanged += OnTextChanged;
            // Raised with this control as sender and empty event data, so listeners never see the
            // inner TextBox.
            textbox.GotKeyboardFocus += (sender, e) => CommentBoxGotFocus(this, EventArgs.Empty);

            commentScrollViewer = new ScrollViewer { Content = textbox };
            groupbox = new GroupBox { Header = StringResources.Comments, Content = commentScrollViewer, BorderBrush = Brushes.Transparent};

            Grid.SetRow(groupbox, 0);
            Grid.SetColumn(groupbox, 0);

            mainGrid.Children.Add(groupbox);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (isTextChangedActive)
            {
                TextChanged(sender, e);
                TextHasBeenChangedManually = true;
            }
        }

        public void SetComments(string text, bool isReadOnly)
        {
            // Order matters: the flag is off while Text is set, and TextHasBeenChangedManually is
            // reset afterwards, so loading never looks like a user edit.
            isTextChangedActive = false;

            Text = text;
            TextHasBeenChangedManually = false;

            isTextChangedActive = true;

            textbox.IsReadOnly = isReadOnly;

            // Every call also shows the control and changes the header to mark read-only comments.
            Visibility = Visibility.Visible;

            groupbox.Header = isReadOnly
                              ? StringResources.CommentsReadOnly
                              : StringResources.Comments;
        }

        /// <summary>
        /// Built anew on each call, so each CommentBox gets its own menu, grouped by separators
        /// into undo/redo, clipboard commands and select all.
        /// </summary>
        static ContextMenu CreateContextMenu()
        {
            var undoMenuItem    = new MenuItem { Header = StringResources.Undo,     Command = ApplicationCommands.Undo  };
            var redoMenuItem    = new MenuItem { Header = StringResources.Redo,     Command = ApplicationCommands.Redo  };
            var cutMenuItem     = new MenuItem { Header = StringResources.Cut,      Command = ApplicationCommands.Cut   };
            var copyMenuItem    = new MenuItem { Header = StringResources.Copy,     Command = ApplicationCommands.Copy  };
            var pasteMenuItem   = new MenuItem { Header = StringResources.Paste,    Command = ApplicationCommands.Paste };
            var deleteMenuItem  = new MenuItem { Header = StringResources.Delete,   Command = ApplicationCommands.Delete};
            var selectAllMenuItem = new MenuItem { Header = StringResources.SelectAll, Command = ApplicationCommands.SelectAll};

            return new ContextMenu
            {
                Items = 
                {
                    undoMenuItem,   redoMenuItem,
                    new Separator(),
                    cutMenuItem,    copyMenuItem,   pasteMenuItem, deleteMenuItem,
                    new Separator(),
                    selectAllMenuItem
                }
            };
        }

        void CommandBinding_CanExecute( object sender, CanExecuteRoutedEventArgs e )
        {
            // Always allows the command, whatever the sender or focus.
            e.CanExecute = true;
        }

        void CommandBinding_Executed( object sender, ExecutedRoutedEventArgs e )
        {
            // Runs EditingCommands.Delete with no parameter on whichever element currently has
            // keyboard focus, which need not be this control's TextBox.
            EditingCommands.Delete
                .Execute( null, Keyboard.FocusedElement );
        }
    }
}
