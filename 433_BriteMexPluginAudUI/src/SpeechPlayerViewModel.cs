/*
 * Drives the speech player control of the audiometry plugin: it fills its two dropdowns with
 * speech material, sound files or CD tracks, and reacts to what the user picks there. SetConfig
 * and SetPlayer hand in the configuration and the player view. UpdateControl rebuilds the lists
 * when the sound source or the availability of the audio sound control changes. The events of the
 * SpeechTestHandler singleton, subscribed in the constructor, keep the player's play state,
 * scoring mode and selection in step with playback. Choices from the dropdowns flow back either to
 * the handler or to the configuration, or as a SetMaterial command fired through the player.
 */
namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using BriteMex.Diagnostics;
    using BriteMex.GuiTools;
    using BriteMex.License;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.Plugin.Aud.UILibrary;
    using BriteMex.SoundUtility;

    /// <summary>
    /// Represents the View model for graphic display of 2 speech subjective tones.
    /// </summary>
    internal class SpeechPlayerViewModel
    {
        /// <summary>
        /// Stores the configuration that every list-building and event-handling method below reads
        /// and writes; it has no null check.
        /// </summary>
        internal void SetConfig(IConfiguration configParam)
        {
            this.config = configParam;
        }

        /// <summary>
        /// Stores the view that receives items, selections, states and the command fired by
        /// SetMaterialPath.
        /// </summary>
        internal void SetPlayer(SpeechPlayer playerParam)
        {
            this.player = playerParam;
        }

        /// <summary>
        /// Routes a dropdown selection by the type of the newly chosen item. The browse and
        /// save-level entries act as commands rather than lasting selections, so afterwards the
        /// previous item is shown as selected again.
        /// </summary>
        internal void HandleChangedDropdownSelection(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the very first selection of a list, is also
            // ignored, not only an empty selection.
            if (e.AddedItems.Count == 0 || e.RemovedItems.Count == 0)
            {
                return; // no value, no change
            }

            var selectedItem = (SpeechPlayerItem)e.AddedItems[0];
            switch (selectedItem.Type)
            {
                case SpeechPlayerItemType.SoundFile:
                    var sender1 = (ComboBox)sender;
                    // The combo's index is passed along because for a CD source the position, not
                    // the text, identifies the track.
                    this.HandleSoundFileItemChange(selectedItem, sender1.SelectedIndex);
                    break;
                case SpeechPlayerItemType.BrowserLauncher:
                    // OpenFileBrowser returns false on cancel or when the folder yields no usable
                    // sound file; the dropdown then falls back to the item that was shown before.
                    if (!this.OpenFileBrowser())
                    {
                        var removedItem = (SpeechPlayerItem)e.RemovedItems[0];
                        this.player.ShowAsSelected(removedItem);
                    }

                    break;
                // Saving the current levels never keeps this entry selected: whether or not the
                // save throws, the previously selected item is restored.
                case SpeechPlayerItemType.FileSaveLevel:
                    try
                    {
                        SpeechTestHandler.Instance.SaveCurrentLevelsToSpeechFilesLevel();
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.ShowExceptionDialogWpf(ex, this.player);
                    }

                    {
                        var removedItem = (SpeechPlayerItem)e.RemovedItems[0];
                        this.player.ShowAsSelected(removedItem);
                    }

                    break;
                case SpeechPlayerItemType.SpeechMaterial:
                    var directoryPath = selectedItem.Path;
                    // IsDirectoryPath gives a three-way answer; a null result means the path could
                    // not be classified, and the selection is then dropped with no further action.
                    var isDirectory = PathUtility.IsDirectoryPath(directoryPath);
                    if (!isDirectory.HasValue)
                    {
                        return;
                    }
                    if (isDirectory.Value)
                    {
                        this.SetMaterialPath(selectedItem.Path);
                    }
                    else
                    {
                        // A material entry that points at a file is loaded through its containing
                        // folder, because SetMaterialPath scans a folder.
                        var directory = new FileInfo(selectedItem.Path);
                        this.SetMaterialPath(directory.DirectoryName);
                    }

                    break;
                case SpeechPlayerItemType.Cd:
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown SpeechPlayerItemType: {selectedItem.Type}");
            }
        }

        /// <summary>
        /// What a chosen sound-file item means depends on the configured sound source. For files
        /// the item's text selects the file. For CD the combo index becomes the track index in the
        /// settings. Live speech needs nothing.
        /// </summary>
        private void HandleSoundFileItemChange(SpeechPlayerItem selectedItem, int selectedIndex)
        {
            switch (this.config.SpeechMeasurementSettings.SoundSourceSelection)
            {
                case SoundSource.SoundFile:
                    SpeechTestHandler.Instance.SelectSoundFile(selectedItem.Text);
                    break;
                case SoundSource.Cd:
                    this.config.SpeechMeasurementSettings.CdSelection.CdTrackIndex = selectedIndex;
                    break;
                case SoundSource.LiveSpeech:
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown SoundSourceSelection: {this.config.SpeechMeasurementSettings.SoundSourceSelection}");
            }
        }

        /// <summary>
        /// Asks the user for a folder, and on success loads its first sound file as material.
        /// Returns false when the dialog is not confirmed or the folder yields no file from
        /// ShouldWeSetMaterialPath, so the caller can restore the old selection.
        /// </summary>
        internal bool OpenFileBrowser()
        {
            var dlg = new System.Windows.Forms.FolderBrowserDialog
            {
                ShowNewFolderButton = false,
                Description = AudStringResources.Browse
            };
            // When the configured file selection still exists, the dialog starts at its parent
            // folder; otherwise it keeps the dialog's default root.
            if (!string.IsNullOrEmpty(this.ConfigFolderSelection))
            {
                dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                dlg.SelectedPath = this.ConfigFolderSelection;
            }

            if (WpfUtil.ShowFormsDialog(this.player, dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }

            // Choosing the folder that already holds the current file selection also yields null
            // here, so re-browsing the current folder counts as a failure.
            var fileName = this.ShouldWeSetMaterialPath(dlg.SelectedPath);
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Always show browsed word lists, even though default word lists are also browsed.
            var isBrowsedWordList = !SpeechPlayerItem.GetDefaultDirectoryPaths().Any(dir => PathUtility.AreAncestorAndChild(dir, fileName));
            if (isBrowsedWordList)
            {
                this.config.PluginConfiguration.AddBrowsedWordList(dlg.SelectedPath);
            }

            // SetMaterialPath runs the same folder scan again and fires the command for the file
            // it finds.
            return this.SetMaterialPath(dlg.SelectedPath);
        }

        /// <summary>
        /// Turns a folder into a SetMaterial command carrying the first matching sound file, not
        /// the folder. Returns false without firing when the scan finds nothing or the folder is
        /// the current one.
        /// </summary>
        public bool SetMaterialPath(string selectedPath)
        {
            var file = this.ShouldWeSetMaterialPath(selectedPath);
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            this.player.FireCommand(
                this,
                new CommandEventArgs(
                    "SpeechPlayerCommandID",
                    new SpeechPlayerControlCommand(SpeechPlayerCommandID.SetMaterial, file)));
            return true;
        }

        /// <summary>
        /// Looks for a word-list definition among the directory's files by a substring test on the
        /// full path, so the first file (in GetFiles order) whose name contains that marker
        /// anywhere matches. Directory.GetFiles throws if the directory does not exist.
        /// </summary>
        private bool DirectoryContainsWordDefinitionFile(string directoryPath, out string wordDefinitionFilePath)
        {
            var files = Directory.GetFiles(directoryPath);
            wordDefinitionFilePath = files.FirstOrDefault(f => f.Contains(".wordlistdefinition"));
            if (!string.IsNullOrEmpty(wordDefinitionFilePath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the sound file that should become the new material for a folder, or null. Null
        /// is returned for an empty path, for the folder of the current file selection, and for a
        /// folder with no file whose extension matches.
        /// </summary>
        private string ShouldWeSetMaterialPath(string selectedPath)
        {
            OdsTrace.Instance.WriteVerbose($"ShouldWeSetMaterial says hello. Input is {selectedPath}");

            if (string.IsNullOrEmpty(selectedPath))
            {
                OdsTrace.Instance.WriteVerbose($"ShouldWeSetMaterial says goodbye because there's no input. Returning null.");
                return null;
            }

            // The current directory is only derived when a file is selected; an empty selection
            // leaves it empty, and it then matches no non-empty input.
            var currentDirectoryName = this.config.SpeechMeasurementSettings.FileSelection != string.Empty
                ? Path.GetDirectoryName(this.config.SpeechMeasurementSettings.FileSelection)
                : string.Empty;

            // An ordinal string comparison, so the same folder written with different case or a
            // trailing separator is not treated as the current one.
            if (selectedPath == currentDirectoryName)
            {
                OdsTrace.Instance.WriteVerbose($"ShouldWeSetMaterial says goodbye because input equals currentDirectoryName. Returning null.");
                return null;
            }

            // Files are taken in GetFiles order and checked against each known extension in turn;
            // the first file that matches any extension wins, not the first extension.
            var filesInPath = Directory.GetFiles(selectedPath);
            foreach (var file in filesInPath)
            {
                foreach (var extension in SpeechTestHandler.Instance.SoundFileExtensions)
                {
                    // Each configured extension is compared without its first character against
                    // the file's extension as returned by Path.GetExtension.
                    if (Path.GetExtension(file) == extension.Substring(1))
                    {
                        OdsTrace.Instance.WriteVerbose($"ShouldWeSetMaterial says goodbye. Returning {file}.");
                        return file;
                    }
                }
            }

            OdsTrace.Instance.WriteVerbose($"ShouldWeSetMaterial says goodbye. No match found. Returning null.");
            return null;
        }

        /// <summary>
        /// Returns the parent folder of the configured file selection, or null when that path
        /// exists neither as a file nor as a directory. For a selection "C:\lists\a.wav" it gives
        /// "C:\lists"; for an existing directory it gives that directory's parent.
        /// </summary>
        internal string ConfigFolderSelection
        {
            get
            {
                if (!File.Exists(this.config.SpeechMeasurementSettings.FileSelection) && !Directory.Exists(this.config.SpeechMeasurementSettings.FileSelection))
                {
                    return null;
                }

                return Path.GetDirectoryName(this.config.SpeechMeasurementSettings.FileSelection);
            }
        }

        /// <summary>
        /// Entry point after a measurement-settings change. The first argument is not read; the
        /// stored configuration is refreshed. Readiness is recomputed only when the delta carries a
        /// new signal type for either channel, because UpdateFromSoundSource recomputes it only
        /// when the source or control presence changed.
        /// </summary>
        internal void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            this.UpdateControl(this.config);
            if (deltaMeas.MeasCond.SignalType1.HasValue || deltaMeas.MeasCond.SignalType2.HasValue)
            {
                this.DisplayReadyOrNot(this.config);
            }
        }

        /// <summary>
        /// Live-speech and word-list mode changes force a rebuild using the configuration seen in
        /// the last UpdateControl; before any such call the cache is null and nothing happens.
        /// </summary>
        private void OnUsingLiveFileChanged()
        {
            this.UpdateFromSoundSource(this.configCache, true);
        }

        /// <summary>
        /// Full refresh of the player from a configuration: visibility, the lists (only when
        /// needed), the scoring buttons and the score mode. A null configuration leaves everything,
        /// including the cache, unchanged.
        /// </summary>
        internal void UpdateControl(IConfiguration configParam)
        {
            if (configParam == null)
            {
                return;
            }

            // Cached before the early return below, so a later forced rebuild uses this
            // configuration even if the player was hidden.
            this.configCache = configParam;

            // With that audiometer disconnected the player is hidden and none of the list or
            // scoring updates below run.
            if (configParam.RuntimeState.DeviceCapabilities.Audiometer == Audiometers.BioMonP
                && configParam.RuntimeState.ConnectionState == ConnectionState.Disconnected)
            {
                // don't allow SpeechPlayer if BioMon not connected
                this.player.Visibility = Visibility.Collapsed;
                return;
            }

            this.player.Visibility = Visibility.Visible;
            this.UpdateFromSoundSource(configParam, false);

            // ReEnsure plus and minus scoring buttons are enabled correctly
            this.player.PlusEnabled = SpeechTestHandler.Instance.AllowPlusScore(configParam.SpeechMeasurementSettings.WordCounterMode);
            this.player.MinusEnabled = SpeechTestHandler.Instance.AllowMinusScore(configParam.SpeechMeasurementSettings.WordCounterMode);

            // The phoneme maximum comes from the current word list; when there is no list or its
            // maximum is 0, the fixed setting is used instead. For example, a maximum of 0 and a
            // fixed value of 3 give 3.
            var maxPhonemeCount = SpeechTestHandler.Instance.CurrentWordlist?.GetMaxPhonemeCount() ?? 0;
            var maximumExpectedNumberOfPhonemes = maxPhonemeCount > 0
                ? maxPhonemeCount
                : configParam.SpeechMeasurementSettings.FixedNumberOfPhonemes;
            // The last argument is true while the handler reports that the items are not
            // identified.
            this.player.SetScoreMode(configParam.SpeechMeasurementSettings.ScoreCounterMode, maximumExpectedNumberOfPhonemes, !SpeechTestHandler.Instance.AreItemsIdentified);
        }
        /// <summary>
        /// Rebuilds the dropdown contents for the configured sound source, unless
        /// ShouldWeUpdateFromSoundSource finds nothing relevant changed and the call is not forced.
        /// </summary>
        private void UpdateFromSoundSource(IConfiguration configParam, bool force)
        {
            if (!this.ShouldWeUpdateFromSoundSource(configParam, force))
            {
                // nothing relevant has changed since the last update.
                return;
            }
            // Both values are recorded before the switch, so the next non-forced call compares
            // against this update even if the switch throws on an unknown source.
            this._wasAudioSoundControlPresent = SpeechTestHandler.Instance.HasAudSoundControl;

            var soundSource = configParam.SpeechMeasurementSettings.SoundSourceSelection;
            this._lastAppliedSoundSource = soundSource;
            switch (soundSource)
            {
                case SoundSource.SoundFile:
                    this.ShowSoundFiles();
                    this.DisplayReadyOrNot(configParam);
                    break;
                case SoundSource.Cd:
                    this.ShowCdTracks();
                    this.DisplayReadyOrNot(configParam);
                    break;
                // Live speech has nothing to pick or play, so the lists are emptied and the player
                // can only score.
                case SoundSource.LiveSpeech:
                    this.player.State = new SpeechPlayerCanOnlyScoreState();
                    this.player.ClearItems();
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown SoundSourceSelection: {soundSource}");
            }
        }

        /// <summary>
        /// Decides whether a rebuild is needed: never for a null configuration, always when forced,
        /// otherwise only when the sound source or the presence of the audio sound control differs
        /// from what the last rebuild recorded. The source field starts as null, so the first call
        /// with any configuration returns true.
        /// </summary>
        private bool ShouldWeUpdateFromSoundSource(
            IConfiguration configParam,
            bool force)
        {
            if (configParam == null)
            {
                return false;
            }

            if (force)
            {
                return true;
            }
            var soundSourceChanged =
                configParam.SpeechMeasurementSettings.SoundSourceSelection != this._lastAppliedSoundSource;
            if (soundSourceChanged)
            {
                return true;
            }

            var audioSoundControlPresentChanged =
                SpeechTestHandler.Instance.HasAudSoundControl != this._wasAudioSoundControlPresent;
            if (audioSoundControlPresentChanged)
            {
                // bad material hasn't had time to set, but does know if we have an audio sound control.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pushes the readiness computed by ShouldWeDisplayReadyToPlay to the player.
        /// </summary>
        private void DisplayReadyOrNot(IConfiguration configParam)
        {
            var readyOrNot = this.ShouldWeDisplayReadyToPlay(configParam);
            this.player.DisplayReadyOrNot(readyOrNot);
        }

        /// <summary>
        /// Ready only when the word list dropdown has a SpeechPlayerItem selected, that item is of
        /// sound-file type, and the signals of both channels allow speech playback. CD tracks are
        /// built as sound-file items, so they count too.
        /// </summary>
        private bool ShouldWeDisplayReadyToPlay(IConfiguration configParam)
        {
            var selectedItem = this.player.WordListSelector.SelectedItem as SpeechPlayerItem;
            if (selectedItem == null)
            {
                return false;
            }

            var itemType = selectedItem.Type;

            var isSoundFile = (itemType == SpeechPlayerItemType.SoundFile);
            return isSoundFile && EnumUtil.CanSpeechPlay(configParam.SpeechMeasurementSettings.Channel1.Signal, configParam.SpeechMeasurementSettings.Channel2.Signal);
        }

        /// <summary>
        /// Fills the track dropdown with only the sound-file items, dropping the drive entries that
        /// GetCdTrackList appends, and selects the stored track index. The material dropdown gets
        /// the drive entries.
        /// </summary>
        private void ShowCdTracks()
        {
            var trackList = this.GetCdTrackList();
            this.player.WordListSelectorItems = new ObservableCollection<SpeechPlayerItem>(
                trackList.Where(item => item.Type == SpeechPlayerItemType.SoundFile));
            this.player.ShowAsSelected(this.config.SpeechMeasurementSettings.CdSelection.CdTrackIndex, this.player.WordListSelector, this.player.WordListSelectorItems);

            this.player.SpeechMaterialSelectorItems = new ObservableCollection<SpeechPlayerItem>(GetCdDriveItems(this.config));
            // A drive entry matches when the first character of its text is the current drive
            // letter; SingleOrDefault yields null if none matches and throws if several do.
            this.player.SetSpeechMaterialSelectedItem(
                this.player.SpeechMaterialSelectorItems.SingleOrDefault(item =>
                    item.Text.First() == this.config.SpeechMeasurementSettings.CdSelection.CurrentCdDrive),
                false);
        }

        /// <summary>
        /// Builds one item per track of the current CD followed by one item per drive. Without CD
        /// content only the drive items are returned.
        /// </summary>
        private List<SpeechPlayerItem> GetCdTrackList()
        {
            var toRet = new List<SpeechPlayerItem>();
            ICdContent cdContent = SpeechTestHandler.Instance.GetCdContent();
            if (cdContent == null)
            {
                toRet.AddRange(GetCdDriveItems(this.config));
                return toRet;
            }

            for (int index = 0; index < cdContent.TrackCount; index++)
            {
                var timeSpanString = GetTimeSpanString(cdContent[index].Length);

                // The text is the Track resource, a space, the 1-based track number, the culture's
                // time separator and the length in angle brackets. With ":" as separator, track
                // index 0 of length 3:05 reads as Track, then " 1:<03:05>".
                var item = new SpeechPlayerItem(
                    AudStringResources.Track + " " + Convert.ToString(index + 1, CultureInfo.CurrentCulture.NumberFormat) + CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator + "<" + timeSpanString + ">",
                    SpeechPlayerItemType.SoundFile);
                toRet.Add(item);
            }

            toRet.AddRange(GetCdDriveItems(this.config));

            return toRet;
        }

        /// <summary>
        /// Rebuilds both dropdowns for file playback. It works out which folder and file to show,
        /// from the current material, the current sound file, or the configured file selection. It
        /// then updates the remembered browsed folders and lists the word lists. When nothing is
        /// selected yet, it loads the first word list found. Finally it fills the file dropdown and
        /// selects the chosen entry.
        /// </summary>
        private void ShowSoundFiles()
        {
            // Without the audio sound control only the browse entry is offered.
            if (!SpeechTestHandler.Instance.HasAudSoundControl)
            {
                this.ShowEmptySpeechPlayer();
                return;
            }

            // Select current word list
            var currentSoundFileName = SpeechTestHandler.Instance.GetCurrentSoundFileName(true);
            string selectedLeafName = currentSoundFileName;
            // The configured file selection is used only when the handler has neither material nor
            // a current sound file name.
            if (SpeechTestHandler.Instance.CurrentMaterial == null && string.IsNullOrEmpty(currentSoundFileName))
            {
                selectedLeafName = this.config?.SpeechMeasurementSettings?.FileSelection;
            }

            var selectedPath = SpeechTestHandler.Instance.CurrentMaterial?.FolderPath ?? @"";
            string selectedFileOrDirectory = selectedLeafName;
            string selectedPathForWordListSelector = selectedPath;

            // if we have just been given a file path,
            if (!string.IsNullOrEmpty(selectedFileOrDirectory) && string.IsNullOrEmpty(selectedPathForWordListSelector))
            {
                var isDirectory = PathUtility.IsDirectoryPath(selectedFileOrDirectory);
                if (isDirectory.HasValue)
                {
                    if (!isDirectory.Value)
                    {
                        string file;

                        // No definition next to the file: an existing file is loaded as a lone
                        // sound file and its folder is used for the selection.
                        if (!this.DirectoryContainsWordDefinitionFile(new FileInfo(selectedFileOrDirectory).DirectoryName, out file))
                        {
                            // Just a sound file with no word list.
                            if (File.Exists(selectedFileOrDirectory))
                            {
                                SpeechTestHandler.Instance.SelectSoundFileOrFolderWithNoMaterial(
                                    selectedFileOrDirectory);
                                selectedPathForWordListSelector = new FileInfo(selectedFileOrDirectory).DirectoryName;
                            }
                        }
                        else
                        {
                            // Word list found. Set the selected word list in the dropdown.
                            selectedPathForWordListSelector = new FileInfo(file).DirectoryName;
                            // A definition was found: the folder comes from the definition file
                            // and the shown name becomes its word-list name.
                            selectedLeafName = SpeechPlayerItem.GetWordListName(file);
                        }
                    }
                }
            }

            // Adding happens before removal, so a folder added here that coincides with a default
            // word-list entry or no longer exists is dropped again by
            // PossiblyRemoveBrowsedWordLists.
            this.PossiblyAddBrowsedWordList(selectedLeafName);

            this.PossiblyAddBrowsedWordListFromConfig();

            var wordListsFromDefaultDirectories = SpeechPlayerItem.GetListFromDefaultDirectoryPaths();
            this.PossiblyRemoveBrowsedWordLists(wordListsFromDefaultDirectories);

            var wordLists = SpeechPlayerItem.GetListFrom(this.config, wordListsFromDefaultDirectories);

            this.player.SpeechMaterialSelectorItems = new ObservableCollection<SpeechPlayerItem>(wordLists);

            // Select audio file as part of word list

            string selectedSoundFileLeafName = selectedLeafName;
            var selectedItemFileOrDirectory = selectedPathForWordListSelector;
            // Falls back to the first speech-material entry only when the name is not an existing
            // file, no folder was resolved and no material is loaded. A directory entry is loaded
            // as files without material; a file entry supplies its folder and word-list name
            // without loading anything here.
            if (!File.Exists(selectedLeafName) && string.IsNullOrEmpty(selectedPathForWordListSelector) && SpeechTestHandler.Instance.CurrentMaterial == null)
            {
                // load first word list found
                var firstDirectory = wordLists.FirstOrDefault(item => item.Type == SpeechPlayerItemType.SpeechMaterial);
                if (firstDirectory != null)
                {
                    var isDirectory = PathUtility.IsDirectoryPath(firstDirectory.Path);
                    if (isDirectory.HasValue)
                    {
                        if (isDirectory.Value)
                        {
                            SpeechTestHandler.Instance.SelectSoundFileOrFolderWithNoMaterial(firstDirectory.Path);
                            selectedItemFileOrDirectory = firstDirectory.Path;
                        }
                        else
                        {
                            selectedItemFileOrDirectory = new FileInfo(firstDirectory.Path).DirectoryName;
                            selectedSoundFileLeafName = SpeechPlayerItem.GetWordListName(firstDirectory.Path);
                        }
                    }
                }
            }

            // Only sound files and the save-level entry go into the file dropdown; null entries
            // from the list are skipped.
            var soundFiles = this.GetItemsForWordListSelector().Where(item => item != null && (item.Type == SpeechPlayerItemType.SoundFile || item.Type == SpeechPlayerItemType.FileSaveLevel));

            this.player.WordListSelectorItems = new ObservableCollection<SpeechPlayerItem>(soundFiles);
            this.player.ShowAsSelected(selectedItemFileOrDirectory, selectedSoundFileLeafName);
        }

        /// <summary>
        /// Offers only the browse entry and an empty file list, with the browse entry shown as
        /// selected.
        /// </summary>
        private void ShowEmptySpeechPlayer()
        {
            var browserItem = SpeechPlayerItem.GetBrowserItem();
            this.player.SpeechMaterialSelectorItems = new ObservableCollection<SpeechPlayerItem> { browserItem };
            this.player.WordListSelectorItems = new ObservableCollection<SpeechPlayerItem>();
            this.player.ShowAsSelected(browserItem);
        }

        /// <summary>
        /// Lists the current material's items, or the loose sound files when no material is loaded.
        /// </summary>
        private List<SpeechPlayerItem> GetItemsForWordListSelector()
        {
            if (SpeechTestHandler.Instance.CurrentMaterial != null)
            {
                return SpeechPlayerItem.GetListFrom(SpeechTestHandler.Instance.CurrentMaterial);
            }
            else
            {
                return SpeechPlayerItem.GetListFrom(SpeechTestHandler.Instance.SoundFilesWithNoMaterial);
            }
        }

        /// <summary>
        /// Remembers the folder of the current sound file as a browsed word list, only when no
        /// material is loaded and the name is an existing file path. The Contains check keeps the
        /// list free of duplicates.
        /// </summary>
        private void PossiblyAddBrowsedWordList(string currentSoundFileName)
        {
            if (SpeechTestHandler.Instance.CurrentMaterial != null)
            {
                return;
            }

            if (!File.Exists(currentSoundFileName))
            {
                return;
            }

            var folderPath = new FileInfo(currentSoundFileName).DirectoryName;
            if (!this.config.PluginConfiguration.BrowsedWordLists.Contains(folderPath))
            {
                this.config.PluginConfiguration.AddBrowsedWordList(folderPath);
            }
        }

        /// <summary>
        /// Like PossiblyAddBrowsedWordList, but for the configured file selection, and it also
        /// skips files under any default word-list directory.
        /// </summary>
        private void PossiblyAddBrowsedWordListFromConfig()
        {
            var file = this.config.SpeechMeasurementSettings.FileSelection;
            if (!File.Exists(file))
            {
                return;
            }

            if (SpeechPlayerItem.GetDefaultDirectoryPaths().Any(dir => PathUtility.AreAncestorAndChild(dir, file)))
            {
                return;
            }

            var folderPath = new FileInfo(file).DirectoryName;
            if (!this.config.PluginConfiguration.BrowsedWordLists.Contains(folderPath))
            {
                this.config.PluginConfiguration.AddBrowsedWordList(folderPath);
            }
        }

        /// <summary>
        /// Drops remembered folders that no longer exist or that equal the path of a
        /// default-directory item. It iterates over a copy because removal changes the underlying
        /// collection.
        /// </summary>
        private void PossiblyRemoveBrowsedWordLists(List<SpeechPlayerItem> itemsFromDefaultDirectories)
        {
            foreach (var browsedWordList in this.config.PluginConfiguration.BrowsedWordLists.ToList())
            {
                if (!Directory.Exists(browsedWordList)
                    || itemsFromDefaultDirectories.Any(item => item.Path == browsedWordList))
                {
                    this.config.PluginConfiguration.RemoveBrowsedWordList(browsedWordList);
                }
            }
        }

        /// <summary>
        /// In phoneme-count scoring with a word list, each new line updates the number of phonemes
        /// the user can score for that word.
        /// </summary>
        private void OnLineOfTextChanged(object sender, BriteMex.Plugin.EventArgs<int> e)
        {
            if (SpeechTestHandler.Instance.CurrentSoundFileType == SoundFileType.WordList
                && this.config.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.NumberOfKnownPhonemes)
            {
                var word = GetWord(e.Value);
                this.player.SetNumberOfScorablePhonemes(word.PhonemeCount);
            }
        }

        /// <summary>
        /// For recorded material the index selects the word in the selected word list, and an index
        /// outside the list throws. For live speech the index is ignored and the handler's current
        /// word is used.
        /// </summary>
        private static WordDefinition GetWord(int lineOfTextIndex)
        {
            if (!SpeechTestHandler.Instance.UsingLiveSpeech)
            {
                return (SpeechTestHandler.Instance.CurrentMaterial.GetSelectedWordlist().Words)[lineOfTextIndex];
            }

            return SpeechTestHandler.Instance.CurrentWord;
        }
        /// <summary>
        /// Writes the handler's new sound file back to the configuration, then shows it as selected
        /// and recomputes readiness.
        /// </summary>
        private void OnSoundFileChanged(object sender, EventArgs e)
        {
            switch (SpeechTestHandler.Instance.CurrentSoundFileType)
            {
                case SoundFileType.WordList:
                    this.config.SpeechMeasurementSettings.WordListName = SpeechTestHandler.Instance.GetCurrentSoundFileName(true);
                    this.config.SpeechMeasurementSettings.FileSelection = SpeechTestHandler.Instance.CurrentWavFile;
                    // The score mode is updated only for a positive phoneme maximum; otherwise the
                    // previous maximum stays in effect.
                    if (this.config.SpeechMeasurementSettings.ScoreCounterMode == ScoreCounterMode.NumberOfKnownPhonemes)
                    {
                        var maxPhonemeCount = SpeechTestHandler.Instance.CurrentMaterial.GetSelectedWordlist().GetMaxPhonemeCount();
                        if (maxPhonemeCount > 0)
                        {
                            this.player.SetScoreMode(ScoreCounterMode.NumberOfKnownPhonemes, maxPhonemeCount, !SpeechTestHandler.Instance.AreItemsIdentified);
                        }
                    }

                    break;
                case SoundFileType.File:
                    this.config.SpeechMeasurementSettings.FileSelection = SpeechTestHandler.Instance.GetCurrentSoundFileName(true);
                    // A plain file has no word list, so the stored word-list name is cleared.
                    this.config.SpeechMeasurementSettings.WordListName = string.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"Unknown SoundFileType: {SpeechTestHandler.Instance.CurrentSoundFileType}");
            }

            var currentSoundFileName = SpeechTestHandler.Instance.GetCurrentSoundFileName(true);
            // The folder shown is the material's folder, else the folder of the current file, else
            // empty.
            var currentDirectory = SpeechTestHandler.Instance.CurrentMaterial?.FolderPath ??
                                   (!string.IsNullOrEmpty(currentSoundFileName) ? new FileInfo(currentSoundFileName).DirectoryName : @"");

            this.player.ShowAsSelected(currentDirectory, currentSoundFileName);
            this.DisplayReadyOrNot(this.config);
        }

        /// <summary>
        /// The set of files changed, so both lists are rebuilt and readiness is recomputed.
        /// </summary>
        private void OnAvailableSoundFilesChanged(object sender, EventArgs e)
        {
            this.ShowSoundFiles();
            this.DisplayReadyOrNot(this.config);
        }

        private void OnPlayStarting(object sender, EventArgs e)
        {
            this.player.State = new SpeechPlayerPlayingState();
        }

        private void OnPlayPaused(object sender, EventArgs e)
        {
            this.player.State = new SpeechPlayerPausedState();
        }

        /// <summary>
        /// A true value means the user must score before going on; false allows either scoring or
        /// playing the next item.
        /// </summary>
        private void OnPlayWaitingForUserScore(object sender, BriteMex.Plugin.EventArgs<bool> e)
        {
            if (e.Value)
            {
                this.player.State = new SpeechPlayerWaitingForUserScoreState();
            }
            else
            {                
                this.player.State = new SpeechPlayerWaitingForUserScoreOrPlayState();
            }
        }

        private void OnPlayStopped(object sender, EventArgs e)
        {
            this.player.State = new SpeechPlayerReadyToPlayState();
        }

        /// <summary>
        /// Builds one CD-type item per drive reported by the handler, labelled by
        /// TransFormDriveLetter.
        /// </summary>
        private static IEnumerable<SpeechPlayerItem> GetCdDriveItems(IConfiguration config)
        {
            return SpeechTestHandler.Instance
                .GetCdDriveNames()
                .Select(myDrive => TransFormDriveLetter(myDrive, config))
                .Select(
                    myText =>
                    new SpeechPlayerItem(myText, SpeechPlayerItemType.Cd));
        }

        /// <summary>
        /// Builds a label from the drive letter, the culture's time separator and, for the
        /// configured current drive, the CurrentDrive resource text. For drive 'D' and ":" this
        /// starts "D:". ShowCdTracks relies on the letter being the first character.
        /// </summary>
        private static string TransFormDriveLetter(char drive, IConfiguration configParam)
        {
            return string.Concat(char.ToString(drive), CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, drive == configParam.SpeechMeasurementSettings.CdSelection.CurrentCdDrive ? AudStringResources.CurrentDrive : string.Empty);
        }

        /// <summary>
        /// Formats only the Hours, Minutes and Seconds components of the span. Hours appear only
        /// when non-zero and are not padded; minutes and seconds are padded to two digits. With ":"
        /// 1 h 2 min 5 s gives "1:02:05" and 45 s gives "00:45".
        /// </summary>
        private static string GetTimeSpanString(TimeSpan ts)
        {
            var toRet = "";
            var separator = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

            int hours = ts.Hours;
            int minutes = ts.Minutes;
            int seconds = ts.Seconds;

            if (hours > 0)
            {
                toRet += hours.ToString();
                toRet += separator;
            }

            if (minutes < 10)
            {
                toRet += "0";
            }

            toRet += minutes.ToString();
            toRet += separator;

            if (seconds < 10)
            {
                toRet += "0";
            }

            toRet += seconds.ToString();
            return toRet;
        }

        /// <summary>
        /// Subscribes to the singleton handler's events. The handlers use config and player without
        /// null checks, so SetConfig and SetPlayer must be called before any of these events is
        /// raised.
        /// </summary>
        internal SpeechPlayerViewModel()
        {
            SpeechTestHandler.Instance.AvailableSoundFilesChanged += this.OnAvailableSoundFilesChanged;
            SpeechTestHandler.Instance.SoundFileChanged += this.OnSoundFileChanged;
            SpeechTestHandler.Instance.PlayStarting += this.OnPlayStarting;
            SpeechTestHandler.Instance.PlayPaused += this.OnPlayPaused;
            SpeechTestHandler.Instance.PlayWaitingForUserScore += this.OnPlayWaitingForUserScore;
            SpeechTestHandler.Instance.PlayStopped += this.OnPlayStopped;
            SpeechTestHandler.Instance.LineOfTextChanged += this.OnLineOfTextChanged;

            // Switching live speech or word lists on or off forces a rebuild even when the sound
            // source setting itself is unchanged.
            SpeechTestHandler.Instance.UsingLiveSpeechChanged += this.OnUsingLiveFileChanged;
            SpeechTestHandler.Instance.UsingWordListsChanged += this.OnUsingLiveFileChanged;
        }

        public IConfiguration config;
        private SpeechPlayer player;
        /// <summary>
        /// Holds the configuration from the last non-null UpdateControl call, for the forced
        /// rebuilds triggered by handler events.
        /// </summary>
        private IConfiguration configCache;
        /// <summary>
        /// The sound source and control presence applied by the last rebuild;
        /// ShouldWeUpdateFromSoundSource compares against them. The source is null until the first
        /// rebuild.
        /// </summary>
        private SoundSource? _lastAppliedSoundSource;
        private bool _wasAudioSoundControlPresent;
    }
}
