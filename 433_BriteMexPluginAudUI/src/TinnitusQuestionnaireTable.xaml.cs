/*
 * Lists saved questionnaire results as buttons, newest first, and lets the user start new
 * questionnaires from two configurable slots. On Loaded it clears the panel, loads the two slot
 * files from plugin configuration into _qtf1/_qtf2, relabels the New buttons, subscribes to the
 * shared data handler's events and builds the list once; Unloaded drops those subscriptions. Each
 * result button keeps its data and a questionnaire built from the stored payload in its Tag, which
 * the click and delete handlers read back. Every save or delete goes through
 * QuestionnaireDataHandler and is followed by a full rebuild of the list.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using NorsaVel.WpfMvvm;
    using BriteMex.Data.Questionnaire_0_0;
    using BriteMex.GuiTools;

    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.Plugin.Questionnaire;
    using BriteMex.Questionnaires;

    using BriteMex.Questionnaires.CTEQuestionnaire;
    using BriteMex.Questionnaires.CTEQuestionnaire.ViewModel;
    using System;

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    ///     Interaction logic for TinnitusQuestionnaireTable.xaml
    /// </summary>
    public partial class TinnitusQuestionnaireTable : MeasureControl
    {
        #region Fields

        /// <summary>
        /// Slot 1 questionnaire, shown by newQuestionnaire1Button; while null, clicking New opens
        /// the selection popup instead of a questionnaire. _qtf2 plays the same role for slot 2.
        /// </summary>
        private QuestionnaireTextFile _qtf1;
        private QuestionnaireTextFile _qtf2;

        #endregion Fields

        #region Constructors

        public TinnitusQuestionnaireTable()
        {
            InitializeComponent();

            // Returning before the Loaded/Unloaded hookup keeps the designer from reaching the
            // handlers that use QuestionnaireDataHandler and AudService.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Loaded += TinnitusQuestionnaireTable_Loaded;
            Unloaded += TinnitusQuestionnaireTable_Unloaded;
        }

        #endregion Constructors

        #region Methods

        private void TinnitusQuestionnaireTable_Loaded(object sender, RoutedEventArgs e)
        {
            questionnaireStackPanel.Children.Clear();

            // When the data handler reports no kernel connection, a
            // QuestionnairePluginNotification is sent through AudKernelAccess before any data is
            // read below.
            if (!QuestionnaireDataHandler.Instance.IsKernelAccessConnected())
            {
                AudKernelAccess.Instance.Notify(new QuestionnairePluginNotification());
            }

            this.updateFromPluginConfiguration();

            updateNewButtons();

            // These subscriptions are added on every Loaded and removed on Unloaded, so each
            // reload keeps a single handler.
            QuestionnaireDataHandler.Instance.DataChanged -= DataHandler_DataChanged;
            QuestionnaireDataHandler.Instance.UserTryingToEditOldData -= DataHandler_UserTryingToEditOldData;
            QuestionnaireDataHandler.Instance.DataChanged += DataHandler_DataChanged;
            QuestionnaireDataHandler.Instance.UserTryingToEditOldData += DataHandler_UserTryingToEditOldData;

            // Builds the list once now, since the handler only calls back on later changes.
            DataHandler_DataChanged();
        }

        private void TinnitusQuestionnaireTable_Unloaded(object sender, RoutedEventArgs e)
        {
            QuestionnaireDataHandler.Instance.DataChanged -= DataHandler_DataChanged;
            QuestionnaireDataHandler.Instance.UserTryingToEditOldData -= DataHandler_UserTryingToEditOldData;
        }

        private void DataHandler_UserTryingToEditOldData()
        {
            MessageBox.Show("DataHandler_UserTryingToEditOldData");
        }

        /// <summary>
        /// Actors are fetched from the kernel each time a dialog opens, not cached.
        /// </summary>
        private static IxbeVel.MeasurementMetaData.Interface.Actors GetActors()
        {
            return QuestionnaireDataHandler.Instance.GetActorsFromKernel();
        }

        /// <summary>
        ///     Shows Questionnaire, stores result and refreshes controls
        /// </summary>
        private void createNewQuestionnaire(QuestionnaireTextFile qtf, string dataString = "")
        {
            // We start by creating a new questionnaire,
            // and then we show the questionnaire window and wait for a result.
            IQuestionnaire q = QuestionnaireHelper.CreateIQuestionnaire(qtf, dataString);

            // ShowWindow receives the pages, the actors, the title and the current time;
            // ShowDialog blocks until the window closes.
            ShowWindow sw = new ShowWindow(q.Pages, GetActors(), q.Title, DateTime.Now);

            bool? result = sw.ShowDialog();

            // The dialog result is ignored: saving depends only on AnyChangedAnswers, so closing
            // without changes stores nothing.
            if (q.AnyChangedAnswers)
            {
                // The new entry is stored under the time of saving; entries are later addressed by
                // this DateTime when edited or deleted.
                DateTime dt = DateTime.Now;

                QuestionnaireDataHandler.Instance.SetQuestionnairePayload(dt, q.DataPayload, qtf);
                DataHandler_DataChanged();
            }
        }

        private void newQuestionnaireButton_Click(object sender, RoutedEventArgs e)
        {
            // Determine if this is questionnaire 1 or 2, get the correct previously read questionnaire text file
            bool q1 = (sender == this.newQuestionnaire1Button);
            // Any sender other than button 1 is treated as slot 2.
            QuestionnaireTextFile qtf = q1 ? _qtf1 : _qtf2;

            // An empty slot opens the popup as a left click, so it has no Reset item and the
            // picked questionnaire starts immediately.
            if (qtf == null)
            {
                this.configureNewButton(q1, true);
            }
            else
            {
                createNewQuestionnaire(qtf);
            }
        }

        /// <summary>
        ///     Creates popup listbox at the New button with a "Reset" item (right click only)
        ///     and all available questionnaires
        /// </summary>
        /// <param name="q1">
        ///     Q1 or Q2?
        /// </param>
        private void configureNewButton(bool q1, bool leftclicked)
        {
            PopupListBox plb = PopupListBox.Create(q1 ? this.newQuestionnaire1Button : this.newQuestionnaire2Button, true, false);

            if (!leftclicked)
            {
                // The Reset item carries a null tag; choosing it clears the slot and writes an
                // empty path to the configuration.
                plb.AddListBoxItem(WpfStringResource.Reset, null, false);
            }

            IEnumerable<QuestionnaireTextFile> qtfs = QuestionnaireUtils.AvailableQuestionnaires;
            foreach (QuestionnaireTextFile qtf in qtfs)
            {
                plb.AddListBoxItem(qtf.FriendlyTextShort, qtf, false);
            }

            // Passes slot and click kind to Popup_Closed as a two-element array: index 0 is true
            // for slot 1, index 1 is true for a left click.
            plb.Tag = new bool[] { q1, leftclicked };
            // Popup_Closed runs only when ShowDialog returns true; a cancelled popup leaves the
            // slot unchanged.
            if (plb.ShowDialog() == true)
            {
                this.Popup_Closed(plb);
            }
        }

        private void newQuestionnaireButton_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right click opens the popup with Reset whether or not the slot is set, and never
            // starts a questionnaire after the choice.
            this.configureNewButton(sender == this.newQuestionnaire1Button, false);
        }

        /// <summary>
        ///     Reads questionnaire files from the plugin configuration, assigns to _qtf1/_qtf2
        /// </summary>
        private void updateFromPluginConfiguration()
        {
            Data.Configuration.IPluginConfiguration pluginConfig = AudService.Instance.Configuration.PluginConfiguration;

            // A blank configured path leaves the field as it was, so a slot set earlier in this
            // control survives a reload with an empty setting.
            if (!string.IsNullOrWhiteSpace(pluginConfig.TinnitusQuestionnaireFile1))
            {
                this._qtf1 = QuestionnaireTextFile.TryCreate(pluginConfig.TinnitusQuestionnaireFile1);
            }

            if (!string.IsNullOrWhiteSpace(pluginConfig.TinnitusQuestionnaireFile2))
            {
                this._qtf2 = QuestionnaireTextFile.TryCreate(pluginConfig.TinnitusQuestionnaireFile2);
            }
        }

        /// <summary>
        ///     Listbox closed, selecting a questionnaire or reset
        /// </summary>
        private void Popup_Closed(PopupListBox plb)
        {
            bool[] data = plb.Tag as bool[];
            bool q1 = data[0];
            bool leftclicked = data[1];
            ListBox lb = plb.ListBox;

            // SelectedIndex is -1 when nothing was chosen, and then nothing changes.
            if (lb.SelectedIndex >= 0)
            {
                QuestionnaireTextFile qtf = (lb.SelectedItem as ListBoxItem).Tag as QuestionnaireTextFile;
                if (q1)
                {
                    _qtf1 = qtf;
                    // Only SubPath is stored, which the next Loaded turns back into a text file
                    // through TryCreate.
                    AudService.Instance.Configuration.PluginConfiguration.TinnitusQuestionnaireFile1 = qtf != null ? qtf.SubPath : string.Empty;
                }
                else
                {
                    _qtf2 = qtf;
                    AudService.Instance.Configuration.PluginConfiguration.TinnitusQuestionnaireFile2 = qtf != null ? qtf.SubPath : string.Empty;
                }

                updateNewButtons();
                if (leftclicked)
                {
                    // Rereads the slot just assigned; after Reset it is null and no questionnaire
                    // starts.
                    QuestionnaireTextFile qtf2 = q1 ? _qtf1 : _qtf2;
                    if (qtf2 != null)
                    {
                        createNewQuestionnaire(qtf2);
                    }
                }
            }
        }

        /// <summary>
        ///     Updates New button texts
        /// </summary>
        private void updateNewButtons()
        {
            if (this._qtf1 == null)
            {
                this.newQuestionnaire1TopTextBlock.Text = WpfStringResource.New;
                this.newQuestionnaire1ButTextBlock.Text = WpfStringResource.Questionnaire;
            }
            else
            {
                // A set slot shows "New" plus the version text on top and its language in
                // parentheses below; an empty slot shows the generic New/Questionnaire labels.
                this.newQuestionnaire1TopTextBlock.Text = $"{WpfStringResource.New} {QuestionnaireUtils.ToString(this._qtf1.QText.VersionId)}";
                this.newQuestionnaire1ButTextBlock.Text = $"({this._qtf1.QText.Language})";
            }

            if (this._qtf2 == null)
            {
                this.newQuestionnaire2TopTextBlock.Text = WpfStringResource.New;
                this.newQuestionnaire2ButTextBlock.Text = WpfStringResource.Questionnaire;
            }
            else
            {
                this.newQuestionnaire2TopTextBlock.Text = $"{WpfStringResource.New} {QuestionnaireUtils.ToString(this._qtf2.QText.VersionId)}";
                this.newQuestionnaire2ButTextBlock.Text = $"({this._qtf2.QText.Language})";
            }
        }

        /// <summary>
        /// Compares b to a, reversing the order so later times come first: entries at 10:00 and
        /// 09:00 sort as 10:00, 09:00. A null on either side compares as equal.
        /// </summary>
        private static int NewestFirstCompare(QuestionnaireData a, QuestionnaireData b)
        {
            if (a == null || b == null)
            {
                return 0;
            }

            return b.DateTime.CompareTo(a.DateTime);
        }

        private void DataHandler_DataChanged()
        {
            // Every change rebuilds all buttons from the handler's full data list.
            List<QuestionnaireData> dataList = QuestionnaireDataHandler.Instance.GetData();
            var listToShow = GetListToShow(dataList);
            questionnaireStackPanel.Children.Clear();
            // Sorting happens after filtering, so the ancestor check in GetListToShow sees the
            // handler's original order.
            listToShow.Sort(NewestFirstCompare);
            foreach (QuestionnaireData data in listToShow)
            {
                Button b = new Button { Background = Background, HorizontalContentAlignment = HorizontalAlignment.Stretch };
                TextBlock tb = new TextBlock
                                   { Text = data.DateTime.ToShortDateString() + ":", FontWeight = FontWeights.Bold, Margin = new Thickness(5, 0, 10, 0) };

                // Entries of unknown version get a date and label only, with no click handler or
                // context menu, so they can be neither opened nor deleted.
                if (data.QuestionnaireInfo.VersionId == VersionId.UnknownVersionId)
                {
                    TextBlock tb2 = new TextBlock { Text = WpfStringResource.UnknownQuestionnaire };
                    DockPanel dp = new DockPanel();
                    dp.Children.Add(tb);
                    dp.Children.Add(tb2);
                    dp.HorizontalAlignment = HorizontalAlignment.Stretch;
                    b.Content = dp;
                }
                else
                {
                    // The text file is resolved from the stored attributes and version, and the
                    // stored payload is set on the temporary questionnaire before its Description
                    // is read.
                    QuestionnaireTextFile qtf = QuestionnaireUtils.GetQuestionnaireTextFile(data.QuestionnaireInfo.Attributes.ToArray(), data.QuestionnaireInfo.VersionId);

                    IQuestionnaire tempQuestionnaire = QuestionnaireHelper.CreateIQuestionnaire(qtf);
                    tempQuestionnaire.DataPayload = data.QuestionnaireInfo.Payload;
                    TextBlock tb2 = new TextBlock
                                        { Text = QuestionnaireUtils.ToString(data.QuestionnaireInfo.VersionId) + " - (" + qtf.QText.Language + ") "
                                                 + tempQuestionnaire.Description };

                    DockPanel dp = new DockPanel();
                    dp.Children.Add(tb);
                    dp.Children.Add(tb2);
                    dp.HorizontalAlignment = HorizontalAlignment.Stretch;
                    b.Content = dp;
                    b.Click += button_Click;
                    // Tag layout is fixed: index 0 the data, index 1 the questionnaire.
                    // button_Click and cmDelete_Click read it by these indices, and the menu item
                    // shares the same array.
                    b.Tag = new object[] { data, tempQuestionnaire };
                    ContextMenu cm = new ContextMenu();
                    MenuItem cmDelete = new MenuItem
                    {
                        Header = WpfStringResource.Delete,
                        IsEnabled = (data.DateTime >= DateTime.Today) && QuestionnaireDataHandler.Instance.IsErasable(data.DateTime),
                        Tag = b.Tag
                    };

                    cmDelete.Click += cmDelete_Click;
                    cm.Items.Add(cmDelete);
                    b.ContextMenu = cm;
                }

                questionnaireStackPanel.Children.Add(b);
            }
        }

        private List<QuestionnaireData> GetListToShow(List<QuestionnaireData> list)
        {
            var retval = new List<QuestionnaireData>();

            // Iterates by index so ShouldWeShow can skip the entry itself when comparing it with
            // the others.
            for (int i = 0; i < list.Count; i++)
            {
                var qd = list[i];
                if (ShouldWeShow(qd, i, list))
                {
                    retval.Add(list[i]);
                }
            }

            return retval;
        }

        /// <summary>
        /// Entries of any other version are always shown. A TinnitusCleanOutFinal entry is hidden
        /// when it is an ancestor of any other entry; with A and B where A is the ancestor of B,
        /// only B is shown. Each entry is checked against the whole list.
        /// </summary>
        private static bool ShouldWeShow(QuestionnaireData data, int index, List<QuestionnaireData> list)
        {
            // Not a Tinnitus Questionnaire
            if (data.QuestionnaireInfo.VersionId != VersionId.TinnitusCleanOutFinal)
            {
                return true;
            }

            for (int i = 0; i < list.Count; i++)
            {
                // Skip self in search
                if (i != index)
                {
                    if (IsCteAncestorOf(data, list[i]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool IsCteAncestorOf(QuestionnaireData q1, QuestionnaireData q2)
        {
            CTEDataModel cteModel1 = q1.GetCteData();
            CTEDataModel cteModel2 = q2.GetCteData();
            // If either entry has no such data model, they are treated as unrelated.
            if ((cteModel1 == null) || (cteModel2 == null))
            {
                return false;
            }

            return cteModel1.IsAncestorOf(cteModel2);
        }

        private void cmDelete_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            object[] tag = fe.Tag as object[];
            QuestionnaireData data = tag[0] as QuestionnaireData;
            // Deletion is addressed by the entry's DateTime, with a text built from the Delete and
            // Questionnaire strings.
            QuestionnaireDataHandler.Instance.DeleteQuestionnaire(data.DateTime, WpfStringResource.Delete + " " + WpfStringResource.Questionnaire);
            DataHandler_DataChanged();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            object[] tag = fe.Tag as object[];
            QuestionnaireData data = tag[0] as QuestionnaireData;
            // The same Tag object is read here as QuestionnaireInterface and below as
            // IQuestionnaire.
            QuestionnaireInterface cteQuestionnaire = tag[1] as QuestionnaireInterface;

            // If this is CTE Q2, we need to create a whole new instance of it...
            if (ShouldWeCreateNewQuestionnaire(data, cteQuestionnaire))
            {
                // ... of CTE Q3:
                QuestionnaireTextFile qtf = QuestionnaireUtils.AvailableQuestionnaires.First(file => file.QText.VersionId == VersionId.TinnitusCleanOutFinal);
                // The old entry's payload seeds a new questionnaire from the first available
                // TinnitusCleanOutFinal file and is saved under the current time, leaving the old
                // entry in place; First throws if no available file has that version.
                this.createNewQuestionnaire(qtf, cteQuestionnaire.DataPayload);
                return;
            }

            IQuestionnaire q = tag[1] as IQuestionnaire;
            // The questionnaire decides read-only from the entry's date; read-only entries get a
            // suffixed title.
            bool isReadOnly = q.IsDataReadOnly(data.DateTime);
            q.ReadOnlyData = isReadOnly;
            string title = q.Title + (isReadOnly ? " (" + WpfStringResource.ReadOnly + ")" : "");
            // The dialog is dated with the entry's original DateTime, not the current time.
            ShowWindow sw = new ShowWindow(q.Pages, GetActors(), title, data.DateTime);
            sw.ShowDialog();

            // Read-only entries are never saved, even if answers changed.
            if (!isReadOnly && q.AnyChangedAnswers)
            {
                DateTime dt = data.DateTime;
                VersionId v = data.QuestionnaireInfo.VersionId;
                // This overload rewrites the entry at its existing DateTime with the original
                // version, title and attributes; on failure a warning is shown, and the list is
                // rebuilt either way.
                if (!QuestionnaireDataHandler.Instance.SetQuestionnairePayload(dt, q.DataPayload, v, q.Title, data.QuestionnaireInfo.Attributes.ToArray()))
                {
                    BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialogWpf("Failed to update questionnaire");
                }

                DataHandler_DataChanged();
            }
        }

        /// <summary>
        /// Returns true only for a non-null old TinnitusCleanOutFinal entry whose data model exists
        /// and is not read-only; every other case falls back to opening the entry in place.
        /// </summary>
        private static bool ShouldWeCreateNewQuestionnaire(QuestionnaireData data, QuestionnaireInterface cte)
        {
            if (data == null || cte == null)
            {
                return false;
            }

            // Not a Tinnitus Questionnaire
            if (data.QuestionnaireInfo.VersionId != VersionId.TinnitusCleanOutFinal)
            {
                return false;
            }

            if (!data.IsOld)
            {
                return false;
            }

            CTEDataModel cteModel = data.GetCteData();
            if (cteModel == null)
            {
                return false;
            }

            return !cteModel.IsReadOnly();
        }

        #endregion Methods
    }
}
