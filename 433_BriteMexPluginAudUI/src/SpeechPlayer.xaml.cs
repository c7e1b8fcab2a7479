/*
 * A WPF control for a speech test player, with a combo box for speech material, a combo box for
 * the word list, play, pause and stop buttons, and either plus/minus score buttons or up to ten
 * phoneme score buttons. Button clicks go straight to the SpeechTestHandler.Instance singleton.
 * Selection changes and configuration go to a SpeechPlayerViewModel, which the constructor creates
 * and gives a reference back to this control. The State dependency property holds one of the
 * flag-only ISpeechPlayerState classes at the end of the file. The selection helpers keep both
 * combo boxes, the tooltip and the Previous/Next enabled flags in step.
 */
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;



namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for SpeechPlayer.xaml
    /// </summary>
    public partial class SpeechPlayer : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Assigned in the constructor before State is first set, because the State setter reads
        /// viewModel.config; the handlers that test it for null cover calls that arrive before it
        /// is assigned.
        /// </summary>
        private readonly SpeechPlayerViewModel viewModel;
        /// <summary>
        /// Ten buttons created once, whose index is also the score each one sends.
        /// </summary>
        private Button[] phonemeScoreButtons;
        /// <summary>
        /// The mode last applied by SetScoreMode; it starts at the enum's default value.
        /// </summary>
        private ScoreCounterMode scoreCounterMode;
        /// <summary>
        /// The highest phoneme button index in use, so buttons 0 to this value (inclusive) are
        /// shown; it must stay at 9 or below, because loops index phonemeScoreButtons up to it.
        /// </summary>
        private int maxNumberOfPhonemes;


        public SpeechPlayer()
        {
            // Binding to the control itself lets the XAML read State, the enabled flags and the
            // item collections directly.
            DataContext = this;
            this.InitializeComponent();
            // This runs after InitializeComponent because it needs the defaultButtonStyle resource
            // and playDock, both of which come from the XAML.
            this.InitializePhonemeScoreButtons();
            // The material list starts with only the browser entry, which
            // SpeechMaterialSelector_DropDownOpened uses to open the file browser.
            this.SpeechMaterialSelectorItems = new ObservableCollection<SpeechPlayerItem>() { SpeechPlayerItem.GetBrowserItem() };
            this.WordListSelectorItems = new ObservableCollection<SpeechPlayerItem>();

            viewModel = new SpeechPlayerViewModel();
            viewModel.SetPlayer(this);
            // This goes through the State setter, so live speech or a line-in source can replace
            // the not-ready state.
            this.State = new SpeechPlayerNotReadyToPlayState();
        }

        private void InitializePhonemeScoreButtons()
        {
            // Fixed at ten, so at most the scores 0 to 9 can be offered.
            this.phonemeScoreButtons = new Button[10];

            for (int i = 0; i < this.phonemeScoreButtons.Length; i++)
            {
                // If the resource is missing or is not a Style, the cast gives null and the button
                // keeps its default look.
                Style defaultUiStyle = Resources["defaultButtonStyle"] as Style;

                Button b = new Button()
                {
                    Style = defaultUiStyle,
                    Visibility = Visibility.Collapsed,
                    IsEnabled = true,
                    Content = i.ToString(),
                    Width = 20,
                    Margin = new Thickness(0, 2, 0, 2),
                    Tag = i
                };
                b.Click += new System.Windows.RoutedEventHandler(phonemeButton_Click);

                // Inserting at index i places the ten buttons, in order, ahead of the children the
                // XAML already put in playDock.
                this.playDock.Children.Insert(i, b);
                this.phonemeScoreButtons[i] = b;
            }
        }

        private void phonemeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tag holds the button's index as a boxed int, so the button labelled 3 sends
            // ScorePhoneme(3).
            int n = (int) (sender as Button).Tag;
            SpeechTestHandler.Instance.ScorePhoneme(n);
        }


        /// <summary>
        /// The empty default handler lets FireCommand raise the event without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event CommandEventHandler Command = (a, b) => { };



        /// <summary>
        /// These are registered without metadata, so State and the two collections default to null
        /// and the flags default to false until they are set.
        /// </summary>
        private static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(ISpeechPlayerState), typeof(SpeechPlayer));

        private static readonly DependencyProperty PlusEnabledProperty =
            DependencyProperty.Register("PlusEnabled", typeof(bool), typeof(SpeechPlayer));
        private static readonly DependencyProperty MinusEnabledProperty =
            DependencyProperty.Register("MinusEnabled", typeof(bool), typeof(SpeechPlayer));

        private static readonly DependencyProperty PreviousItemEnabledProperty =
            DependencyProperty.Register("PreviousItemEnabled", typeof(bool), typeof(SpeechPlayer));
        private static readonly DependencyProperty NextItemEnabledProperty =
            DependencyProperty.Register("NextItemEnabled", typeof(bool), typeof(SpeechPlayer));

        private static readonly DependencyProperty SpeechMaterialSelectorItemsProperty =
            DependencyProperty.Register("SpeechMaterialSelectorItems", typeof(ObservableCollection<SpeechPlayerItem>), typeof(SpeechPlayer));
        private static readonly DependencyProperty WordListSelectorItemsProperty =
            DependencyProperty.Register("WordListSelectorItems", typeof(ObservableCollection<SpeechPlayerItem>), typeof(SpeechPlayer));



        #region State

        internal ISpeechPlayerState State
        {
            get
            {
                return (ISpeechPlayerState) GetValue(StateProperty);
            }
            set
            {
                // Live speech takes priority over any requested state. The check happens only when
                // State is assigned, so a later switch to live speech shows up only on the next
                // assignment.
                if (SpeechTestHandler.Instance.UsingLiveSpeech)
                {
                    SetValue(StateProperty, new SpeechPlayerUsingLive());
                    return;
                }
                // A line-in sound source likewise replaces the requested state; while config is
                // still null, this check is skipped.
                if (this.viewModel.config != null && this.viewModel.config.SpeechMeasurementSettings.SoundSourceSelection == SoundSource.LineIn)
                {
                    SetValue(StateProperty, new SpeechPlayerUsingLineIn());
                    return;
                }


                SetValue(StateProperty, value);
            }
        }


        internal bool PlusEnabled
        {
            get
            {
                return (bool)GetValue(PlusEnabledProperty);
            }
            set
            {
                SetValue(PlusEnabledProperty, value);
            }
        }

        internal bool MinusEnabled
        {
            get
            {
                return (bool)GetValue(MinusEnabledProperty);
            }
            set
            {
                SetValue(MinusEnabledProperty, value);
            }
        }

        /// <summary>
        /// ClearItems and UpdateSelectButtons write this flag and NextItemEnabled, which track the
        /// position in whichever list was updated last.
        /// </summary>
        internal bool PreviousItemEnabled
        {
            get
            {
                return (bool)GetValue(PreviousItemEnabledProperty);
            }
            set
            {
                SetValue(PreviousItemEnabledProperty, value);
            }
        }

        internal bool NextItemEnabled
        {
            get
            {
                return (bool)GetValue(NextItemEnabledProperty);
            }
            set
            {
                SetValue(NextItemEnabledProperty, value);
            }
        }

        #endregion



        #region Score counter mode

        /// <summary>
        /// Buttons 0 to n stay visible, and n == 0 shows every button in use. For example, with
        /// maxNumberOfPhonemes 4 and n 2, buttons 0–2 are visible and 3–4 are hidden. Hidden,
        /// unlike Collapsed, keeps their space, so the widths from UpdateScoreButtons do not shift.
        /// The mode is not consulted here.
        /// </summary>
        internal void SetNumberOfScorablePhonemes(int n)
        {
            for (int i = 0; i <= this.maxNumberOfPhonemes; i++)
            {
                Visibility visibility = (i <= n || n == 0) ? Visibility.Visible : Visibility.Hidden;
                SetPhonemeScoreButtonVisibility(i, visibility: visibility);
            }
        }

        /// <summary>
        /// The enable flag last applied, kept so that SetScoreMode can tell whether anything
        /// changed.
        /// </summary>
        bool enablePhonemes = true;

        internal void SetScoreMode(ScoreCounterMode scoreCounterModeParam, int maxNumberOfPhonemesParam, bool enablePhonemesParam)
        {
            // If nothing changed, the call does nothing. Because the fields start at the default
            // mode, 0 and true, a first call with exactly those values changes nothing either.
            if (scoreCounterMode == scoreCounterModeParam && maxNumberOfPhonemes == maxNumberOfPhonemesParam && enablePhonemes == enablePhonemesParam)
            {
                return;
            }
            maxNumberOfPhonemes = maxNumberOfPhonemesParam;
            scoreCounterMode = scoreCounterModeParam;
            enablePhonemes = enablePhonemesParam;

            // Scores mode shows plus/minus and phonemes mode shows the phoneme buttons; any other
            // mode hides both sets.
            Visibility buttonsVisibility = (scoreCounterModeParam == ScoreCounterMode.ModeScores) ? Visibility.Visible : Visibility.Collapsed;
            Visibility phonemesVisibility = (scoreCounterModeParam == ScoreCounterMode.ModePhonemes) ? Visibility.Visible : Visibility.Collapsed;

            this.MinusButton.Visibility = this.PlusButton.Visibility = buttonsVisibility;

            // For example, with a maximum of 3, buttons 0–3 take the phoneme visibility and the
            // enable flag, and buttons 4–9 are collapsed.
            for (int i = 0; i < this.phonemeScoreButtons.Length; i++)
            {
                if (i <= maxNumberOfPhonemesParam)
                {
                    SetPhonemeScoreButtonVisibility(i, visibility: phonemesVisibility);
                    this.phonemeScoreButtons[i].IsEnabled = enablePhonemesParam;
                }
                else
                {
                    this.phonemeScoreButtons[i].Visibility = Visibility.Collapsed;
                }
            }

            // Widths depend on the new mode and count, so they are recomputed here as well as on
            // resize.
            this.UpdateScoreButtons();
        }

        private void SetPhonemeScoreButtonVisibility(int index, Visibility visibility)
        {
            this.phonemeScoreButtons[index].Visibility = visibility;
        }

        private void UpdateScoreButtons()
        {
            // Before the first layout, ActualWidth is 0, so the method does nothing;
            // OnRenderSizeChanged calls it again once a size exists.
            if (this.playDock.ActualWidth <= 0) { return; }
            double buttonSquareSize, availableForPhonemes;
            if (this.scoreCounterMode == ScoreCounterMode.ModeScores)
            {
                // The transport and plus/minus buttons share a quarter of the dock width each,
                // less 4; a width of 200 gives 46 per button.
                buttonSquareSize = (this.playDock.ActualWidth / 4) - 4;
                if (buttonSquareSize < 0) { buttonSquareSize = 0; }
                this.BtPause.Width = this.BtStop.Width = this.BtPlay.Width = this.PlusButton.Width = this.MinusButton.Width = buttonSquareSize;
            }
            else
            {
                buttonSquareSize = 30;
                this.BtPlay.Width = this.BtPause.Width = this.BtStop.Width = buttonSquareSize;
                // Three 30-wide transport buttons and spacing take 68; the rest is split among
                // maxNumberOfPhonemes + 1 buttons. A width of 268 with maximum 4 gives 200 / 5 =
                // 40 each, and negative results clamp to 0.
                availableForPhonemes = (this.playDock.ActualWidth - 68);
                double phonemeSize = availableForPhonemes / (this.maxNumberOfPhonemes + 1);
                if (phonemeSize < 0) { phonemeSize = 0; }
                for (int i = 0; i <= this.maxNumberOfPhonemes; i++)
                {
                    this.phonemeScoreButtons[i].Width = phonemeSize;
                }
            }
        }
        #endregion



        internal void DisplayReadyOrNot(bool displayReady)
        {
            // Both branches go through the State setter, so the live and line-in overrides still
            // apply.
            if (displayReady)
            {
                this.State = new SpeechPlayerReadyToPlayState();
            }
            else
            {
                this.State = new SpeechPlayerNotReadyToPlayState();
            }
        }



        #region ItemsSource / Combo boxes

        internal ObservableCollection<SpeechPlayerItem> SpeechMaterialSelectorItems
        {
            get
            {
                return (ObservableCollection<SpeechPlayerItem>)GetValue(SpeechMaterialSelectorItemsProperty);
            }
            set
            {
                SetValue(SpeechMaterialSelectorItemsProperty, value);
            }
        }

        internal ObservableCollection<SpeechPlayerItem> WordListSelectorItems
        {
            get
            {
                return (ObservableCollection<SpeechPlayerItem>)GetValue(WordListSelectorItemsProperty);
            }
            set
            {
                SetValue(WordListSelectorItemsProperty, value);
            }
        }

        internal void ClearItems()
        {
            // This also removes the browser entry that the constructor added; it comes back only
            // if the list is refilled.
            this.SpeechMaterialSelectorItems.Clear();
            this.WordListSelectorItems.Clear();
            this.PreviousItemEnabled = this.NextItemEnabled = false;
        }

        internal void ShowAsSelected(string speechMaterial, string soundFileName)
        {
            // With neither value given, the material selector goes to its first entry and the word
            // list is left as it is.
            if (string.IsNullOrEmpty(soundFileName) && string.IsNullOrEmpty(speechMaterial))
            {
                this.ShowAsSelected(0, this.SpeechMaterialSelector, this.SpeechMaterialSelectorItems);
                return;
            }

            SpeechPlayerItem speechMaterialItem = this.GetSpeechMaterialItem(speechMaterial);

            // The word can match by display text or by path. SingleOrDefault throws if more than
            // one entry matches.
            SpeechPlayerItem wordListItem = this.WordListSelectorItems.SingleOrDefault(spItem => spItem.Text == soundFileName || spItem.Path == soundFileName);
            this.ShowAsSelected(speechMaterialItem, wordListItem);
        }

        private SpeechPlayerItem GetSpeechMaterialItem(string fullFolderPath)
        {
            // A null result makes ShowAsSelected fall back to the first material entry.
            if (string.IsNullOrEmpty(fullFolderPath)) { return null; }

            // Only SpeechMaterial entries are checked, so the browser entry can never match; two
            // matching entries make SingleOrDefault throw.
            return SpeechMaterialSelectorItems
                .Where(spItem => spItem.Type == SpeechPlayerItemType.SpeechMaterial)
                .ToList()
                .SingleOrDefault(spItem => Match(spItem, fullFolderPath));
        }

        /// <summary>
        /// An item matches the folder when its Path is the folder itself, or when its Path is a
        /// file directly inside it. For example, an item path of C:\m\list.txt matches the folder
        /// C:\m.
        /// </summary>
        private static bool Match(SpeechPlayerItem item, string fullFolderPath)
        {
            if (item.Path == fullFolderPath)
            {
                return true;
            }

            // FileInfo only parses the string here, so the file need not exist.
            FileInfo fi = new FileInfo(item.Path);
            return fi.DirectoryName == fullFolderPath;
        }

        private void ShowNextIndexAsSelected()
        {
            if (this.WordListSelectorItems.Count == 0) { return; }
            // At the last entry the selection stays put. With no selection (index -1), the call
            // moves to index 0.
            if (this.WordListSelector.SelectedIndex == this.WordListSelectorItems.Count - 1) { return; }
            this.ShowAsSelected(this.WordListSelector.SelectedIndex + 1, this.WordListSelector, this.WordListSelectorItems);
        }

        private void ShowPreviousIndexAsSelected()
        {
            if (this.WordListSelectorItems.Count == 0) { return; }
            // From index -1, index -2 is passed on, which is out of range, so the list falls back
            // to its default entry.
            if (this.WordListSelector.SelectedIndex == 0) { return; }
            this.ShowAsSelected(this.WordListSelector.SelectedIndex - 1, this.WordListSelector, this.WordListSelectorItems);
        }

        /// <summary>
        /// The material selection is applied first, then the word list selection. Both calls to
        /// UpdateSelectButtons write the same two flags, so the word list's position is what the
        /// Previous/Next flags end up showing.
        /// </summary>
        internal void ShowAsSelected(SpeechPlayerItem selectedSpeechMaterialItem, SpeechPlayerItem selectedWordListItem)
        {
            if (selectedSpeechMaterialItem != null)
            {
                // Setting SelectedItem raises SelectionChanged, which hands a non-null item on to
                // the view model.
                this.SetSpeechMaterialSelectedItem(selectedSpeechMaterialItem, onlySetTooltip: false);
            }
            else
            {
                this.ShowAsSelected(0, this.SpeechMaterialSelector, this.SpeechMaterialSelectorItems);
            }
            this.UpdateSelectButtons(this.SpeechMaterialSelector.SelectedIndex, this.SpeechMaterialSelectorItems);


            if (selectedWordListItem != null)
            {
                // The item is assigned directly, so one that is not in WordListSelectorItems
                // leaves the combo box with no selection.
                this.WordListSelector.SelectedItem = selectedWordListItem;
            }
            else
            {
                this.ShowAsSelected(0, this.WordListSelector, this.WordListSelectorItems);
            }

            this.UpdateSelectButtons(this.WordListSelector.SelectedIndex, this.WordListSelectorItems);
        }

        /// <summary>
        /// Shows one item as selected in the selector whose list holds it (the browser entry of the
        /// material selector, or the save-level entry of the word list), as the view model does to put
        /// the previous item back or to show the empty player; the other selector is left as it is.
        /// </summary>
        internal void ShowAsSelected(SpeechPlayerItem item)
        {
            // The word list is checked first; any item not in it is treated as a material entry,
            // including the browser entry.
            if (this.WordListSelectorItems.Contains(item))
            {
                this.WordListSelector.SelectedItem = item;
                this.UpdateSelectButtons(this.WordListSelector.SelectedIndex, this.WordListSelectorItems);
            }
            else
            {
                this.SetSpeechMaterialSelectedItem(item, onlySetTooltip: false);
                this.UpdateSelectButtons(this.SpeechMaterialSelector.SelectedIndex, this.SpeechMaterialSelectorItems);
            }
        }

        internal void ShowAsSelected(int index, ComboBox selector, ObservableCollection<SpeechPlayerItem> items)
        {
            // An empty list leaves the selector and the flags unchanged.
            if (items.Count == 0) { return; }

            // An out-of-range index, such as -1 or one past the end, falls back to the first
            // DefaultText or SpeechMaterial entry. If there is none, SelectedItem becomes null and
            // the selection is cleared.
            if (index < 0 || index >= items.Count)
            {
                selector.SelectedIndex = 0;
                SpeechPlayerItem selectedItem = items.FirstOrDefault(item => item.Type == SpeechPlayerItemType.DefaultText || item.Type == SpeechPlayerItemType.SpeechMaterial);
                selector.SelectedItem = selectedItem;
                // The material selector's SelectedItem was already set just above, so only its
                // tooltip still needs updating.
                if (selector == this.SpeechMaterialSelector)
                {
                    this.SetSpeechMaterialSelectedItem(selectedItem, onlySetTooltip: true);
                }
                // The flags are computed as if for index 0, even when the fallback entry sits
                // elsewhere. For [browser, materialA], materialA at index 1 is selected, yet
                // Previous is off and Next is on.
                this.UpdateSelectButtons(selectedIndex: 0, items: items);
                return;
            }
            selector.SelectedIndex = index;
            this.UpdateSelectButtons(selector.SelectedIndex, items);
        }

        internal void SetSpeechMaterialSelectedItem(SpeechPlayerItem item, bool onlySetTooltip = false)
        {
            // A null item clears the tooltip, because the null-conditional gives null.
            if (onlySetTooltip)
            {
                this.SpeechMaterialSelector.ToolTip = item?.PathAsDirectory;
                return;
            }
            // Assigning SelectedItem raises SelectionChanged, so the view model is told before the
            // tooltip changes.
            this.SpeechMaterialSelector.SelectedItem = item;
            this.SpeechMaterialSelector.ToolTip = item?.PathAsDirectory;
        }

        private void UpdateSelectButtons(int selectedIndex, ObservableCollection<SpeechPlayerItem> items)
        {
            // With 3 items, index 0 gives Previous off and Next on, index 2 gives Previous on and
            // Next off, and index 1 turns both on. A single item turns both off. Index -1 reaches
            // the last branch and turns both on, except with an empty list, where -1 equals Count
            // - 1 and gives Previous on and Next off.
            if (selectedIndex == 0)
            {
                this.PreviousItemEnabled = false;
                this.NextItemEnabled = items.Count > 1;
            }
            else if (selectedIndex == items.Count - 1)
            {
                this.PreviousItemEnabled = true;
                this.NextItemEnabled = false;
            }
            else
            {
                this.PreviousItemEnabled = this.NextItemEnabled = true;
            }
        }

        #endregion



        #region Event handlers

        private void BtPlay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.Play();
        }

        private void BtPause_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.Pause();
        }

        private void BtStop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.Stop();
        }

        private void BtPlus_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.ScorePlus();
        }

        private void BtMinus_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.ScoreMinus();
        }

        private void BtReset_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SpeechTestHandler.Instance.ResetScore(false);
        }

        private void BtPrevItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The sound state is read before Stop, so PossiblyPlay gets the state from before the
            // change of item.
            PauseStopPlay? state = SpeechTestHandler.Instance.SoundControlState;
            SpeechTestHandler.Instance.Stop();
            this.ShowPreviousIndexAsSelected();
            SpeechTestHandler.Instance.PossiblyPlay(state);
        }

        private void BtNextItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same order as for the previous item: read the state, stop, move the selection, then
            // let the handler decide whether to play again.
            PauseStopPlay? state = SpeechTestHandler.Instance.SoundControlState;
            SpeechTestHandler.Instance.Stop();
            this.ShowNextIndexAsSelected();
            SpeechTestHandler.Instance.PossiblyPlay(state);

        }




        private void SpeechMaterialSelector_DropDownOpened(object sender, EventArgs e)
        {
            SpeechPlayerItem item = this.SpeechMaterialSelector.SelectedItem as SpeechPlayerItem;

            // When the browser entry is selected and there is no speech material yet, opening the
            // drop-down starts the file browser instead of showing a list with only that entry.
            if (item != null && item.Type == SpeechPlayerItemType.BrowserLauncher)
            {
                if (!this.SpeechMaterialSelectorItems.Any(spItem => spItem.Type == SpeechPlayerItemType.SpeechMaterial))
                {
                    this.viewModel.OpenFileBrowser();
                }
            }
        }

        private void SpeechMaterialSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SpeechPlayerItem selectedItem = this.SpeechMaterialSelector.SelectedItem as SpeechPlayerItem;

            // A null selection, such as after ClearItems, is not passed on to the view model.
            if (this.viewModel != null && selectedItem != null)
            {
                // The sender is forwarded so that the view model can tell this selector from the
                // word list.
                this.viewModel.HandleChangedDropdownSelection(sender, e);
            }
        }

        #endregion



        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Widths are derived from playDock.ActualWidth, so they are recomputed after every
            // size change.
            this.UpdateScoreButtons();
        }

        internal void SetConfig(IConfiguration configuration)
        {
            // The State setter reads this configuration, so a line-in source takes effect at the
            // next State assignment.
            this.viewModel.SetConfig(configuration);
        }

        internal void FireCommand(object sender, CommandEventArgs e)
        {
            this.Command(sender, e);
        }

        internal void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            if (this.viewModel != null) this.viewModel.UpdateControl(meas, deltaMeas);
        }

        internal void UpdateControl(IConfiguration config)
        {
            if (this.viewModel != null) this.viewModel.UpdateControl(config);
        }

        private void WordListSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Unlike the material selector, a null selection here is still forwarded.
            if (this.viewModel != null)
            {
                this.viewModel.HandleChangedDropdownSelection(sender, e);
            }
        }
    }

    /// <summary>
    /// Each state class below is a fixed set of flags; the selector stays usable here and every
    /// transport button is disabled.
    /// </summary>
    internal class SpeechPlayerNotReadyToPlayState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return true; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return false; } }
        public bool EnableSoundFileSelector { get { return true; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    internal class SpeechPlayerReadyToPlayState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return true; } }
        public bool EnablePlayButton { get { return true; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return false; } }
        public bool EnableSoundFileSelector { get { return true; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    /// <summary>
    /// Play is hidden, pause and stop are active, and the file selector is locked while sound
    /// plays.
    /// </summary>
    internal class SpeechPlayerPlayingState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return false; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return true; } }
        public bool EnableStopButton { get { return true; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    /// <summary>
    /// Play resumes or stop ends playback; the selector stays locked.
    /// </summary>
    internal class SpeechPlayerPausedState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return true; } }
        public bool EnablePlayButton { get { return true; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return true; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    /// <summary>
    /// Only stop is active until a score is entered.
    /// </summary>
    internal class SpeechPlayerWaitingForUserScoreState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return false; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return true; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    /// <summary>
    /// Replaying or stopping is allowed while a score is still awaited.
    /// </summary>
    internal class SpeechPlayerWaitingForUserScoreOrPlayState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return true; } }
        public bool EnablePlayButton { get { return true; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return true; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return true; } }
    }

    /// <summary>
    /// The State setter puts this in place whenever live speech is in use; the selector is hidden
    /// although its enable flag is true.
    /// </summary>
    internal class SpeechPlayerUsingLive : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return false; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return false; } }
        public bool EnableSoundFileSelector { get { return true; } }
        public bool ShowSoundFileSelector { get { return false; } }
    }

    /// <summary>
    /// Play is shown but disabled and the selector is hidden, so only the score buttons stay
    /// usable.
    /// </summary>
    internal class SpeechPlayerCanOnlyScoreState : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return true; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return false; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return false; } }
    }

    /// <summary>
    /// The State setter puts this in place for a line-in source; every transport control and the
    /// selector are off.
    /// </summary>
    internal class SpeechPlayerUsingLineIn : ISpeechPlayerState
    {
        public bool ShowPlayButton { get { return false; } }
        public bool EnablePlayButton { get { return false; } }
        public bool EnablePauseButton { get { return false; } }
        public bool EnableStopButton { get { return false; } }
        public bool EnableSoundFileSelector { get { return false; } }
        public bool ShowSoundFileSelector { get { return false; } }
    }
}
