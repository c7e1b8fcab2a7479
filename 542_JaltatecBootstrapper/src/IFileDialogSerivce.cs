/*
 * Opens a file dialog from a start path and filter, optionally titled, returning a string.
 */
namespace Jaltatec.Bootstrapper
{
	using Microsoft.Win32;

	public interface IFileDialogSerivce<out TFileDialog> where TFileDialog : FileDialog
	{
		string OpenFileDialog(string defaultPath, string filter);

		string OpenFileDialog(string defaultPath, string filter, string title);
	}
}
