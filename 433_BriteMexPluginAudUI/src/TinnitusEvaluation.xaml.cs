/*
 * Shows one tinnitus evaluation as a three-by-five grid of buttons, with one column per ear
 * (right, binaural, left) and one row per evaluation field, along with a note box and a date
 * button. InitializeButtons builds the buttons once and tags each one with a GridFieldId.
 * IdToButton finds a button again from ear and field through earToArrayIndex and
 * fieldToArrayIndex. UpdateWithData reads the active evaluation from the TinnitusDataHandler
 * singleton and writes the text of each cell. A click on a cell is routed by field to a list
 * popup, a typed entry, an audiometer reading or a measurement-condition popup, and each edit goes
 * to TinnitusDataHandler, not into the grid. UpdateControl swaps the right and left columns when
 * the patient-facing setting changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;

using Diag = System.Diagnostics;
using GuiTools = BriteMex.GuiTools;
using WpfCtrlLib = BriteMex.MeasureControl;
using Wpf = System.Windows;
using WpfCtrl = System.Windows.Controls;
using WpfInput = System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    // Inside the namespace: the outer namespace BriteMex.Plugin would be found before a file-level alias.
    using Plugin = BriteMex.Plugin.Aud;

    /// <summary>   Interaction logic for TinnitusEvaluation.xaml </summary>
    public partial class TinnitusEvaluation : WpfCtrlLib.MeasureControl
    {
        /// <summary>
        /// Supplies the audiometer that gridbutton_MouseButtonDown checks on every click, so it has
        /// to be set before the first button press.
        /// </summary>
        internal WpfTinnitusView Owner;

        /// <summary>
        /// Indexed [column, row]: three columns (0 right, 1 binaural, 2 left) by five rows, one
        /// per evaluation field.
        /// </summary>
        private WpfCtrl.Button[,] gridButtons;

        /// <summary>
        /// Starts true and is replaced by ActiveEvaluationEditable on each UpdateWithData; the
        /// click handler reads it to refuse edits.
        /// </summary>
        private bool dataEditable = true;
        /// <summary>
        /// Starts true to match the initial layout, where array column c sits in grid column c + 1.
        /// </summary>
        private bool lookPatientInTheEye = true;
        // The maskabilities offered: this version's members, without the other version's names.
        private static readonly List<TinnitusMaskability> maskabilities = TinnitusDataHelper.TinnitusMaskabilitys.Where(m => m <= TinnitusMaskability.Exacerbation).Distinct().ToList();
        // The inhibition characteristics offered: this version's members, without the other version's names.
        private static readonly List<TinnitusInhibChar> inhibChars = TinnitusDataHelper.TinnitusInhibChars.Where(c => c <= TinnitusInhibChar.Absent).Distinct().ToList();
        
        /// <summary>
        /// Holds the condition view of the most recently opened measurement popup; showMeasurement
        /// replaces it each time.
        /// </summary>
        private TinnitusEvaluationMeasCond meascondUi;

        /// <summary>   Initializes a new instance of the <see cref="TinnitusEvaluation" /> class.   </summary>
        public TinnitusEvaluation()
        {
            // Must run first: InitializeButtons reads Resources["GridButtonStyle"] and adds to
            // dataGrid, and both come from the XAML.
            InitializeComponent();
            // After this call, gridButtons holds all 15 cells, so IdToButton can be used.
            InitializeButtons();
        }

        /// <summary>
        /// Maps a button's array position to its field: column 0 is right, 1 binaural, 2 left, and
        /// row r is field index r. It must stay the inverse of earToArrayIndex and
        /// fieldToArrayIndex, or IdToButton will return the wrong cell.
        /// </summary>
        private GridFieldId GridFieldIdFromButton(int c, int r)
        {
            // Any column other than 0 or 1 is taken as the left ear. For example, c = 2, r = 3
            // yields Left with ResidualInhibition.
            var ear = c == 1 ? TinnitusEar.Both : c == 0 ? TinnitusEar.Right : TinnitusEar.Left;
            switch (r)
            {
            case 0:
                return new GridFieldId() { Ear = ear, Field = TinnitusEvalField.PitchMatch };
            case 1:
                return new GridFieldId() { Ear = ear, Field = TinnitusEvalField.LoudnessMatch };
            case 2:
                return new GridFieldId() { Ear = ear, Field = TinnitusEvalField.Maskability };
            case 3:
                return new GridFieldId() { Ear = ear, Field = TinnitusEvalField.ResidualInhibition };
            case 4:
                return new GridFieldId() { Ear = ear, Field = TinnitusEvalField.InhibitionCharactersitics };
            default:
                // Only rows 0 to 4 exist, so any other row means the grid loop and this switch
                // disagree.
                throw new ArgumentException("Unknwon row: " + r);
            }
        }

        /// <summary>   Ear to array index. </summary>
        ///
        /// <param name="ear">  The left tinnitus ear. </param>
        ///
        /// <returns>   The integer. </returns>
        private int earToArrayIndex(TinnitusEar ear)
        {
            // Inverse of the ear part of GridFieldIdFromButton: Right 0, Both 1, Left 2.
            switch (ear)
            {
            case TinnitusEar.Left: return 2;
            case TinnitusEar.Right: return 0;
            case TinnitusEar.Both: return 1;
            // Any unlisted ear falls back to the right column instead of throwing.
            default: return 0;
            }
        }

        /// <summary>   Field to array index. </summary>
        ///
        /// <param name="field">    The field. </param>
        ///
        /// <returns>   The integer. </returns>
        private int fieldToArrayIndex(TinnitusEvalField field)
        {
            // Inverse of the row part of GridFieldIdFromButton. Fields with no grid row throw
            // here, which is why UpdateWithData skips them.
            switch (field)
            {
            case TinnitusEvalField.PitchMatch: return 0;
            case TinnitusEvalField.LoudnessMatch: return 1;
            case TinnitusEvalField.Maskability: return 2;
            case TinnitusEvalField.ResidualInhibition: return 3;
            case TinnitusEvalField.InhibitionCharactersitics: return 4;
            default:
                throw new ArgumentException("Unknown field: " + field);
            }
        }

        /// <summary>   Id to button. </summary>
        ///
        /// <param name="ear">      The left tinnitus ear. </param>
        /// <param name="field">    The field. </param>
        ///
        /// <returns>   The WpfCtrl.Button. </returns>
        private WpfCtrl.Button IdToButton(TinnitusEar ear, TinnitusEvalField field)
        {
            // For example, (Left, ResidualInhibition) maps to column 2, row 3, the button named
            // column2_row3.
            return gridButtons[earToArrayIndex(ear), fieldToArrayIndex(field)];
        }

        private void showListBoxPopup(WpfCtrl.Button gridButton)
        {
            // Offers the choice list for one Maskability or InhibitionCharactersitics cell,
            // anchored to its button.
            GuiTools.PopupListBox listBoxPopup = GuiTools.PopupListBox.Create(owner: gridButton, addSearchBox: true, addScrollbars: true);
            // The list box carries the cell's tag so that listBox_SelectionChanged knows which ear
            // and field to write.
            listBoxPopup.ListBox.Tag = gridButton.Tag;
            TinnitusEvalField field = (gridButton.Tag as GridFieldId).Field;
            switch (field)
            {
            case TinnitusEvalField.Maskability:
                foreach (var maskibility in maskabilities)
                    listBoxPopup.AddListBoxItem(TinnitusDataHelper.ToString(maskibility), null);
                break;
            case TinnitusEvalField.InhibitionCharactersitics:
                foreach (var c in inhibChars)
                    listBoxPopup.AddListBoxItem(TinnitusDataHelper.ToString(c), null);
                break;
            // Other fields have no choice list, so no popup is shown.
            default:
                return;
            }
            // Delete and Cancel are appended after the members, so their indices are Count and
            // Count + 1; listBox_SelectionChanged depends on this order.
            listBoxPopup.AddListBoxItem(Plugin.AudStringResources.Delete, null, true);
            listBoxPopup.AddListBoxItem(Plugin.AudStringResources.Cancel, null, true);
            
            // The selection is applied only when the dialog returns true; false or null discards
            // it.
            var okCancel = listBoxPopup.ShowDialog();
            if (okCancel.HasValue && okCancel.Value == true)
                listBox_SelectionChanged(listBoxPopup.ListBox);
        }

        private void showEntryField(WpfCtrl.Button gridButton)
        {
            // Puts a temporary text box over the clicked cell for typing a value; it is removed
            // again on Return, Escape or loss of focus.
            var textbox = new WpfCtrl.TextBox();
            textbox.Style = noteTextBox.Style;
            textbox.FontStyle = noteTextBox.FontStyle;
            textbox.FontSize = noteTextBox.FontSize;
            textbox.FontWeight = noteTextBox.FontWeight;
            // MaxLength limits the entry to 10 characters.
            textbox.MaxLength = 10;
            // NaN width and height make the box size automatically, so the stretch alignments fill
            // the cell.
            textbox.Width = Double.NaN;
            textbox.Height = Double.NaN;
            textbox.Text = gridButton.Content as String;
            textbox.HorizontalAlignment = Wpf.HorizontalAlignment.Stretch;
            textbox.VerticalAlignment = Wpf.VerticalAlignment.Stretch;
            textbox.VerticalContentAlignment = Wpf.VerticalAlignment.Center;
            // Takes the button's grid cell, which can differ from its array column after
            // updateLookingInTheEye.
            WpfCtrl.Grid.SetColumn(textbox, WpfCtrl.Grid.GetColumn(gridButton));
            WpfCtrl.Grid.SetRow(textbox, WpfCtrl.Grid.GetRow(gridButton));
            dataGrid.Children.Add(textbox);
            textbox.LostKeyboardFocus += textbox_LostKeyboardFocus;
            textbox.KeyDown += new WpfInput.KeyEventHandler(textbox_KeyDown);
            textbox.Tag = gridButton.Tag;
            // Focusing now means that the loss of focus handled by textbox_LostKeyboardFocus marks
            // the end of the edit.
            textbox.Focus();
        }

        private void textbox_KeyDown(object sender, WpfInput.KeyEventArgs e)
        {
            var textbox = sender as WpfCtrl.TextBox;
            switch (e.Key)
            {
            case WpfInput.Key.Return:
                // Return only removes the box; the value is committed by
                // textbox_LostKeyboardFocus, which stays subscribed.
                dataGrid.Children.Remove(textbox);
                break;
            case WpfInput.Key.Escape:
                // Unsubscribing before removal stops textbox_LostKeyboardFocus from committing, so
                // Escape discards the typed text.
                textbox.LostKeyboardFocus -= textbox_LostKeyboardFocus;
                dataGrid.Children.Remove(textbox);
                break;
                    
            }
        }

        private void textbox_LostKeyboardFocus(object sender, WpfInput.KeyboardFocusChangedEventArgs e)
        {
            var textbox = sender as WpfCtrl.TextBox;
            var t = textbox.Tag as GridFieldId;
            // The overlay is removed whatever follows, so a failed parse leaves the cell as it
            // was.
            dataGrid.Children.Remove(textbox);

            TinnitusEvalField field = t.Field;
            switch (field)
            {
            case TinnitusEvalField.ResidualInhibition:
                double val;
                // Only residual inhibition is committed. Text that TryParseTimeString rejects is
                // dropped without a message.
                if (StringUtil.TryParseTimeString(textbox.Text, out val))
                    TinnitusDataHandler.Instance.NewManualEntryResidualInhibition(val, t.Ear);
                break;
            }
        }

        private void showMeasurement(WpfCtrl.Button gridButton)
        {
            // Builds a popup that shows the stored measurement conditions of one cell, centred on
            // its button.
            var popup = new WpfCtrl.Primitives.Popup();
            meascondUi = new TinnitusEvaluationMeasCond();
            meascondUi.Tag = gridButton.Tag;
            // With StaysOpen false, the popup closes when the user clicks outside it.
            popup.StaysOpen = false;
            popup.Child = meascondUi;
            popup.PlacementTarget = gridButton;
            popup.Placement = WpfCtrl.Primitives.PlacementMode.Center;
            var tag = gridButton.Tag as GridFieldId;
            TinnitusEvalField field = tag.Field;
            switch (field)
            {
            case TinnitusEvalField.PitchMatch:
            case TinnitusEvalField.LoudnessMatch:
                // Pitch and loudness read their condition from the ear's entry for that field; a
                // value that is not a TinnitusMeasCond becomes null.
                var cond = TinnitusDataHandler.Instance.ActiveEvaluation[tag.Ear][tag.Field] as TinnitusMeasCond;
                meascondUi.Update(cond, tag.Ear, tag.Field);
                break;
            case TinnitusEvalField.ResidualInhibition:
                // Residual inhibition keeps its condition in a separate member,
                // ResidualInhibitionMeasCond.
                var rescond = TinnitusDataHandler.Instance.ActiveEvaluation[tag.Ear].ResidualInhibitionMeasCond;
                meascondUi.Update(rescond, tag.Ear, tag.Field);
                break;
            default:
                // Other fields have no measurement condition, so the popup is never opened.
                return;
            }
            popup.IsOpen = true;
        }

        private void InitializeButtons()
        {
            // Indices run from 0 to 2 and 0 to 4, and the grid cell is one past each, as in
            // SetColumn and SetRow below.
            gridButtons = new WpfCtrl.Button[3, 5]; // column, row
            for (int c = 0; c < 3; c++) // c = column
            {
                for (int r = 0; r < 5; r++) // r = row
                {
                    var button = new WpfCtrl.Button();
                    button.Style = Resources["GridButtonStyle"] as Wpf.Style;
                    // Gives names like column0_row0 through column2_row4.
                    button.Name = "column" + c + "_row" + r;
                    button.HorizontalContentAlignment = Wpf.HorizontalAlignment.Right;
                    button.IsTabStop = false;

                    // Row 0 (Pitch match) shows a dot. Other rows hold plain text that SetContent writes.
                    if (r == 0)
                    {
                        // The dot takes its colour from the column, and SetContentOnSymbolButton
                        // hides it while the text is empty.
                        button.Content = GetGridWithSymbol(c, false);
                        SetContentOnSymbolButton((WpfCtrl.Grid) button.Content, "");
                    }

                    // Uses the preview event, so the handler runs before the button's own click
                    // handling and can mark the event handled.
                    button.PreviewMouseDown += gridbutton_MouseButtonDown;
                    button.Tag = GridFieldIdFromButton(c, r);
                    WpfCtrl.Grid.SetColumn(button, c + 1);
                    WpfCtrl.Grid.SetRow(button, r + 1);
                    dataGrid.Children.Add(button);
                    gridButtons[c, r] = button;
                }
            }
        }

        /// <summary>
        /// Builds a two-column cell content: a 20-pixel symbol and a 62-pixel text label.
        /// SetContentOnSymbolButton depends on this child order, symbol first and text second.
        /// </summary>
        private static WpfCtrl.Grid GetGridWithSymbol(int columnIndex, bool displayT)
        {
            var brush = GetBrush(columnIndex);

            var symbol = new WpfCtrl.Label
            {
                Foreground = brush,
                FontWeight = Wpf.FontWeights.Bold
            };
            // With displayT set, the symbol is a letter T; otherwise it is a filled 6-by-6 dot.
            if (displayT)
                symbol.Content = "T";
            else
                symbol.Content = new System.Windows.Shapes.Ellipse { Fill = brush, Stroke = brush, StrokeThickness = 1, Width = 6, Height = 6 };
            symbol.VerticalContentAlignment = Wpf.VerticalAlignment.Center;
            symbol.MaxWidth = 20;
            symbol.SetValue(WpfCtrl.Grid.ColumnProperty, 0);

            var niceString = new WpfCtrl.Label();
            niceString.Width = 62;
            // The negative left margin pulls the text 10 pixels into the symbol's column.
            niceString.Margin = new Wpf.Thickness(-10, 0, 0, 0);
            niceString.HorizontalContentAlignment = Wpf.HorizontalAlignment.Right;
            niceString.SetValue(WpfCtrl.Grid.ColumnProperty, 1);

            return new WpfCtrl.Grid
            {
                ColumnDefinitions =
                    {
                        new WpfCtrl.ColumnDefinition { Width = new Wpf.GridLength(20, Wpf.GridUnitType.Pixel) },
                        new WpfCtrl.ColumnDefinition { Width = new Wpf.GridLength(62, Wpf.GridUnitType.Pixel) }
                    },
                Children = { symbol, niceString }
            };
        }

        /// <summary>
        /// Column 0 (right ear) is red, column 1 (binaural) is black and column 2 (left ear) is
        /// blue.
        /// </summary>
        private static Wpf.Media.Brush GetBrush(int columnIndex)
        {
            if (columnIndex == 0)
                return Wpf.Media.Brushes.Red;
            if (columnIndex == 1)
                return Wpf.Media.Brushes.Black;
            // Any index other than 0 or 1 gets blue, as the left column does.
            return Wpf.Media.Brushes.Blue;
        }

        private void gridbutton_MouseButtonDown(object sender, WpfInput.MouseButtonEventArgs e)
        {
            // A null result from the license check counts as not licensed.
            bool supportsExternalControl = AudService.Instance.FeatureLicenseCntrl.IsFeatureEnabled(License.ControledFeatures.ExternalDeviceControl) ?? false;

            // Left clicks are only handled while a licensed, externally controllable audiometer is connected
            if (Owner.Audiometer == null || !Owner.Audiometer.Connected || !Owner.Audiometer.DeviceCapabilities.CanBeControlled || !supportsExternalControl)
            {
                // Right and middle clicks continue without a controllable audiometer, so
                // conditions can still be viewed and list fields edited.
                if (e.ChangedButton == WpfInput.MouseButton.Left)
                    return;
            }
            
            var button = sender as WpfCtrl.Button;
            var tag = button.Tag as GridFieldId;

            TinnitusEvalField field = tag.Field;
            // Any click except a right click is refused on read-only data. This early return
            // leaves the event unhandled.
            if (e.ChangedButton != WpfInput.MouseButton.Right && !dataEditable)
            {
                BriteMex.GuiTools.PopupMessage.Show(WpfStringResource.NotEditable,button);
                return;
            }
            switch (field)
            {
            case TinnitusEvalField.Maskability:
            case TinnitusEvalField.InhibitionCharactersitics:
                // Only reached by a right click here, since other clicks on read-only data have
                // already returned.
                if (!dataEditable)
                    BriteMex.GuiTools.PopupMessage.Show(WpfStringResource.NotEditable, button);
                else
                    showListBoxPopup(button);
                break;
            case TinnitusEvalField.PitchMatch:
            case TinnitusEvalField.LoudnessMatch:
                if (e.ChangedButton != WpfInput.MouseButton.Right)
                {
                    // This connection check reads AudService.Instance.Audiometer and not
                    // Owner.Audiometer.
                    if (Plugin.Logic.AudService.Instance.Audiometer == null || !Plugin.Logic.AudService.Instance.Audiometer.Connected)
                    {
                        BriteMex.GuiTools.PopupMessage.Show(WpfStringResource.NotConnected, button);
                    }
                    else
                    {
                        // Add Data from Audiometer
                        TinnitusDataHandler.Instance.NewEvaluationEntryFromAudiometer(tag.Ear, tag.Field);
                    }
                }
                else
                {
                    showMeasurement(button);
                }
                break;
            case TinnitusEvalField.ResidualInhibition:
                if (e.ChangedButton != WpfInput.MouseButton.Right)
                    showEntryField(button);
                else
                {
                    showMeasurement(button);
                }
                break;
            }
            // Set only on the paths that reach the switch.
            e.Handled = true;
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="lb">
        /// The lb.
        /// </param>
        private void listBox_SelectionChanged(WpfCtrl.ListBox lb)
        {
            // Nothing selected (index -1) means nothing to write.
            if (lb.SelectedIndex == -1)
                return;
            GridFieldId tag = lb.Tag as GridFieldId;

            object newVal = null;
            
            if (tag.Field == TinnitusEvalField.Maskability)
            {
                // Index Count + 1 is Cancel; index Count is Delete, which writes null. Any lower
                // index picks the offered member at that position.
                if (lb.SelectedIndex == maskabilities.Count + 1)
                    return;
                newVal = lb.SelectedIndex == maskabilities.Count ? null : (object)maskabilities[lb.SelectedIndex];
            }
            else if (tag.Field == TinnitusEvalField.InhibitionCharactersitics)
            {
                if (lb.SelectedIndex == inhibChars.Count + 1)
                    return;
                // As with maskability: with, for example, 3 characteristics, 0 to 2 pick a member,
                // 3 deletes and 4 cancels.
                newVal = lb.SelectedIndex == inhibChars.Count ? null : (object)inhibChars[lb.SelectedIndex];
            }

            // A Delete choice sends null for the field.
            TinnitusDataHandler.Instance.NewEvaluationEntry(tag.Ear, tag.Field, newVal);
        }

        private void updateLookingInTheEye()
        {
            // When not facing the patient, the right label moves from grid column 1 to 3 and the
            // left label moves from 3 to 1.
            rightLabel.SetValue(WpfCtrl.Grid.ColumnProperty, lookPatientInTheEye ? 1 : 3);
            leftLabel.SetValue(WpfCtrl.Grid.ColumnProperty, lookPatientInTheEye ? 3 : 1);
            // Steps over columns 0 and 2 only, so the binaural column stays in grid column 2.
            for (int c = 0; c < 3; c += 2)
            {
                for (int r = 0; r < 5; r++)
                {
                    // When mirrored, 2 - c + 1 sends array column 0 to grid column 3 and column 2
                    // to grid column 1. Array indices are unchanged, so IdToButton is not
                    // affected.
                    WpfCtrl.Grid.SetColumn(gridButtons[c,r], lookPatientInTheEye ? c + 1 : 2 - c + 1);
                }
            }
        }

        /// <summary>
        /// Updates the with data.
        /// </summary>
        public void UpdateWithData()
        {
            // Re-reads the whole active evaluation and rewrites every cell, the note and the
            // editable state.
            var eval = TinnitusDataHandler.Instance.ActiveEvaluation;

            // The date is refreshed even while the note is being edited.
            dateButton.Content = eval != null ? ToDateTimeString(eval.DateTime) : "";
            // While noteTextBox_TextChanged is passing the note on, the rest of the refresh is
            // skipped, so the text being typed is not overwritten.
            if (myOwnChangeIsActive)
                return;

            noteTextBox.Text = eval != null ? eval.Note : "";
            dataEditable = TinnitusDataHandler.Instance.ActiveEvaluationEditable;

            // Visits each ear and field pair that TinnitusDataHelper lists and fills the matching
            // cell.
            foreach (TinnitusEar ear in TinnitusDataHelper.TinnitusEars)
            {
                foreach (TinnitusEvalField field in TinnitusDataHelper.TinnitusEvalFields)
                {
                    switch (field)
                    {
                    // The fields the grid has no row for; IdToButton would throw for them.
                    case TinnitusEvalField.HearingThreshold:
                    case TinnitusEvalField.MaskingNoiseThreshold:
                    case TinnitusEvalField.MinimumMaskingLevel:
                    case TinnitusEvalField.ResidualInhibitionMeasCond:
                        continue;
                    default:
                        SetContent(ear, field, eval);
                        break;
                    }
                }
            }
            // The note box follows the same editable state as the grid.
            noteTextBox.IsReadOnly = !dataEditable;
        }

        /// <summary>
        /// Sets the content.
        /// </summary>
        /// <param name="ear">
        /// The left tinnitus ear.
        /// </param>
        /// <param name="field">
        /// The field.
        /// </param>
        /// <param name="eval">
        /// The eval.
        /// </param>
        private void SetContent(TinnitusEar ear, TinnitusEvalField field, TinnitusEvalData eval)
        {
            // The button text comes from TinnitusHelper.NiceString for the given evaluation, ear
            // and field.
            string niceString = TinnitusHelper.NiceString(eval, ear, field);
            WpfCtrl.Button button = IdToButton(ear, field);

            switch (field)
            {
            case TinnitusEvalField.PitchMatch:
                // Pitch-match cells hold the symbol grid built by InitializeButtons, so only the
                // label inside is changed.
                var grid = button.Content as WpfCtrl.Grid;
                if (grid != null)
                {
                    SetContentOnSymbolButton(grid, niceString);
                    return;
                }
                // If the content is no longer a grid, plain text is written instead.
                button.Content = niceString;
                break;
            default:
                button.Content = niceString;
                break;
            }
        }

        private void SetContentOnSymbolButton(WpfCtrl.Grid buttonGrid, string niceString)
        {
            // Hidden, unlike Collapsed, keeps the symbol's 20-pixel space, so the text does not
            // shift when the dot appears.
            buttonGrid.Children[0].Visibility = String.IsNullOrEmpty(niceString) ? Wpf.Visibility.Hidden : Wpf.Visibility.Visible;
            ((WpfCtrl.Label)buttonGrid.Children[1]).Content = niceString;
        }

        /// <summary>   Updates the control described by config. </summary>
        ///
        /// <param name="config">   The configuration. </param>
        public void UpdateControl(Plugin.Data.Configuration.IConfiguration config)
        {
            // Re-lays out the columns only when the setting actually changes.
            if (lookPatientInTheEye != config.PluginConfiguration.LookPatientInTheEye)
            {
                lookPatientInTheEye = config.PluginConfiguration.LookPatientInTheEye;
                updateLookingInTheEye();
            }
        }

        private void newButton_Click(object sender, Wpf.RoutedEventArgs e)
        {
            TinnitusDataHandler.Instance.CreateNewEvaluation();
        }

        /// <summary>
        /// True only while noteTextBox_TextChanged is passing the note to TinnitusDataHandler.
        /// </summary>
        private bool myOwnChangeIsActive;

        private void noteTextBox_TextChanged(object sender, WpfCtrl.TextChangedEventArgs e)
        {
            // Stops re-entry if the handler is raised again while a note is being passed on.
            if (myOwnChangeIsActive)
                return;
            myOwnChangeIsActive = true;
            try
            {
                TinnitusDataHandler.Instance.NewEvaluationNote(noteTextBox.Text);
            }
            finally
            {
                // The finally block clears the flag even if NewEvaluationNote throws, so later
                // refreshes are not blocked.
                myOwnChangeIsActive = false;
            }
        }

        private static string ToDateTimeString(DateTime dt)
        {
            // Uses the current culture's short date and short time joined by a comma, for example
            // "3/5/2021, 2:30 PM" under en-US.
            return dt.ToShortDateString() + ", " + dt.ToShortTimeString();
        }

        private void dateButton_Click(object sender, Wpf.RoutedEventArgs e)
        {
            var evaluationDates = TinnitusDataHandler.Instance.GetEvaluationDates(true);
            // With fewer than two dates there is nothing to switch to, so no list is shown.
            if (evaluationDates.Count < 2)
                return;

            var dateBox = GuiTools.PopupListBox.Create(owner: dateButton, addSearchBox: true, addScrollbars: false);
            foreach (var dt in evaluationDates)
            {
                // Each item carries its DateTime as tag, and this is read back when an item is
                // selected.
                dateBox.AddListBoxItem(ToDateTimeString(dt), dt);
            }
            var okCancel = dateBox.ShowDialog();
            if (okCancel.HasValue && okCancel.Value == true)
            {
                WpfCtrl.ListBox lb = dateBox.ListBox;
                if (lb.SelectedIndex > -1)
                {
                    var lbi = lb.Items[lb.SelectedIndex] as WpfCtrl.ListBoxItem;
                    // The boxed DateTime is unboxed into a nullable DateTime to choose the active
                    // evaluation.
                    TinnitusDataHandler.Instance.ActiveEvaluationDateTime = (DateTime?)lbi.Tag;
                }
            }
        }
        
        /// <summary>
        /// Identifies a cell by ear and field. It is set as the tag of grid buttons and copied to
        /// list boxes, overlay text boxes and condition views.
        /// </summary>
        private class GridFieldId
        {
            public TinnitusEar Ear;
            public TinnitusEvalField Field;
        }

    }
}
