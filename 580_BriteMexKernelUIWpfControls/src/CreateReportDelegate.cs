using System.Windows.Forms;
using BriteMex.Kernel.UI.Reporting;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// Makes a report of the open session from a template, with the given owner for its dialogs.
    /// </summary>
    public delegate IReport CreateReportDelegate(ITemplate template, Control ownerWindow);
}
