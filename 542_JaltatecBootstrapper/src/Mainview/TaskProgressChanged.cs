/*
 * Callback reporting an action name together with an integer progress value.
 */
namespace Jaltatec.Bootstrapper.Mainview
{
	public delegate void TaskProgressChanged(string action, int progress);
}
