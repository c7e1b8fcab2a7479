using System;
using System.Diagnostics.Contracts;
using System.IO;
using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Provides a Print Preview view model.
    /// </summary>
    [ContractClass(typeof(IPrintPreviewViewModelContract))]
    public interface IPrintPreviewViewModel : IModelessDialogViewModel, IDialogViewModel, ISingletonInScopeDependency
    {
        /// <summary>
        /// Gets the document title.
        /// </summary>
        /// <value>
        /// The document title.
        /// </value>
        string DocumentTitle { get; }

        /// <summary>
        /// Prepare the preview rendering.
        /// </summary>
        /// <param name="preliminary">The print conditions used for rendering.</param>
        void PreparePreview(PrintConditions preliminary);

        /// <summary>
        /// Render to print queue.
        /// </summary>
        /// <param name="preliminary">The print conditions used for printing.</param>
        void Print(PrintConditions preliminary);

        /// <summary>
        /// Renders the report directly by default or preliminary mode to printer.
        /// </summary>
        /// <param name="preliminary">The print conditions used for printing.</param>
        void DirectPrint(PrintConditions preliminary);

        /// <summary>
        /// Gets or sets the unique identifier to distinguish different instances.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        new Guid UniqueId { get; set; }

        /// <summary>
        /// Gets the report as memory stream with XPS content.
        /// </summary>
        /// <returns>Memory stream with XPS content.</returns>
        MemoryStream GetReportAsXps(PrintConditions preliminary);

        /// <summary>
        /// Sets the design mode. Applies new design height, width and orientation.
        /// </summary>
        void SetDesignMode();

        /// <summary>
        /// Gets the sub id, to distinguish different instances. Null if not set.
        /// </summary>
        /// <value>
        /// The sub id.
        /// </value>
        new string SubId { get; set; }
    }
}
