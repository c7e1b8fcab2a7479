namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Category names form the first part of the feature string, so a rename changes logged keys.
    /// </summary>
    public enum FeatureCategory
    {
        /// <summary>
        /// report element
        /// </summary>
        ReportElement,
        /// <summary>
        /// report element printed
        /// </summary>
        ReportElementPrint,
        /// <summary>
        /// file operationsm such as save, save as, new file, open file
        /// </summary>
        FileOperations,
        /// <summary>
        /// copy, paste, move, drag, resize, etc
        /// </summary>
        ElementOprations,
        /// <summary>
        /// clear page, add rows, add columns
        /// </summary>
        PageOperations,
        /// <summary>
        /// application start, run time, and end
        /// </summary>
        ApplicationOperations,
        /// <summary>
        /// Other situations
        /// </summary>
        Misc,
        // names 315 GndFileStorage.ToolbarItem uses
        ReportBuilder,
        // names the report builder (367) tracks; the name is the logged feature text
        Arrange,
        CONTENT,
        ContextMenu,
        Custom,
        DefinitionList,
        Design,
        Help,
        MENU,
        MenuRibbon,
        Print,
        ReportBasics,
        ReportElementPrinted,
        Settings,
        Toolbox,
        Use
    }
}
