using System.Windows.Forms.Design;

namespace BriteMex.TaskBar
{
	/// <summary>
	/// Designer of the TaskPane: a scrollable container in the forms designer.
	/// </summary>
	public class TaskPaneDesigner : ScrollableControlDesigner
	{
	}
}
