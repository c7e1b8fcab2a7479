using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Forms.Wizard;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Utility;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.UI.WpfControls
{
    using Plugin = BriteMex.Kernel.Data.Types.Plugin;

    /// <summary>
    /// The configuration wizard: the applications to use, the preferences, the client details, the
    /// user test lock, the patient database, then the enabled plug-ins' own pages. Finish closes
    /// it with OK; AcceptChanges then writes the pages' values into the kernel's options.
    /// </summary>
    public class WizardFormEx : MeasureForm
    {
        private readonly ServiceInterface service;
        private readonly Panel pageHost;
        private readonly Label pageTitle;
        private readonly Button backButton;
        private readonly Button nextButton;
        private readonly Button finishButton;
        private readonly List<Control> pages = new List<Control>();
        private int pageIndex = -1;

        internal readonly PluginSelectionCtrl PluginSelection;
        internal readonly OptionsCtrl Preferences;
        internal readonly ClientSyncCtrl ClientSync;
        internal readonly LockUserTestsCtrl LockUserTests;
        internal readonly Noah4Ctrl PatientDatabase;

        public WizardFormEx(ServiceInterface service)
        {
            this.service = service;
            Text = Resources.ConfigurationWizard;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 440);

            pageTitle = new Label { Dock = DockStyle.Top, Height = 28, Font = new Font(Font.FontFamily, 11f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            pageHost = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancelButton = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel };
            finishButton = new Button { Text = Resources.Finish };
            nextButton = new Button { Text = Resources.Next };
            backButton = new Button { Text = Resources.Back };
            finishButton.Click += (s, e) => Finish();
            nextButton.Click += (s, e) => Move(1);
            backButton.Click += (s, e) => Move(-1);
            buttons.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, backButton });
            Controls.Add(pageHost);
            Controls.Add(pageTitle);
            Controls.Add(buttons);
            CancelButton = cancelButton;

            var options = service.Options;
            var configuration = service.AllUsersKernelConfiguration;

            PluginSelection = new PluginSelectionCtrl();
            bool pluginListed = false;
            foreach (Plugin plugin in service.Plugins)
            {
                bool pseudo;
                // A plug-in whose assembly is missing is left out (loading it disabled and hid it).
                try { pseudo = plugin.Implements<IPseudoPlugin>(); } catch (System.IO.IOException) { continue; }
                if (!pseudo)
                    PluginSelection.AddPlugin(plugin.TypeName, plugin.Meta != null ? plugin.Meta.Text : plugin.TypeName, plugin.Disabled, plugin.CanCreate);
                pluginListed |= !pseudo;
            }
            PluginSelection.EnsureNoOpenActionsForPluginEvent += (s, e) => e.Result = service.EnsureNoOpenActionsForPlugin(e.PluginTypeName);
            PluginSelection.Configure += (s, e) => ConfigurePlugin(e.TypeName);
            // With no plug-in to choose the page has nothing to offer (and its rule that one plug-in
            // stays enabled could never be met): the wizard starts at the preferences.
            if (pluginListed)
                pages.Add(PluginSelection);

            Preferences = new OptionsCtrl(service.RunningMode, configuration.SharedFolderPath, SerializerBase.DefaultSharedPath,
                configuration.CustomReportFolderPath, options.AlternativeClientName);
            if (!string.IsNullOrEmpty(options.Language))
                Preferences.SelectedLanguage = new System.Globalization.CultureInfo(options.Language);
            Preferences.Initials = service.Actors.UserInitials;
            Preferences.UseSharedPath = !string.IsNullOrEmpty(configuration.SharedFolderPath);
            Preferences.AutoSave = options.AutoSave;
            Preferences.ShowClientDetails = options.ShowClientDetails;
            Preferences.OpenControlPanel = options.OpenControlPanel;
            Preferences.AllowDataCollection = options.AllowDataCollection;
            Preferences.ShareSavedFiles = options.SaveFolder == SaveFolder.Shared;
            Preferences.CreateBackup = options.CreateBackup;
            Preferences.PromptForActionDescription = options.PromptForActionDescription;
            Preferences.PromptForSaveOnPluginChange = options.PromptForSaveOnPluginChange;
            pages.Add(Preferences);

            ClientSync = new ClientSyncCtrl(options.AlternativeClientName) { SlaveMode = options.SlaveMode };
            pages.Add(ClientSync);

            LockUserTests = new LockUserTestsCtrl
            {
                // The page's values: No shows the lock on, Yes the lock off, TurnedOn the lock on but kept open for now.
                UserTestLock = !options.LockUserTests ? OnTemporarilyOff.Yes : options.AreUserTestsForcedOpen ? OnTemporarilyOff.TurnedOn : OnTemporarilyOff.No,
            };
            pages.Add(LockUserTests);

            PatientDatabase = new Noah4Ctrl(NoahInstaller.IsNOAH4Present(), NoahInstaller.IsOTObasePresent())
            {
                ConnectToDatabase = options.ConnectToNoahDataBaseStandAlone || options.ConnectToOTObaseDataBaseStandAlone,
                ConnectNoah4Standalone = options.ConnectToNoahDataBaseStandAlone,
                ConnectOTObaseStandalone = options.ConnectToOTObaseDataBaseStandAlone,
                FastViewDataEnabled = options.FastViewDataEnabled,
                CloseWithoutPrompt = options.CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched,
            };
            pages.Add(PatientDatabase);

            foreach (Plugin plugin in service.Plugins)
            {
                if (!plugin.Disabled && plugin.IsInstansiated)
                {
                    var pluginPages = plugin.Instance.GetWizardPages();
                    if (pluginPages != null)
                        pages.AddRange(pluginPages);
                }
            }

            ShowPage(0);
        }

        /// <summary>
        /// Configure… on the applications page: the plug-in's own wizard to assist in configuring it
        /// (IPlugin.GetWizardPages), shown over this one.
        /// </summary>
        private void ConfigurePlugin(string typeName)
        {
            var plugin = service.Plugins.FindPluginByType(typeName);
            var pluginPages = plugin == null ? null : plugin.Instance.GetWizardPages();
            if (pluginPages == null || pluginPages.Length == 0)
                return;
            var wizardPages = new BriteMex.Utility.ControlCollection();
            wizardPages.AddRange(pluginPages);
            GenericWizard.ShowDialog(this, wizardPages, plugin.Meta != null ? plugin.Meta.Text : typeName);
        }

        /// <summary>
        /// True when a change made in the wizard needs the menus to be built again (the report
        /// template folder changed).
        /// </summary>
        public bool MenuUpdateRequired
        {
            get { return Preferences.MenuUpdateRequired; }
        }

        private IJalvetroWizardPage CurrentPage
        {
            get { return pageIndex < 0 ? null : pages[pageIndex] as IJalvetroWizardPage; }
        }

        private void ShowPage(int index)
        {
            var old = CurrentPage;
            if (old != null)
            {
                old.Deactivate();
                old.BtnEnableChanged -= page_BtnEnableChanged;
            }
            pageHost.Controls.Clear();
            pageIndex = index;
            var page = pages[pageIndex];
            page.Location = Point.Empty;
            pageHost.Controls.Add(page);
            pageTitle.Text = page.Text;
            var wizardPage = CurrentPage;
            if (wizardPage != null)
            {
                wizardPage.BtnEnableChanged += page_BtnEnableChanged;
                wizardPage.Activate();
            }
            UpdateButtons();
        }

        /// <summary>
        /// The page's state changed (e.g. a device was chosen): Back, Next and Finish follow it.
        /// </summary>
        private void page_BtnEnableChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var wizardPage = CurrentPage;
            backButton.Enabled = pageIndex > 0 && (wizardPage == null || wizardPage.PreviousEnabled);
            nextButton.Enabled = pageIndex < pages.Count - 1 && (wizardPage == null || wizardPage.NextEnabled);
            finishButton.Enabled = wizardPage == null || wizardPage.FinishEnabled;
        }

        private void Move(int step)
        {
            var page = CurrentPage;
            if (page != null && !(step > 0 ? page.Next() : page.Back()))
                return;
            int index = pageIndex + step;
            // Pages that have nothing to offer at the moment are passed over.
            while (index > 0 && index < pages.Count - 1 && pages[index] is IJalvetroWizardPage && !((IJalvetroWizardPage)pages[index]).ShowPage)
                index += step;
            ShowPage(index);
        }

        private void Finish()
        {
            var page = CurrentPage;
            if (page != null && !page.Finish())
                return;
            foreach (var wizardPage in pages.OfType<IJalvetroWizardPage>())
            {
                if (!wizardPage.Finish())
                    return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Writes the values of the pages into the kernel's options when the wizard was finished;
        /// the caller saves them.
        /// </summary>
        public void AcceptChanges()
        {
            if (DialogResult != DialogResult.OK)
                return;

            var options = service.Options;
            var disabled = new StringCollection();
            disabled.AddRange(PluginSelection.GetDisabledPluginTypeNames());
            options.DisabledPluginTypeNames = disabled;

            if (Preferences.SelectedLanguage != null)
                options.Language = Preferences.SelectedLanguage.Name;
            var actors = service.Actors;
            actors.UserInitials = Preferences.Initials;
            service.Actors = actors;
            service.AllUsersKernelConfiguration.SharedFolderPath = Preferences.UseSharedPath ? Preferences.SharedFolderPath : string.Empty;
            service.AllUsersKernelConfiguration.CustomReportFolderPath = Preferences.CustomReportFolderPath;
            options.AlternativeClientName = Preferences.AlternativeClient;
            options.AutoSave = Preferences.AutoSave;
            options.ShowClientDetails = Preferences.ShowClientDetails;
            options.OpenControlPanel = Preferences.OpenControlPanel;
            options.AllowDataCollection = Preferences.AllowDataCollection;
            options.SaveFolder = Preferences.ShareSavedFiles ? SaveFolder.Shared : SaveFolder.Private;
            options.CreateBackup = Preferences.CreateBackup;
            options.PromptForActionDescription = Preferences.PromptForActionDescription;
            options.PromptForSaveOnPluginChange = Preferences.PromptForSaveOnPluginChange;

            options.SlaveMode = ClientSync.SlaveMode;

            options.LockUserTests = LockUserTests.UserTestLock != OnTemporarilyOff.Yes;
            options.AreUserTestsForcedOpen = LockUserTests.IsLockForcedOpen();

            options.ConnectToNoahDataBaseStandAlone = PatientDatabase.ConnectToDatabase && PatientDatabase.ConnectNoah4Standalone;
            options.ConnectToOTObaseDataBaseStandAlone = PatientDatabase.ConnectToDatabase && PatientDatabase.ConnectOTObaseStandalone;
            options.FastViewDataEnabled = PatientDatabase.FastViewDataEnabled;
            options.CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched = PatientDatabase.CloseWithoutPrompt;
        }
    }
}
