/*
 * Lists feature names that FeatureHelper.GetFeature joins with a FeatureCategory into a
 * "Category.Feature" string: FeatureCategory.Print with Features.SaveToPdf gives
 * "Print.SaveToPdf", because enum formatting writes the member name. Members take implicit values
 * counting up from 0 in declaration order, so inserting a member mid-list shifts every later
 * number, while the formatted text depends only on the name.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    public enum Features
    {
        ApplicationStartStop,
        ApplicationRuns,
        ApplicationLanguage,
        ReportPrint,
        AnonymousReportPrint,
        ReportPrintWithWysiwygEnabled,
        ReportPrintWithWysiwygDisabled,
        UndoRedo,
        LoadData,
        LaunchNewReportDesigner,
        OpenReportTemplate,
        ReportTemplateCreated,
        SaveToPdf,
        MoveElementToFrontOrBack,
        AlignElements,
        GroupUngroup,
        ShowHelp,
        ExpandCollapseAll,
        ClearPage,
        AddPage,
        RemovePage,
        CustomElementCreated,
        ReportElement,
        ReportElementPrint,
        SaveReportFunction,
        SaveAsReportFunction,
        PageSetup,
        ZoomFunction,
        TimeNewToSave,
        TimeOpenToSaveAs,
        TimeSaveAsToSaveAs,
        // names 315 GndFileStorage.ToolbarItem uses
        ReportBuilderFileLoadData,
        // names the report builder (367) tracks; the name is the logged feature text
        AlignBottom,
        AlignLeft,
        AnonymousReportPrinted,
        BringElementBackward,
        BringToFront,
        CollapseAll,
        CreateNewTemplate,
        CreateTemplate,
        Expander,
        /// <summary>
        /// Upper case is kept as written, because the logged text is exactly the member name.
        /// </summary>
        GROUPING,
        NewReport,
        OpenHelpHomeMenuMenu,
        OpenReport,
        ReportBuilderPlaceReportElementApp,
        ReportElementGrouping,
        ReportPrinted,
        SaveAs,
        SaveCustomElement,
        SaveReport,
        SaveReportAs,
        TemplateAuthoring,
        Undo,
        WysiwygReportPrintedCustomized,
        WysiwygReportPrintedDesignerSetting,
        Zoom,
        /// <summary>
        /// Last member, so appending after it leaves every existing value unchanged.
        /// </summary>
        PdfFileType
    }
}
