namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Who started the kernel: nobody (standalone), Noah, or a service.
    /// </summary>
    public enum Launcher
    {
        NA,
        None,
        Noah,
        Demon
    }

    /// <summary>
    /// Notifications from the host database (Noah) to the kernel.
    /// </summary>
    public enum NoahNotification
    {
        WMCloseAppl,
        CloseToCS,
        CloseApplSO,
        CloseAppl,
        CloseApplWithoutVerification,
        NoahNewSession,
        NoahClientChanged,
        SelectedClientChanged,
        HospitalBasePathChanged,
        PatientChanged,
        PatientSwitchRequest,
        StopImcServer,
        ApplicationClosing,
        EnvironmentClosing,
        EnvironmentRefresh,
        Closed,
        DisconnectRequest,
        Disconnected,
        ReconnectCompleted
    }

    /// <summary>
    /// The commands of the kernel's menus and tool bar.
    /// </summary>
    public enum MenuCommand
    {
        NewSession,
        Open,
        Save,
        SaveAs,
        PrintToPDF,
        PageSetup,
        PrintPreview,
        Print,
        PrintSetup,
        ExportSettings,
        ImportSettings,
        Client,
        Copy,
        Redo,
        Undo,
        TestSelector,
        ActiveTestModality,
        ToggleEar,
        SetEar,
        Stop,
        Options,
        ReportsSelector,
        CloseOptions,
        ToolsSeverityOverlay,
        Configuration,
        Reports,
        PrintUsingWysiwyg,
        UpdatePrintUsingWysiwygFromReportPreview,
        Help,
        ShowHiddenDialogs,
        AboutDialog,
        Remerge,
        Tray,
        CmdSelectTest,
        Navigator,
        ControlPanel,
        Previous,
        Next,
        HelpTopics,
        EnableMenu,

        // The names the menu form (MenuForm) raises for the same commands.
        ExportConfig = ExportSettings,
        ImportConfig = ImportSettings,
        PrintToPdf = PrintToPDF,
        ClientNotes = Client,
        WhatsNewForm = Help,
        AboutForm = AboutDialog,
        ShowSuppressed = ShowHiddenDialogs,
        EarToggle = ToggleEar,
        Wizard = Configuration,
        SeverityOverlay = ToolsSeverityOverlay,
        ToogleWysiwygReports = PrintUsingWysiwyg,
        GetWysiwygFeatureState = UpdatePrintUsingWysiwygFromReportPreview
    }

    /// <summary>
    /// The module (program) an installation registers with the host database.
    /// </summary>
    public enum OmsModule
    {
        Base,
        AUD,
        REM,
        VSM,
        IMM,
        CAM,
        HIT,
        OAE,

        // The names the Noah registration program (543) sends: the suite as one module, the suite
        // when AuditBase is present, and its separate modules, in the installer's module order.
        AuditBase = Base,
        Suite = Base,
        DataAcquisit = AUD,
        Editor = REM,
        Start = VSM,
        QaQc = IMM,
        Project = CAM,
        Target = HIT,
        Pyroxene = OAE
    }

    /// <summary>
    /// Receives a progress or log message.
    /// </summary>
    public delegate void LogMessageMethod(string message);

    /// <summary>
    /// Receives a menu or tool bar command.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}
