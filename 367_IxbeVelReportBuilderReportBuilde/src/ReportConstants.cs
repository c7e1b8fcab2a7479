/*
 * Holds shared string constants: a delimiter, the report file extension, a minimal XAML window
 * holding a DocumentViewer named viewer, and a type name for custom elements.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder
{
    public static class ReportConstants
    {
        public const string Delimiter = "[end]";
        public const string ReportExtension = ".otodot";
        public const string ForceRenderFlowDocumentXaml =
             @"<Window xmlns=""http://schemas.microsoft.com/netfx/2007/xaml/presentation""
          xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
       <DocumentViewer Name=""viewer""/>
  </Window>";
        public const string CustomElementType = "JalvetroReportBuilder.ElementDefinitions.Custom";
        
    }
}
