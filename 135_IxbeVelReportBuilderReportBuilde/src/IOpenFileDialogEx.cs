using Jalvetro.Framework.DialogService.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// Adds AddFileType so the caller chooses between insert, link or both before the dialog opens.
    /// </summary>
    public interface IOpenFileDialogEx : IOpenFileDialog, IDependency
    {
        /// <summary>
        /// Control property used to decide what will be done with the opened file. Can be used to insert / open a file.
        /// </summary>
        AddFileType AddFileType { get; set; }
    }
}
