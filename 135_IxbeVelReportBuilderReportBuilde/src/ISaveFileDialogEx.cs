using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Save dialog that also collects the report title and description.
    /// </summary>
    public interface ISaveFileDialogEx : ISaveFileDialog, IDependency
    {
        /// <summary>
        /// Gets or sets the report title.
        /// </summary>
        /// <value>
        /// The report title.
        /// </value>
        string ReportTitle { get; set; }

        /// <summary>
        /// Gets or sets the report description.
        /// </summary>
        /// <value>
        /// The report description.
        /// </value>
        string ReportDescription { get; set; }
    }
}
