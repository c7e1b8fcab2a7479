/*
 * Model carrying the native handle of its view window.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	using System;

	public interface IMainWindowModel
	{
		IntPtr ViewWindowHandle { get; set; }
	}
}
