/*
 * Wraps a Windows Forms folder picker: description, root folder, selected path and dialog result.
 */
namespace Jaltatec.Bootstrapper
{
	using System;
	using System.Windows.Forms;

	public interface IFolderDialogService
	{
		DialogResult ShowDialog();

		string Description { get; set; }

		string SelectedPath { get; set; }

		Environment.SpecialFolder RootFolder { get; set; }
	}
}
