/*
 * Extends the WPF RichTextBox with two bindable properties, a current font family and a current
 * foreground brush, and applies them to typed text. On each text input it reads its DataContext as
 * the view model. If that model reports a pending font or colour change, the typed text goes into
 * a new Run formatted with the current properties, and the model's flags are reset. Otherwise
 * input takes the normal RichTextBox path, so the properties are read only on the keystroke that
 * finds a flag set.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;

namespace NorsaVel.RtfUtility
{
    public class RichTextBoxExtended : RichTextBox
    {
        /// <summary>
        /// Registered two-way by default so a binding to this property writes the chosen font back
        /// to its source; the default is Arial when nothing is bound.
        /// </summary>
        public static readonly DependencyProperty CurrentFontFamilyProperty =
            DependencyProperty.Register("CurrentFontFamily", typeof( System.Windows.Media.FontFamily), typeof( RichTextBoxExtended),
                        new FrameworkPropertyMetadata(new FontFamily("Arial"), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentFontChanged));

        public System.Windows.Media.FontFamily CurrentFontFamily
        {
            get { return (FontFamily)GetValue(CurrentFontFamilyProperty); }
            set { SetValue(CurrentFontFamilyProperty, value); }
        }
        private static void OnCurrentFontChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Same pattern as the font property: two-way by default, with a black brush as the default
        /// value.
        /// </summary>
        public static readonly DependencyProperty CurrentFontColorProperty =
            DependencyProperty.Register("CurrentFontColor"
            , typeof(System.Windows.Media.SolidColorBrush), typeof(RichTextBoxExtended)
              , new FrameworkPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.Black), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
              , OnCurrentColorChanged));

        public System.Windows.Media.SolidColorBrush CurrentFontColor
        {
            get { return (SolidColorBrush)GetValue(CurrentFontColorProperty); }
            set { SetValue(CurrentFontColorProperty, value); }
        }
        private static void OnCurrentColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Flags are one-shot, so only the first input after a font or colour change builds a new
        /// formatted run.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            IRtfDocumentViewModel vm = this.DataContext as IRtfDocumentViewModel;
            bool done = false;
            if (vm != null)
            {
                if (vm.ColorChanged || vm.FontChanged)
                {
                    // Typed text replaces a selection, so the selected text is cleared before the
                    // new run is inserted.
                    if (!Selection.IsEmpty)
                        Selection.Text = string.Empty;
                    // The forward insertion position gives a spot where a Run can be created even
                    // when the caret sits on an element boundary.
                    TextPointer caretPos = CaretPosition.GetInsertionPosition(LogicalDirection.Forward);
                    SolidColorBrush color = this.CurrentFontColor;
                    Run r = new Run(e.Text, caretPos);
                    r.FontFamily = this.CurrentFontFamily;
                    r.Foreground = color;
                    // Clearing both flags sends the next keystroke to the base handler.
                    vm.ColorChanged = false;
                    vm.FontChanged = false;
                    // Moving the caret past the new run places following input after it rather
                    // than before it.
                    this.CaretPosition = r.ContentEnd;
                    done = true;
                }
            }
            // With no view model, or with neither flag set, the base RichTextBox inserts the text
            // as usual.
            if (!done)
                base.OnTextInput(e);
        }

    }
}
