/*
 * Builds the kernel's main window content in code: a header, a tool bar panel, a left task pane, a
 * tab control with one tab per visible test of the active plug-in, and a status strip. The hosting
 * process drives it through property setters and methods (ActiveTestModalityType, FormView,
 * ControlPanel, ToolBar, TaskPaneContent, SetValidEarStates), and the form answers user actions by
 * raising events instead of acting itself: tab changes, navigator picks and Previous/Next become
 * TestModalityTypeRequested, and menu commands it does not handle go out through Command. One
 * MenuState object is shared with MenuForm and recomputed by UpdateMenu from the task pane, ear
 * and view state. The settingTabs flag keeps programmatic tab changes from raising requests, and
 * LateInitialize fires once the control is both visible and has a window handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.UI.Forms
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;

    /// <summary>
    /// The kernel's main window content: a header with the client, session and user test, the
    /// active test's tool bar, a task pane showing the navigator or the control panel, one tab per
    /// test of the active plug-in holding the test's view, and a status line. Its menus are the
    /// MenuForm's (MainMenu) and the MenuDeactiveForm's (DeactiveMenu). Menu commands it does not
    /// handle itself, and every request that needs the process, go out through its events.
    /// </summary>
    public class KernelForm : UserControl
    {
        private readonly IRunningMode runningMode;
        private readonly IAllUsersKernelConfiguration allUsersKernelConfiguration;
        private readonly MenuForm menuForm;
        private readonly MenuDeactiveForm menuDeactiveForm;
        /// <summary>
        /// Shared with menuForm: UpdateMenu changes its fields and then assigns it back so the
        /// menus pick up the new state.
        /// </summary>
        private MenuState menuState;

        private readonly Panel header;
        private readonly Label clientLabel;
        private readonly Label sessionDateLabel;
        private readonly Label userTestLabel;
        private readonly Panel toolBarPanel;
        private readonly SplitterPaneCtrlEx taskPane;
        private readonly TreeView navigator;
        private readonly Panel hardwarePanel;
        private readonly Label hardwareLabel;
        private readonly TabControl tabControl;
        private readonly StatusStrip statusStrip;
        private readonly ToolStripStatusLabel viewStateLabel;
        private readonly ToolStripStatusLabel deviceLabel;
        private readonly ToolStripProgressBar batteryBar;
        private readonly MenuItem earState;

        private Control formView;
        private Control controlPanel;
        private ToolStrip toolBar;
        private Menu testMenu;
        private TaskPaneContent taskPaneContent = TaskPaneContent.None;
        private ViewState viewState = ViewState.Normal;
        private string activeTestModalityType = string.Empty;
        private EarStates activeEar = EarStates.None;
        private EarStates validEarStates = EarStates.None;
        private bool allowEarChange;
        /// <summary>
        /// True while the form itself changes tabs, so SelectedIndexChanged raises no request and
        /// ShowActiveTestModality sends no command.
        /// </summary>
        private bool settingTabs;
        /// <summary>
        /// Set before LateInitialize is queued, so later visibility or handle changes never queue
        /// it twice.
        /// </summary>
        private bool lateInitialized;
        private string clientName = string.Empty;
        private DateTime sessionDate;
        private string currentUserTest = string.Empty;
        /// <summary>
        /// Plug-in type name to unsaved flag; a type with no entry counts as clean.
        /// </summary>
        private readonly Dictionary<string, bool> dirtyPlugins = new Dictionary<string, bool>();
        /// <summary>
        /// Null when no test is being timed; TrackTmStop relies on that.
        /// </summary>
        private string trackedTm;
        private DateTime trackedTmStart;

        public KernelForm(IRunningMode runningMode, IAllUsersKernelConfiguration allUsersKernelConfiguration)
        {
            this.runningMode = runningMode;
            this.allUsersKernelConfiguration = allUsersKernelConfiguration;
            // Layout stays suspended until the end of the constructor, so the controls below are
            // arranged once, not after every Add.
            SuspendLayout();

            clientLabel = new Label { AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(4, 4, 12, 0) };
            sessionDateLabel = new Label { AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(4, 4, 12, 0) };
            userTestLabel = new Label { AutoSize = true, Dock = DockStyle.Right, Padding = new Padding(4, 4, 4, 0) };
            // Docked controls are laid out from the last added to the first, so clientLabel, added
            // after sessionDateLabel, sits at the far left with the session date to its right.
            header = new Panel { Dock = DockStyle.Top, Height = 24 };
            header.Controls.Add(sessionDateLabel);
            header.Controls.Add(clientLabel);
            header.Controls.Add(userTestLabel);

            toolBarPanel = new Panel { Dock = DockStyle.Top, Height = 0 };

            navigator = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, ShowLines = false };
            navigator.NodeMouseClick += navigator_NodeMouseClick;
            navigator.KeyDown += navigator_KeyDown;
            hardwareLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
            hardwarePanel = new Panel { Dock = DockStyle.Fill };
            hardwarePanel.Controls.Add(hardwareLabel);
            taskPane = new SplitterPaneCtrlEx { Dock = DockStyle.Left, Visible = false };
            // Closing a shown control panel turns it into HiddenControlPanel rather than None;
            // closing anything else empties the pane.
            taskPane.CloseRequested += (s, e) => TaskPaneContent = TaskPaneContent == TaskPaneContent.ControlPanel ? TaskPaneContent.HiddenControlPanel : TaskPaneContent.None;

            tabControl = new TabControl { Dock = DockStyle.Fill };
            tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;

            viewStateLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            deviceLabel = new ToolStripStatusLabel();
            // Hidden until SetBatteryLevel is given a device name.
            batteryBar = new ToolStripProgressBar { Visible = false, Maximum = 100 };
            statusStrip = new StatusStrip { SizingGrip = false };
            statusStrip.Items.AddRange(new ToolStripItem[] { viewStateLabel, deviceLabel, batteryBar });

            // The Fill control is added first so it is docked last and takes only the space the
            // header, tool bar panel, task pane and status strip leave.
            Controls.Add(tabControl);
            Controls.Add(taskPane);
            Controls.Add(toolBarPanel);
            Controls.Add(header);
            Controls.Add(statusStrip);
            Name = "KernelForm";
            Dock = DockStyle.Fill;

            // Built before MenuState because MenuState holds it; its items start disabled until
            // SetValidEarStates enables them.
            earState = CreateEarStateMenu();
            menuState = new MenuState
            {
                Enabled = true,
                ControlPanelEnabled = true,
                Plugins = new MenuItem(),
                EarState = earState,
            };
            // Without an all-users configuration the menu form gets a null report folder.
            menuForm = new MenuForm(menuState, runningMode, allUsersKernelConfiguration == null ? null : allUsersKernelConfiguration.CustomReportFolderPath);
            menuForm.Command += menuForm_Command;
            menuForm.ReportCommand += menuForm_ReportCommand;
            menuDeactiveForm = new MenuDeactiveForm();

            // Sets the client label's visibility and the view state text before the first layout.
            UpdateNoahControls();
            ShowViewState();
            ResumeLayout(false);
        }

        #region Events

        /// <summary>
        /// A menu command for the process.
        /// </summary>
        public event CommandEventHandler Command;

        /// <summary>
        /// A report template chosen in the Reports menu.
        /// </summary>
        public event ReportCommandEventHandler ReportCommand;

        /// <summary>
        /// The user asks for another test (navigator, tabs, Previous/Next).
        /// </summary>
        public event TestModalityTypeRequestedEventHandler TestModalityTypeRequested;

        /// <summary>
        /// The control panel was shown or hidden.
        /// </summary>
        public event EventHandler ControlPanelVisibilityChanged;

        /// <summary>
        /// Raised on every set of TaskPaneContent, even when the value did not change.
        /// </summary>
        public event EventHandler TaskPaneContentChanged;

        /// <summary>
        /// Raised once, after the form is first shown, when the start-up work can begin.
        /// </summary>
        public event EventHandler LateInitialize;

        /// <summary>
        /// The ear menu is about to offer its ears; the process answers with SetValidEarStates.
        /// </summary>
        public event EventHandler EarMenuOpened;

        /// <summary>
        /// The user asks for another ear; the process answers with SetAllowEarChange.
        /// </summary>
        public event EventHandler EarChangeRequest;

        /// <summary>
        /// Hides Control.KeyDown; raised from ProcessCmdKey for local key downs and from
        /// PreTranslateMessage for keys a host window passes on.
        /// </summary>
        public new event EventHandler<ExtKeyEventArgs> KeyDown;

        /// <summary>
        /// Hides Control.KeyUp; raised from ProcessKeyPreview and PreTranslateMessage.
        /// </summary>
        public new event EventHandler<ExtKeyEventArgs> KeyUp;

        #endregion

        #region Properties

        /// <summary>
        /// True once the process has finished its start-up.
        /// </summary>
        public bool Initialized { get; set; }

        public bool IsAuditBaseButtonEnabled { get; set; }

        /// <summary>
        /// The kernel's menus with the active test's menu merged in (its items carry the merge
        /// orders of the kernel menus they join).
        /// </summary>
        public Menu MainMenu
        {
            // Without a test menu the kernel menu itself is returned; otherwise each read builds a
            // new MainMenu merging the kernel menu first and the test menu second.
            get
            {
                if (testMenu == null)
                    return menuForm.Menu;
                var menu = new MainMenu();
                menu.MergeMenu(menuForm.Menu);
                menu.MergeMenu(testMenu);
                return menu;
            }
        }

        public Menu DeactiveMenu
        {
            get { return menuDeactiveForm.Menu; }
        }

        /// <summary>
        /// The menu of the active test; it is merged into the kernel menus.
        /// </summary>
        public Menu Menu
        {
            get { return testMenu; }
            set { testMenu = value; }
        }

        public string ClientName
        {
            get { return clientName; }
            set
            {
                // Null becomes empty so UpdateNoahControls can read its Length.
                clientName = value ?? string.Empty;
                UpdateNoahControls();
            }
        }

        public DateTime SessionDate
        {
            get { return sessionDate; }
            set
            {
                sessionDate = value;
                // DateTime.MinValue means no session and clears the label; any other date shows as
                // short date and time in the current culture.
                sessionDateLabel.Text = sessionDate == DateTime.MinValue ? string.Empty : sessionDate.ToString("g", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The name of the user test file the options come from.
        /// </summary>
        public string CurrentUserTest
        {
            get { return currentUserTest; }
            set
            {
                currentUserTest = value ?? string.Empty;
                userTestLabel.Text = currentUserTest;
            }
        }

        /// <summary>
        /// Type name of the test shown. Setting it selects the test's tab and has the process show
        /// the test (ActiveTestModality command).
        /// </summary>
        public string ActiveTestModalityType
        {
            get { return activeTestModalityType; }
            set
            {
                // The tab and navigator node are selected before the command, so the process shows
                // the test with the matching tab already selected.
                activeTestModalityType = value ?? string.Empty;
                SelectTab(activeTestModalityType);
                SelectNavigatorNode(activeTestModalityType);
                ShowActiveTestModality();
            }
        }

        /// <summary>
        /// The view of the active test, shown on the selected tab.
        /// </summary>
        public Control FormView
        {
            get { return formView; }
            set
            {
                // Assigning the same view again does nothing; a different one first detaches the
                // old view from whatever page holds it.
                if (formView == value)
                    return;
                if (formView != null && formView.Parent != null)
                    formView.Parent.Controls.Remove(formView);
                formView = value;
                PlaceFormView();
            }
        }

        /// <summary>
        /// The control panel of the active test, shown in the task pane.
        /// </summary>
        public Control ControlPanel
        {
            get { return controlPanel; }
            set
            {
                controlPanel = value;
                // The pane is refreshed only while it shows the control panel; with
                // HiddenControlPanel the new panel stays off screen until shown.
                if (taskPaneContent == TaskPaneContent.ControlPanel)
                    ShowTaskPane();
                UpdateMenu();
            }
        }

        /// <summary>
        /// The tool bar of the active test, shown above the tabs.
        /// </summary>
        public ToolStrip ToolBar
        {
            get { return toolBar; }
            set
            {
                // Removes the previous tool bar before the new one is docked in its place.
                toolBarPanel.Controls.Clear();
                toolBar = value;
                if (toolBar != null)
                {
                    toolBar.Dock = DockStyle.Fill;
                    toolBarPanel.Controls.Add(toolBar);
                    // The panel takes the tool bar's preferred height; a null tool bar collapses
                    // it to 0.
                    toolBarPanel.Height = toolBar.PreferredSize.Height;
                }
                else
                {
                    toolBarPanel.Height = 0;
                }
            }
        }

        public TaskPaneContent TaskPaneContent
        {
            get { return taskPaneContent; }
            set
            {
                // The old value decides whether the visibility event fires: Navigator to
                // ControlPanel raises it, ControlPanel to Hardware does not, since both count as
                // shown.
                var oldContent = taskPaneContent;
                taskPaneContent = value;
                ShowTaskPane();
                UpdateMenu();
                if (IsControlPanelShown(oldContent) != IsControlPanelShown(value) && ControlPanelVisibilityChanged != null)
                    ControlPanelVisibilityChanged(this, EventArgs.Empty);
                if (TaskPaneContentChanged != null)
                    TaskPaneContentChanged(this, EventArgs.Empty);
            }
        }

        public ViewState ViewState
        {
            get { return viewState; }
            set
            {
                viewState = value;
                ShowViewState();
            }
        }

        public EarStates ActiveEar
        {
            get { return activeEar; }
            set
            {
                activeEar = value;
                // Only the item whose tag equals the active ear is checked; None leaves all three
                // unchecked.
                foreach (MenuItem item in earState.MenuItems)
                    item.Checked = (EarStates)item.Tag == activeEar;
            }
        }

        #endregion

        #region Navigator and tabs

        /// <summary>
        /// Adds a plug-in and its visible tests to the navigator.
        /// </summary>
        public void AddPlugin(Plugin plugin, TestModalityCollection testModalities)
        {
            // The plug-in node's tag holds the Plugin and each test node's tag holds the test's
            // type name, which is how click and key handlers tell test nodes from plug-in nodes.
            var pluginNode = new TreeNode(plugin.Meta != null ? plugin.Meta.Text : plugin.TypeName) { Tag = plugin };
            foreach (TestModality tm in testModalities)
            {
                if (tm.Visible)
                    pluginNode.Nodes.Add(new TreeNode(tm.Meta != null ? tm.Meta.Text : tm.TypeName) { Tag = tm.TypeName });
            }
            navigator.Nodes.Add(pluginNode);
            pluginNode.Expand();
            // Applies any dirty flag set for this type before the plug-in was added.
            MarkDirty(pluginNode);
            // Reselects the active test in case its node has only now appeared.
            SelectNavigatorNode(activeTestModalityType);
        }

        public void RemovePlugins()
        {
            // Dirty flags stay in dirtyPlugins and reapply when a plug-in of the same type is
            // added again.
            navigator.Nodes.Clear();
        }

        /// <summary>
        /// One tab per visible test of the active plug-in.
        /// </summary>
        public void SetTestModalityTabs(TestModalityCollection testModalities)
        {
            // Adding the first tab selects it and raises SelectedIndexChanged; with the flag set
            // that does not request a test.
            settingTabs = true;
            try
            {
                // Also drops FormView so the view is detached before its page goes.
                ClearTabs();
                foreach (TestModality tm in testModalities)
                {
                    if (tm.Visible)
                        tabControl.TabPages.Add(new TabPage(tm.Meta != null ? tm.Meta.Text : tm.TypeName) { Tag = tm.TypeName });
                }
                SelectTab(activeTestModalityType);
            }
            finally
            {
                // Restored even if building the tabs throws, or later tab clicks would be ignored.
                settingTabs = false;
            }
        }

        public void ClearTabs()
        {
            FormView = null;
            tabControl.TabPages.Clear();
        }

        /// <summary>
        /// Has the process show the active test again.
        /// </summary>
        public void RefreshActiveTestModality()
        {
            ShowActiveTestModality();
        }

        /// <summary>
        /// Marks the plug-in of the given type as holding unsaved data in the navigator.
        /// </summary>
        public void SetPluginDirtyStateByType(string pluginTypeName, bool dirty)
        {
            // Every plug-in node is redrawn; nodes of other types keep their text.
            dirtyPlugins[pluginTypeName] = dirty;
            foreach (TreeNode node in navigator.Nodes)
                MarkDirty(node);
        }

        private void MarkDirty(TreeNode pluginNode)
        {
            // Assumes every top-level node carries a Plugin tag, which holds for nodes AddPlugin
            // creates.
            var plugin = (Plugin)pluginNode.Tag;
            bool dirty;
            // When the type has no entry, TryGetValue leaves dirty false.
            dirtyPlugins.TryGetValue(plugin.TypeName, out dirty);
            var text = plugin.Meta != null ? plugin.Meta.Text : plugin.TypeName;
            // A dirty plug-in shown as "Audiometry" becomes "Audiometry *"; clearing the flag
            // restores the plain text.
            pluginNode.Text = dirty ? text + " *" : text;
        }

        private void ShowActiveTestModality()
        {
            // While tabs are being rebuilt no command goes out; SetTestModalityTabs only selects
            // the tab.
            if (settingTabs)
                return;
            // The current view is removed first so the view the process supplies for the
            // ActiveTestModality command is placed fresh.
            FormView = null;
            OnCommand(new CommandEventArgs(MenuCommand.ActiveTestModality));
        }

        private void SelectTab(string typeName)
        {
            foreach (TabPage page in tabControl.TabPages)
            {
                if ((string)page.Tag == typeName)
                {
                    // The previous flag value is restored, not cleared, so a call from inside
                    // SetTestModalityTabs keeps suppression on.
                    var wasSettingTabs = settingTabs;
                    settingTabs = true;
                    tabControl.SelectedTab = page;
                    settingTabs = wasSettingTabs;
                    // Moves the current view onto the newly selected page.
                    PlaceFormView();
                    // Stops at the first page with that type; with no match the selection and view
                    // stay where they are.
                    return;
                }
            }
        }

        private void SelectNavigatorNode(string typeName)
        {
            // Selects the matching test node; when none matches the selection is left as is.
            foreach (TreeNode pluginNode in navigator.Nodes)
                foreach (TreeNode node in pluginNode.Nodes)
                    if ((string)node.Tag == typeName)
                        navigator.SelectedNode = node;
        }

        private void PlaceFormView()
        {
            // With no view or no selected tab there is nowhere to place it; a later SelectTab or
            // FormView set does it.
            if (formView == null || tabControl.SelectedTab == null)
                return;
            formView.Dock = DockStyle.Fill;
            if (formView.Parent != tabControl.SelectedTab)
                tabControl.SelectedTab.Controls.Add(formView);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the form changes tabs itself or when the last tab was removed.
            if (settingTabs || tabControl.SelectedTab == null)
                return;
            RequestTestModality((string)tabControl.SelectedTab.Tag);
        }

        private void navigator_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Plug-in nodes carry a Plugin, not a string, so clicking them requests nothing.
            var typeName = e.Node.Tag as string;
            if (typeName != null)
                RequestTestModality(typeName);
        }

        private void navigator_KeyDown(object sender, KeyEventArgs e)
        {
            var typeName = navigator.SelectedNode == null ? null : navigator.SelectedNode.Tag as string;
            if (e.KeyCode == Keys.Enter && typeName != null)
                RequestTestModality(typeName);
        }

        private void RequestTestModality(string typeName)
        {
            // Asking for the test already shown raises nothing.
            if (typeName == activeTestModalityType)
                return;
            if (TestModalityTypeRequested != null)
                TestModalityTypeRequested(this, new TestModalityTypeRequestedEventArgs(typeName));
        }

        /// <summary>
        /// Previous/Next: the neighbouring tab of the active test, wrapping around.
        /// </summary>
        private void MoveTest(int step)
        {
            int count = tabControl.TabPages.Count;
            if (count < 2)
                return;
            // Adding count keeps the index non-negative before the modulo: with 4 tabs, index 0
            // and step -1 gives (0-1+4)%4 = 3, the last tab; index 3 and step +1 gives 8%4 = 0.
            int index = (tabControl.SelectedIndex + step + count) % count;
            RequestTestModality((string)tabControl.TabPages[index].Tag);
        }

        #endregion

        #region Task pane

        private static bool IsControlPanelShown(TaskPaneContent content)
        {
            // The hardware panel counts as the control panel being shown, so switching between the
            // two raises no visibility event.
            return content == TaskPaneContent.ControlPanel || content == TaskPaneContent.Hardware;
        }

        private void ShowTaskPane()
        {
            switch (taskPaneContent)
            {
                case TaskPaneContent.Navigator:
                    taskPane.Caption = ResourceStrings.Navigator;
                    taskPane.ShowContent(navigator);
                    break;
                case TaskPaneContent.ControlPanel:
                    taskPane.Caption = ResourceStrings.ControlPanel;
                    taskPane.ShowContent(controlPanel);
                    break;
                case TaskPaneContent.Hardware:
                    taskPane.Caption = ResourceStrings.ControlPanel;
                    taskPane.ShowContent(hardwarePanel);
                    break;
                default:
                    taskPane.ShowContent(null);
                    break;
            }
            // Hardware is named explicitly alongside whatever EnumUtil.IsVisible reports for the
            // content.
            taskPane.Visible = EnumUtil.IsVisible(taskPaneContent) || taskPaneContent == TaskPaneContent.Hardware;
        }

        #endregion

        #region Device, ears, status

        public void ShowDeviceName(string deviceName)
        {
            // The same name goes to the status line and to the hardware panel in the task pane.
            deviceLabel.Text = deviceName ?? string.Empty;
            hardwareLabel.Text = deviceName ?? string.Empty;
        }

        /// <summary>
        /// The battery level in percent of the named device; a null name hides the level.
        /// </summary>
        public void SetBatteryLevel(BatteryLevel level, string deviceName)
        {
            batteryBar.Visible = deviceName != null;
            // Half shows 50, None and Empty show 0, and every other level shows 100.
            batteryBar.Value = level == BatteryLevel.Half ? 50 : (level == BatteryLevel.None || level == BatteryLevel.Empty) ? 0 : 100;
            batteryBar.ToolTipText = deviceName;
        }

        public void SetValidEarStates(EarStates earStates)
        {
            validEarStates = earStates;
            // An item is enabled when its ear shares a bit with the valid states, so the menu
            // follows whatever the process allows.
            foreach (MenuItem item in earState.MenuItems)
                item.Enabled = (validEarStates & (EarStates)item.Tag) != 0;
            UpdateMenu();
        }

        public void SetAllowEarChange(bool allow)
        {
            allowEarChange = allow;
        }

        public void SetUndoRedoCommands(string undoText, string redoText)
        {
            menuState.UndoText = undoText;
            // An empty or null text means the command is unavailable, so the text alone decides
            // CanUndo and CanRedo.
            menuState.CanUndo = !string.IsNullOrEmpty(undoText);
            menuState.RedoText = redoText;
            menuState.CanRedo = !string.IsNullOrEmpty(redoText);
            UpdateMenu();
        }

        /// <summary>
        /// The client and session fields belong to a patient database; standalone they stay empty.
        /// </summary>
        public void UpdateNoahControls()
        {
            // Hosted means a running mode is known and it is not standalone; standalone, the
            // client label appears only when a name was set.
            var hosted = runningMode != null && !runningMode.Standalone;
            clientLabel.Visible = hosted || clientName.Length > 0;
            clientLabel.Text = clientName;
        }

        private void ShowViewState()
        {
            // Normal shows nothing; any other state shows its enum name.
            viewStateLabel.Text = viewState == ViewState.Normal ? string.Empty : viewState.ToString();
        }

        private MenuItem CreateEarStateMenu()
        {
            var menu = new MenuItem();
            foreach (var ear in new[] { EarStates.Left, EarStates.Right, EarStates.Both })
            {
                var item = new MenuItem(ear.ToString()) { Tag = ear, RadioCheck = true, Enabled = false };
                item.Click += earItem_Click;
                menu.MenuItems.Add(item);
            }
            return menu;
        }

        private void earItem_Click(object sender, EventArgs e)
        {
            // Raised first so the process can answer through SetValidEarStates before the chosen
            // ear is checked against validEarStates.
            if (EarMenuOpened != null)
                EarMenuOpened(this, EventArgs.Empty);
            var ear = (EarStates)((MenuItem)sender).Tag;
            // An ear that is not valid, or already active, is ignored.
            if ((validEarStates & ear) == 0 || ear == activeEar)
                return;
            // Defaults to allowed; an EarChangeRequest handler vetoes by calling
            // SetAllowEarChange(false) before this returns, and with no handler the change goes
            // ahead.
            allowEarChange = true;
            if (EarChangeRequest != null)
                EarChangeRequest(this, EventArgs.Empty);
            if (allowEarChange)
                OnCommand(new CommandEventArgsEx(MenuCommand.SetEar, new SetEarArgs(ear)));
        }

        #endregion

        #region Tracking

        public void TrackTmStart(string pluginName, string tmName)
        {
            // Starting again overwrites an earlier start without recording it.
            trackedTm = pluginName + "." + tmName;
            trackedTmStart = DateTime.Now;
        }

        public void TrackTmStop()
        {
            if (trackedTm == null)
                return;
            // Records whole seconds, truncated: 90.7 s becomes 90 under the name "TM." plus
            // plug-in and test; a stop without a start records nothing.
            TrackingAnalyst.Instance.TrackFeatureValue("TM." + trackedTm, (long)(DateTime.Now - trackedTmStart).TotalSeconds);
            trackedTm = null;
        }

        #endregion

        #region Menus and commands

        /// <summary>
        /// Brings the menus up to date (the Reports menu lists the templates selected now, from
        /// the report folder set now); returns whether they are enabled.
        /// </summary>
        public bool UpdateMenu()
        {
            // The Reports menu is rebuilt on every call, so a changed report folder shows up at
            // the next update.
            menuForm.UpdateReports(allUsersKernelConfiguration == null ? null : allUsersKernelConfiguration.CustomReportFolderPath);
            menuState.NavigatorChecked = taskPaneContent == TaskPaneContent.Navigator;
            menuState.ControlPanelEnabled = controlPanel != null;
            menuState.ControlPanelChecked = taskPaneContent == TaskPaneContent.ControlPanel;
            // Toggling needs both Left and Right valid; either one alone disables it.
            menuState.CanToggleEar = (validEarStates & (EarStates.Left | EarStates.Right)) == (EarStates.Left | EarStates.Right);
            // Menus are disabled while a test is running, and the return value reports that.
            menuState.Enabled = viewState != ViewState.Running;
            menuForm.MenuState = menuState;
            return menuState.Enabled;
        }

        /// <summary>
        /// Adds the given report entries to the Reports menu.
        /// </summary>
        public void AddReports(MenuItem reports)
        {
            // Merges into the menu form's Reports item rather than the kernel menu as a whole.
            menuForm.mnuReports.MergeMenu(reports);
        }

        private void menuForm_Command(object sender, CommandEventArgs e)
        {
            switch (e.Command)
            {
                case MenuCommand.Navigator:
                    // Navigator toggles between shown and an empty pane.
                    TaskPaneContent = taskPaneContent == TaskPaneContent.Navigator ? TaskPaneContent.None : TaskPaneContent.Navigator;
                    break;
                case MenuCommand.ControlPanel:
                    // A second ControlPanel command hides the panel as HiddenControlPanel instead
                    // of clearing the pane.
                    TaskPaneContent = taskPaneContent == TaskPaneContent.ControlPanel ? TaskPaneContent.HiddenControlPanel : TaskPaneContent.ControlPanel;
                    break;
                case MenuCommand.Previous:
                    MoveTest(-1);
                    break;
                case MenuCommand.Next:
                    MoveTest(1);
                    break;
                case MenuCommand.HelpTopics:
                    Help.ShowHelp(this, HelpNamespaceProvider.HelpNamespace);
                    break;
                default:
                    // Every command not handled above goes to the process unchanged.
                    OnCommand(e);
                    break;
            }
        }

        private void menuForm_ReportCommand(object sender, ReportCommandEventArgs e)
        {
            if (ReportCommand != null)
                ReportCommand(this, e);
        }

        private void OnCommand(CommandEventArgs e)
        {
            if (Command != null)
                Command(this, e);
        }

        #endregion

        #region Focus and keys

        public void FocusTabControl()
        {
            // BeginInvoke runs the focus change after the current message is processed; without a
            // handle nothing is queued.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)FocusTabControlImmediate);
        }

        public void FocusTabControlImmediate()
        {
            tryFocusTabControlImmediate();
        }

        /// <summary>
        /// Moves the focus to the test view; false when the control that has the focus refuses to
        /// give it up (its validation failed).
        /// </summary>
        public bool tryFocusTabControlImmediate()
        {
            if (formView != null && formView.CanFocus)
                return formView.Focus() || !ContainsFocus;
            if (tabControl.CanFocus)
                return tabControl.Focus() || !ContainsFocus;
            // When neither the view nor the tabs can take focus there is nothing to refuse, so
            // this reports success.
            return true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            const int WM_KEYDOWN = 0x100;
            const int WM_SYSKEYDOWN = 0x104;
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                // LParam goes through long before int: a direct IntPtr-to-int cast throws on
                // 64-bit when the value exceeds int, while the long-to-int cast truncates.
                var e = new ExtKeyEventArgs(keyData, (int)(long)msg.LParam);
                if (KeyDown != null)
                    KeyDown(this, e);
                // A handled key stops here, so base processing and menu shortcuts never see it.
                if (e.Handled)
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            const int WM_KEYUP = 0x101;
            const int WM_SYSKEYUP = 0x105;
            if ((m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) && KeyUp != null)
            {
                // WParam carries only the key code, so the current Shift, Ctrl and Alt state is
                // added from ModifierKeys.
                var e = new ExtKeyEventArgs((Keys)(int)(long)m.WParam | ModifierKeys, (int)(long)m.LParam);
                KeyUp(this, e);
                if (e.Handled)
                    return true;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Key messages a host window passes on (NOAH): key downs and ups of the kernel go to the
        /// active test; true when it handled them.
        /// </summary>
        public bool PreTranslateMessage(IntPtr hwnd, int message, int wParam, int lParam)
        {
            const int WM_KEYDOWN = 0x100;
            const int WM_KEYUP = 0x101;
            const int WM_SYSKEYDOWN = 0x104;
            const int WM_SYSKEYUP = 0x105;
            // Key downs go to KeyDown and key ups to KeyUp; any other message, or an event with no
            // handler, returns false.
            var handler = message == WM_KEYDOWN || message == WM_SYSKEYDOWN ? KeyDown
                : message == WM_KEYUP || message == WM_SYSKEYUP ? KeyUp : null;
            if (handler == null)
                return false;
            // The host's wParam is the key code; modifiers come from the current keyboard state,
            // not from the message.
            var e = new ExtKeyEventArgs((Keys)wParam | ModifierKeys, lParam);
            handler(this, e);
            return e.Handled;
        }

        /// <summary>
        /// A wheel turn a host window passes on, at screen point x, y: the test view scrolls when
        /// the point is over it.
        /// </summary>
        public bool NoahWheelHandler(int x, int y, int delta)
        {
            if (formView == null || !formView.IsHandleCreated)
                return false;
            // x and y are screen coordinates; a point outside the view leaves the wheel to the
            // host.
            var client = formView.PointToClient(new Point(x, y));
            if (!formView.ClientRectangle.Contains(client))
                return false;
            var scrollable = formView as ScrollableControl;
            if (scrollable != null && scrollable.AutoScroll)
            {
                var position = scrollable.AutoScrollPosition;
                // AutoScrollPosition reads back negative offsets but is set with positive ones,
                // hence the negation: at (0,-200) a delta of 120 sets (0,80), moving 120 pixels
                // toward the top.
                scrollable.AutoScrollPosition = new Point(-position.X, -position.Y - delta);
            }
            // A point over the view counts as handled even when the view does not scroll.
            return true;
        }

        #endregion

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            CheckLateInitialize();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            CheckLateInitialize();
        }

        /// <summary>
        /// Start-up continues once the window is on screen and its message loop runs.
        /// </summary>
        private void CheckLateInitialize()
        {
            // Both visibility and a handle are needed and either may come first, which is why both
            // overrides call this.
            if (Visible && !lateInitialized && IsHandleCreated)
            {
                lateInitialized = true;
                // BeginInvoke needs the handle and runs OnLateInitialize from the message loop
                // after the current event finishes.
                BeginInvoke((MethodInvoker)OnLateInitialize);
            }
        }

        private void OnLateInitialize()
        {
            OdsTrace.Instance.WriteVerbose("KernelForm.LateInitialize");
            if (LateInitialize != null)
                LateInitialize(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The two menu forms are created by this control and disposed with it.
                menuForm.Dispose();
                menuDeactiveForm.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
