using System.Windows.Forms;
using BriteMex.TaskBar;
using NUnit.Framework;

namespace Vsm.Tests
{
	/// <summary>
	/// The control panels' explorer bar (702 BriteMex.TaskBar): collapsing an Expando moves the
	/// ones below it up and tells the subscribers.
	/// </summary>
	[TestFixture]
	public class TaskPaneTests
	{
		[Test]
		public void CollapsingAnExpandoMovesTheNextOneUp()
		{
			using (TaskPane pane = new TaskPane())
			{
				pane.Size = new System.Drawing.Size(206, 600);
				Expando first = new Expando();
				first.AutoLayout = false;
				first.ExpandedHeight = 120;
				Expando second = new Expando();
				pane.Controls.Add(first);
				pane.Controls.Add(second);
				pane.PerformLayout();
				int expandedTop = second.Top;

				bool? reported = null;
				first.StateChanged += delegate(ExpandoEventArgs e) { reported = e.Collapsed; };
				first.Collapsed = true;

				Assert.AreEqual(true, reported);
				Assert.Less(first.Height, 120);
				Assert.AreEqual(expandedTop - (120 - first.Height), second.Top);
			}
		}
	}
}
