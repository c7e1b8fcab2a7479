namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
    /// Who started the kernel: nobody (the standalone program; the NOAH 4 registration connects
    /// when the connect-standalone option is set), or Noah.
    /// </summary>
    public enum Launcher
    {
        NA,

        // The name the NOAH 4 registration uses for the standalone start.
        None = NA,
        Noah,

        // The re-registration after a NOAH 4 patient switch, made as when Noah launched the module.
        Demon = Noah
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
        HospitalBasePathChanged,
        StopImcServer,
        ApplicationClosing,
        EnvironmentClosing,
        EnvironmentRefresh,
        Disconnected,

        // The names the action handler and NOAH 4 use for the same notifications: the client
        // (patient) changed or was updated; NOAH 4 asks before it switches the patient (as NOAH 3
        // closes to client selection) and before it disconnects the modules (as when another NOAH
        // module starts), disconnected after an accepted request (the close already granted) and
        // reconnected on the new patient (a new session for it).
        SelectedClientChanged = NoahClientChanged,
        PatientChanged = NoahClientChanged,
        PatientSwitchRequest = CloseToCS,
        DisconnectRequest = WMCloseAppl,
        Closed = CloseApplWithoutVerification,
        ReconnectCompleted = NoahNewSession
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
        Navigator,
        ControlPanel,
        Previous,
        Next,
        HelpTopics,
        EnableMenu,

        // The names the menu form (MenuForm) and the kernel service raise for the same commands.
        CmdSelectTest = TestSelector,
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
